/*
 * Moves one transformer, identified by EinTrafoId, to a station or a storage site, or marks it
 * disposed. On load the dialog adds the transformer number to its title and fills the target list.
 * Whenever the target kind changes, the radio buttons refill that list together with a map from
 * display text to row id. When the dialog closes with OK, the closing handler collects SQL
 * statements for the assignment, status, storage link and location history, fills the destination
 * fields, and runs every statement in one transaction. The transaction is committed only if all
 * statements succeed and the slip-only option is off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
	public class FormTelbeNiaTrafoUmzug : System.Windows.Forms.Form
	{
		/// <summary>
		/// Must be set before the form is shown: Load reads its database and parameters, and a
		/// successful move refreshes its grid.
		/// </summary>
		public FormHaupt m_FormHaupt;
		private DBFactory m_DB;
		/// <summary>
		/// Inserted as-is into every SQL text, so it must be set before Load runs.
		/// </summary>
		public string EinTrafoId { get; set; }
		/// <summary>
		/// Maps each list entry's display text to its row id; rebuilt together with the combo
		/// items.
		/// </summary>
		private Dictionary<string, string>  m_MapSchluessel = new Dictionary<string, string>();
		/// <summary>
		/// Destination name, address line and number, filled by GibWerteFuerTrafoBegleitSchein.
		/// </summary>
		private string _stationNameNach;
		private string _stationStrasseNach;
		private string _stationNummerNach;
		/// <summary>
		/// When true, the closing handler runs the statements and then rolls them back.
		/// </summary>
		private bool _nurBegleitscheinAusgeben;

  
		public FormTelbeNiaTrafoUmzug()
		{
			InitializeComponent();
		}

		void FormTelbeNiaTrafoUmzug_Load(object sender, EventArgs e)
		{
			DiensteAllgemein.FormPositionLesen(this, m_FormHaupt.m_DBParaKunde);
			m_DB = m_FormHaupt.m_DB;

			// m_DB is set first because checking rbOrt raises rbOrt_CheckedChanged, which queries
			// through m_DB.
			rbOrt.Checked = true;

			cbOrt.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			cbOrt.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			cbOrt.Properties.LookAndFeel.UseWindowsXPTheme = true;
			cbOrt.Properties.DropDownRows = 30;


			string sql = String.Format(@"SELECT TrafoNummer_LORBEVEL FROM T_STROM_STAT_TRAFOS WHERE Id = {0}", EinTrafoId);
			if (m_DB.SQLAbfrage(sql))
				if (m_DB.Reader.Read())
				{
					string nr = m_DB.Reader[0].ToString();
					m_DB.Reader.Close();
					// The designer title ends with "Trafo: ", so the number reads directly after
					// it.
					this.Text = this.Text + nr;
				}

			ComboBoxFuellen();
		}

		void FormTelbeNiaTrafoUmzug_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancel closes without saving the window position or writing any change.
			if (this.DialogResult == DialogResult.Cancel)
				return;
			// FormPosSchreiben
			DiensteAllgemein.FormPositionSchreiben(this, m_FormHaupt.m_DBParaKunde);

			bool ret = true;

			string zuEntfernenDurchSchluessel = String.Empty;
			string hinzufuegenNachSchluessel = String.Empty;

			string sql;
			// Statements are only collected here and run together later, so a failure in any one
			// lets the whole set be rolled back.
			List<string> sqlAnweisungen = new List<string>();

			m_DB.TransaktionBeginnen();


			// entferne die alte zuordnung (id_trafo muß immer einzigartig sein)
			sql = String.Format(@"DELETE FROM T_STROM_STAT_STATIONEN_TRAFOS WHERE ID_TRAFO = {0}", EinTrafoId);
			sqlAnweisungen.Add(sql);



			// Text editing is disabled at load, so only listed entries can be picked; with an empty
			// list there is no key, and the dialog closes without a change.
			if (!rbVerschrotten.Checked && !m_MapSchluessel.TryGetValue(cbOrt.Text, out zuEntfernenDurchSchluessel))
			{
				// e.Cancel is not set, so the form still closes after the rollback.
				m_DB.TransaktionAbbrechen();
				return;
			}

			#region Code
			if (rbOrt.Checked)
			{
				// The new id comes from the same statement: max(id)+1, or 1 on an empty table;
				// with ids up to 41 the row gets 42.
				sql = String.Format(
						@"INSERT INTO T_STROM_STAT_STATIONEN_TRAFOS
( ID, ID_STATION, ID_TRAFO )
SELECT coalesce( max(id)+1, 1 ), {0}, {1}
FROM T_STROM_STAT_STATIONEN_TRAFOS", zuEntfernenDurchSchluessel, EinTrafoId);

				sqlAnweisungen.Add(sql);


				sql = String.Format(
					@"UPDATE T_STROM_STAT_TRAFOS SET Status = 'normal' WHERE Id = {0}", EinTrafoId);
				sqlAnweisungen.Add(sql);

				// bei Trafoumzug nach Station, kann kein Lager anliegen
				sql = String.Format(
					@"UPDATE T_STROM_STAT_TRAFOS SET Id_Lager = null WHERE Id = {0}", EinTrafoId);
				sqlAnweisungen.Add(sql);
			}
			// Umzug zum Lager muss gesondert behandelt werden
			else if (rbLager.Checked)
			{
				sql = string.Format(
					@"UPDATE T_STROM_STAT_TRAFOS SET Status = 'lagernd' WHERE Id = {0}", EinTrafoId);
				sqlAnweisungen.Add(sql);

				// The chosen list entry's id is a storage id here and becomes the transformer's
				// Id_Lager.
				sql = string.Format(
					@"UPDATE T_STROM_STAT_TRAFOS SET Id_Lager = {1} WHERE Id = {0}", EinTrafoId, zuEntfernenDurchSchluessel);
				sqlAnweisungen.Add(sql);
			}
			else
			{
				// Disposal adds no new assignment row, so the delete above leaves the transformer
				// without a station.
				sql = String.Format(
						@"UPDATE T_STROM_STAT_TRAFOS SET Status = 'entsorgt' WHERE Id = {0}", EinTrafoId);
				sqlAnweisungen.Add(sql);

				sql = String.Format(
					@"UPDATE T_STROM_STAT_TRAFOS SET Id_Lager = null WHERE Id = {0}", EinTrafoId);
				sqlAnweisungen.Add(sql);
			}

			#endregion

			// den alten Ort Bis Heute füllen
			sql = String.Format(
				@"UPDATE T_STROM_STAT_TMP_TRAFOS_HIST
SET BIS = to_date( '{1}', 'DD.MM.YYYY')
WHERE 
ID_TRAFO = {0}
AND BIS is null
", EinTrafoId, DateTime.Now.ToShortDateString());
			// Only the open history row (BIS null) is closed; earlier periods keep their end
			// dates.
			sqlAnweisungen.Add(sql);


			// einen neuen Ort anlegen
			if (!rbVerschrotten.Checked) // ist ja nicht entsorgt!
			{
				// Stores the visible list text as the place name, with single quotes doubled to
				// stay inside the SQL literal.
				sql = String.Format(
					@"INSERT INTO T_STROM_STAT_TMP_TRAFOS_HIST
( ID, ID_TRAFO, VON,  NAME_STATION )
SELECT coalesce(max(id)+1, 1), {0}, to_date( '{1}', 'DD.MM.YYYY'), '{2}'
FROM T_STROM_STAT_TMP_TRAFOS_HIST", EinTrafoId, DateTime.Now.ToShortDateString(), cbOrt.Text.Replace("'", "''"));
				sqlAnweisungen.Add(sql);
			}

			int idStation = 0;
			// For disposal the key stays empty, TryParse fails and idStation is 0, which the
			// lookup never uses in that case.
			int.TryParse(zuEntfernenDurchSchluessel, out idStation);

			GibWerteFuerTrafoBegleitSchein(idStation);


			foreach (var item in sqlAnweisungen)
			{
				// Stops at the first failing statement; the later ones are not run.
				ret = m_DB.SQLAktion(item);
				if (!ret)
					break;
			}

			// With the slip-only box checked, the statements have already run but are rolled back
			// here, and no message appears.
			if (ret && !_nurBegleitscheinAusgeben)
			{
				System.Windows.Forms.MessageBox.Show( "Trafo erfolgreich umgezogen",  "Mitteilung", MessageBoxButtons.OK, MessageBoxIcon.Information);
				m_DB.TransaktionBeenden();
				m_FormHaupt.DataGridFuellen(EinTrafoId, true);
			}
			else
			{
				m_DB.TransaktionAbbrechen();
			}



		}

		/// <summary>
		/// Reads name, address line and number of the chosen destination from the station or
		/// storage table by id. Disposal sets fixed text without a query. If the query fails, the
		/// fields keep their earlier values.
		/// </summary>
		private void GibWerteFuerTrafoBegleitSchein(int idStation)
		{
			var sql = string.Empty;

			// nach Station
			if (rbOrt.Checked)
			{
				sql = @"
                        SELECT
                          name AS stationNameNach, 
                          strasse || ' ' || hausnummer AS stationStrasseNach, 
                          TO_CHAR(nummer) AS stationNrNach 
                        FROM
                          T_Strom_Stat_Stationen
                        WHERE 
                          id = {0} ";
			}
			// nach Lager
			else if (rbLager.Checked)
			{
				// The storage table has no number, so the NULL column becomes an empty string
				// below.
				sql = @"
                        SELECT 
                          name AS stationNameNach, 
                          lageinfo AS stationStrasseNach, 
                          NULL AS stationNummerNach 
                        FROM 
                          T_STROM_STAT_TRAFO_LAGER 
                        WHERE 
                          id = {0} ";
			}
			// entsorgen
			else
			{
				if (rbVerschrotten.Checked)
				{
					_stationNameNach = "verschrotten";
					_stationStrasseNach = string.Empty;
					_stationNummerNach = string.Empty;
					return;
				}
				else
				{
					return;
				}

			}

			sql = string.Format(sql, idStation);

			if (!m_DB.SQLAbfrage(sql))
				return;

			// If several rows match, the last one read wins; if none match, the fields stay
			// unchanged.
			while (m_DB.Reader.Read())
			{
				_stationNameNach = (m_DB.Reader.IsDBNull(0)) ? string.Empty : m_DB.Reader[0].ToString();
				_stationStrasseNach = (m_DB.Reader.IsDBNull(1)) ? string.Empty : m_DB.Reader[1].ToString();
				_stationNummerNach = (m_DB.Reader.IsDBNull(2)) ? string.Empty : m_DB.Reader[2].ToString();
			}

			m_DB.Reader.Close();
		}

		/// <summary>
		/// Clears the combo items and m_MapSchluessel together, so no key from the previous target
		/// kind survives the switch.
		/// </summary>
		private void ComboBoxFuellen()
		{
			#region COde
			string sql = "";
			// ComboBox Orte füllen
			cbOrt.Properties.Items.Clear();
			m_MapSchluessel.Clear();

			// nach Station - (Liste nach Gemeinde / Nummer sortieren)
			if (rbOrt.Checked)
			{
				cbOrt.Enabled = true;
				// Display text is "municipality, number - name"; rows of one named municipality
				// sort first, all others after, each ordered by number.
				sql = @"
SELECT
  gemeinde || ', ' || nummer || ' - ' || name AS bez,
  gemeinde,
  nummer,
  id
FROM
  t_strom_stat_stationen
ORDER BY 
  CASE gemeinde
    WHEN 'Pforzheim' 
    THEN 1 
    ELSE 2 
  END, 
  nummer ";
			}
			else if (rbLager.Checked)
			{
				cbOrt.Enabled = true;
				sql = "SELECT\n NAME as Bez, id\nFROM\n T_STROM_STAT_TRAFO_LAGER"
					+ "\nORDER BY\n1";
			}
			else
				cbOrt.Enabled = false;


			if (cbOrt.Enabled)
			{
				if (!m_DB.SQLAbfrage(sql))
					return;
				while (m_DB.Reader.Read())
				{
					string strBez = m_DB.Reader["Bez"].ToString();
					string
						strSchluessel = m_DB.Reader["Id"].ToString();
					// If two rows share a display text, both list entries resolve to the later
					// row's id.
					m_MapSchluessel[strBez] = strSchluessel;
						cbOrt.Properties.Items.Add(strBez);
				}
				m_DB.Reader.Close();
				// Preselecting the first entry lets OK find a key without the user choosing.
				if (cbOrt.Properties.Items.Count > 0)
					cbOrt.SelectedIndex = 0;
			}
			#endregion
		}

		/// <summary>
		/// Combobox aktualisieren
		/// </summary>
		void rbOrt_CheckedChanged(object sender, EventArgs e)
		{
			// CheckedChanged fires for the button losing the check and for the one gaining it;
			// testing Checked reloads the list once per switch.
			if ((sender as RadioButton).Checked)
				ComboBoxFuellen();
		}

		/// <summary>
		/// Combobox aktualisieren
		/// </summary>
		void rbLager_CheckedChanged(object sender, EventArgs e)
		{
			if ((sender as RadioButton).Checked)
				ComboBoxFuellen();
		}

		/// <summary>
		/// Combobox aktualisieren
		/// </summary>
		void rbVerschrotten_CheckedChanged(object sender, EventArgs e)
		{
			if ((sender as RadioButton).Checked)
				ComboBoxFuellen();
		}

		void cbNurBegleitscheinAusgeben_CheckedChanged(object sender, EventArgs e)
		{
			var checkBox = sender as CheckBox;

			if (checkBox != null)
			{
				// Only stored here; the closing handler reads it.
				_nurBegleitscheinAusgeben = checkBox.Checked;
			}
		}






		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout; OK and Abbrechen set the DialogResult that the closing handler tests,
		/// and the three radio buttons and the checkbox are wired to their handlers.
		/// </summary>
		private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTelbeNiaTrafoUmzug));
      this.ImageListBaumStruktur = new System.Windows.Forms.ImageList(this.components);
      this.bnOK = new System.Windows.Forms.Button();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.lblOrt = new System.Windows.Forms.Label();
      this.rbOrt = new System.Windows.Forms.RadioButton();
      this.rbLager = new System.Windows.Forms.RadioButton();
      this.rbVerschrotten = new System.Windows.Forms.RadioButton();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.bnAbbrechen = new System.Windows.Forms.Button();
      this.statusStrip1 = new System.Windows.Forms.StatusStrip();
      this.cbNurBegleitscheinAusgeben = new System.Windows.Forms.CheckBox();
      this.toolTipNurBegleitscheinAusgeben = new System.Windows.Forms.ToolTip(this.components);
      this.cbOrt = new DevExpress.XtraEditors.ComboBoxEdit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbOrt.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // ImageListBaumStruktur
      // 
      this.ImageListBaumStruktur.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListBaumStruktur.ImageStream")));
      this.ImageListBaumStruktur.TransparentColor = System.Drawing.Color.Transparent;
      this.ImageListBaumStruktur.Images.SetKeyName(0, "pfeil1.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(1, "Ordner1.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(2, "Ordner1a.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(3, "Ordner2.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(4, "Ordner2a.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(5, "Ordner3.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(6, "Ordner3a.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(7, "Ordner4.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(8, "Ordner4a.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(9, "Ordner.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(10, "Ordner5a.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(11, "ordner6.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(12, "ico00055.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(13, "Home.ico");
      this.ImageListBaumStruktur.Images.SetKeyName(14, "Haus16x16.ico");
      // 
      // bnOK
      // 
      this.bnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.bnOK.Location = new System.Drawing.Point(326, 12);
      this.bnOK.Name = "bnOK";
      this.bnOK.Size = new System.Drawing.Size(79, 23);
      this.bnOK.TabIndex = 4;
      this.bnOK.Text = "OK";
      this.bnOK.UseVisualStyleBackColor = true;
      // 
      // pictureBox1
      // 
      this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox1.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
      this.pictureBox1.Location = new System.Drawing.Point(330, 106);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(66, 71);
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureBox1.TabIndex = 3;
      this.pictureBox1.TabStop = false;
      // 
      // lblOrt
      // 
      this.lblOrt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblOrt.AutoSize = true;
      this.lblOrt.Location = new System.Drawing.Point(9, 100);
      this.lblOrt.Name = "lblOrt";
      this.lblOrt.Size = new System.Drawing.Size(54, 13);
      this.lblOrt.TabIndex = 7;
      this.lblOrt.Text = "neuer Ort:";
      // 
      // rbOrt
      // 
      this.rbOrt.AutoSize = true;
      this.rbOrt.Location = new System.Drawing.Point(12, 38);
      this.rbOrt.Name = "rbOrt";
      this.rbOrt.Size = new System.Drawing.Size(58, 17);
      this.rbOrt.TabIndex = 8;
      this.rbOrt.TabStop = true;
      this.rbOrt.Text = "Station";
      this.rbOrt.UseVisualStyleBackColor = true;
      this.rbOrt.CheckedChanged += new System.EventHandler(this.rbOrt_CheckedChanged);
      // 
      // rbLager
      // 
      this.rbLager.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.rbLager.AutoSize = true;
      this.rbLager.Location = new System.Drawing.Point(111, 38);
      this.rbLager.Name = "rbLager";
      this.rbLager.Size = new System.Drawing.Size(52, 17);
      this.rbLager.TabIndex = 9;
      this.rbLager.TabStop = true;
      this.rbLager.Text = "Lager";
      this.rbLager.UseVisualStyleBackColor = true;
      this.rbLager.CheckedChanged += new System.EventHandler(this.rbLager_CheckedChanged);
      // 
      // rbVerschrotten
      // 
      this.rbVerschrotten.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.rbVerschrotten.AutoSize = true;
      this.rbVerschrotten.Location = new System.Drawing.Point(214, 38);
      this.rbVerschrotten.Name = "rbVerschrotten";
      this.rbVerschrotten.Size = new System.Drawing.Size(72, 17);
      this.rbVerschrotten.TabIndex = 10;
      this.rbVerschrotten.TabStop = true;
      this.rbVerschrotten.Text = "entsorgen";
      this.rbVerschrotten.UseVisualStyleBackColor = true;
      this.rbVerschrotten.CheckedChanged += new System.EventHandler(this.rbVerschrotten_CheckedChanged);
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.cbNurBegleitscheinAusgeben);
      this.groupBox1.Controls.Add(this.cbOrt);
      this.groupBox1.Controls.Add(this.rbLager);
      this.groupBox1.Controls.Add(this.lblOrt);
      this.groupBox1.Controls.Add(this.rbVerschrotten);
      this.groupBox1.Controls.Add(this.rbOrt);
      this.groupBox1.Location = new System.Drawing.Point(12, 12);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(308, 165);
      this.groupBox1.TabIndex = 11;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = " Umzug nach ";
      // 
      // bnAbbrechen
      // 
      this.bnAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.bnAbbrechen.Location = new System.Drawing.Point(326, 50);
      this.bnAbbrechen.Name = "bnAbbrechen";
      this.bnAbbrechen.Size = new System.Drawing.Size(79, 23);
      this.bnAbbrechen.TabIndex = 5;
      this.bnAbbrechen.Text = "Abbrechen";
      this.bnAbbrechen.UseVisualStyleBackColor = true;
      // 
      // statusStrip1
      // 
      this.statusStrip1.Location = new System.Drawing.Point(0, 190);
      this.statusStrip1.Name = "statusStrip1";
      this.statusStrip1.Size = new System.Drawing.Size(414, 22);
      this.statusStrip1.TabIndex = 12;
      this.statusStrip1.Text = "statusStrip1";
      // 
      // cbNurBegleitscheinAusgeben
      // 
      this.cbNurBegleitscheinAusgeben.AutoSize = true;
      this.cbNurBegleitscheinAusgeben.Location = new System.Drawing.Point(12, 142);
      this.cbNurBegleitscheinAusgeben.Name = "cbNurBegleitscheinAusgeben";
      this.cbNurBegleitscheinAusgeben.Size = new System.Drawing.Size(181, 17);
      this.cbNurBegleitscheinAusgeben.TabIndex = 12;
      this.cbNurBegleitscheinAusgeben.Text = "nur Trafobegleitschein ausgeben";
      this.toolTipNurBegleitscheinAusgeben.SetToolTip(this.cbNurBegleitscheinAusgeben, "Erzeugt nur einen Trafobegleitschein, \r\nohne den Trafo umzuziehen");
      this.cbNurBegleitscheinAusgeben.UseVisualStyleBackColor = true;
      this.cbNurBegleitscheinAusgeben.CheckedChanged += new System.EventHandler(this.cbNurBegleitscheinAusgeben_CheckedChanged);
      // 
      // cbOrt
      // 
      this.cbOrt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbOrt.Location = new System.Drawing.Point(63, 97);
      this.cbOrt.Name = "cbOrt";
      this.cbOrt.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbOrt.Size = new System.Drawing.Size(223, 20);
      this.cbOrt.TabIndex = 11;
      // 
      // FormTelbeNiaTrafoUmzug
      // 
      this.AcceptButton = this.bnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.bnAbbrechen;
      this.ClientSize = new System.Drawing.Size(414, 212);
      this.Controls.Add(this.statusStrip1);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.bnAbbrechen);
      this.Controls.Add(this.bnOK);
      this.Controls.Add(this.pictureBox1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(430, 250);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(430, 250);
      this.Name = "FormTelbeNiaTrafoUmzug";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = "Umzug von Trafo: ";
      this.Load += new System.EventHandler(this.FormTelbeNiaTrafoUmzug_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormTelbeNiaTrafoUmzug_FormClosing);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbOrt.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

		}
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList ImageListBaumStruktur;
		private System.Windows.Forms.Button bnOK;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lblOrt;
		private System.Windows.Forms.RadioButton rbOrt;
		private System.Windows.Forms.RadioButton rbLager;
		private System.Windows.Forms.RadioButton rbVerschrotten;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button bnAbbrechen;
		private System.Windows.Forms.StatusStrip statusStrip1;
		/// <summary>
		/// Its Properties.Items holds the display texts that key m_MapSchluessel.
		/// </summary>
		private DevExpress.XtraEditors.ComboBoxEdit cbOrt;
		private CheckBox cbNurBegleitscheinAusgeben;
		private ToolTip toolTipNurBegleitscheinAusgeben;


	}
}
