/*
 * Inserts a hydrant into a flushing route directly after the row selected in the main form's grid.
 * Ausfuehren checks for write mode and exactly one selected row. It reads that row's Spülnummer
 * into m_Spuelnummer, loads the hydrants not yet on the route into m_Hydranten and opens a
 * non-modal dialog. The Einfügen button raises the numbers of later route entries by one, inserts
 * the chosen hydrant at Spülnummer + 1 and reloads the main table. Throughout, the route is
 * identified by the main form's MutterIdWert.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using syneVo;
using SYVELIO;
using System.Linq;
using System.ServiceModel.Configuration;

namespace MelreLix
{
    class HydrantenSpuelstrecke
    {
		#region Klassenvariablen

		private FormHaupt m_FormHaupt;

		private Form m_frmEinfuegen;
		private GroupBox m_gbMigration;
        private ComboBox m_cbHydrant;
        private Button m_btnOK;
        private Button m_btnBeenden;
        private PictureBox m_Logo;

		/// <summary>
		/// Set by Ausfuehren from the selected row, then read by NummernErhoehen and
		/// HydrantEinfuegen when the button is clicked.
		/// </summary>
		private int m_Spuelnummer;

        /// <summary>
        /// Filled by HoleHydranten; it feeds both the combo box items and the number-to-ID lookup
        /// in HydrantEinfuegen.
        /// </summary>
        private List<Hydrant> m_Hydranten;

        #endregion

        #region Konstruktor

        public HydrantenSpuelstrecke(FormHaupt FormHauptEin)
        {
			// führt die Funktionen im Schreibmodus aus
			m_FormHaupt = FormHauptEin;

		} // Ende Konstruktor

		#endregion

		#region Funktionen

		/// <summary>
		/// Each failed check shows a message and stops before any database change; the dialog is
		/// only built once a valid number and at least one free hydrant exist.
		/// </summary>
		public bool Ausfuehren()
        {
			// ausführen der Funktionsschritte

			// je nach Funktion

            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            // genau einen Datensatz markiert?

            DataGridViewSelectedRowCollection Zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            // Zero or several selected rows are rejected, because the insert position comes from a
            // single Spülnummer.
            if (Zeilen.Count != 1)
            {
				MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau einen Datensatz!"));
                return false;
            }

			// Spaltenindex

			int TsIndexSpueln = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Spülnummer", true);
			if (TsIndexSpueln == -1)
			{
				// Zeilenindex nicht vorhanden
				MeldungsFenster.Zeigen(string.Format("kann Spalte 'Spülnummer' nicht finden!"));
				return false;
			}

			// The cell value must hold an integer. An empty or non-numeric value is reported
			// and ends the function.
			if (!int.TryParse(Convert.ToString(Zeilen[0].Cells[TsIndexSpueln].Value).Trim(), out m_Spuelnummer))
			{
				MeldungsFenster.Zeigen(string.Format("Spülnummer ist keine gültige Zahl!"));
				return false;
			}

            // Hydranten holen 

            if (!HoleHydranten())
            {
				MeldungsFenster.Zeigen(string.Format("Hydranten konnten nicht ermittelt werden!"));
				return false;
            }

            if (m_Hydranten.Count < 1)
            {
	            MeldungsFenster.Zeigen(string.Format("Es sind keine Hydranten zum Einfügen vorhanden!"));
                return false;
            }

            // Formular erzeugen

            return FormHydrantEinfuegenAufbauen();

        } // Ende Funktion Ausfuehren

        /// <summary>
        /// Reads every hydrant not already on the route, sorted by NUMMER. The subquery filters out
        /// NULL IDs because NOT IN against a set containing NULL matches no rows in SQL. The method
        /// returns false on a query error and also when no rows come back.
        /// </summary>
        private bool HoleHydranten()
        {
			// die noch nicht zur Spülstrecke gehörigen Hydranten holen

			string SQL = string.Format(@"
SELECT
  ID,
  NUMMER
FROM
  T_WAS_HYDRANTEN
WHERE
  ID NOT IN (SELECT ID_HYDRANT FROM T_WAS_HYDRANTEN_ROUTEN_HYDR WHERE ID_ROUTE = '{0}' AND ID_HYDRANT IS NOT NULL)
ORDER BY
  NUMMER
", SqlText(m_FormHaupt.m_TabellenInfo.MutterIdWert));

            // The shared reader is closed on every exit path so the next query on m_DB is not
            // blocked.
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            // A new list is created on each call, so a rerun never keeps hydrants from an earlier
            // run.
            m_Hydranten = new List<Hydrant>();

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                Hydrant hydrant = new Hydrant();

				hydrant.m_Id = m_FormHaupt.m_DB.Reader["ID"].ToString();
				hydrant.m_Nummer = m_FormHaupt.m_DB.Reader["NUMMER"].ToString();

                m_Hydranten.Add(hydrant);
            }

			if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Makes room after the selected entry. Example: with Spülnummer 3 and entries 1 to 5,
        /// entries 4 and 5 become 5 and 6, which frees number 4 for the insert.
        /// </summary>
        private bool NummernErhoehen()
        {
	        // nach der Spülnummer hochzählen

	        string SQL = string.Format("UPDATE T_WAS_HYDRANTEN_ROUTEN_HYDR SET NUMMER = NUMMER + 1 WHERE ID_ROUTE = '{0}' AND NUMMER > {1}", SqlText(m_FormHaupt.m_TabellenInfo.MutterIdWert), m_Spuelnummer);

            return SQLAusfuehren(SQL);

        }

        /// <summary>
        /// Must run after NummernErhoehen, otherwise the new row at Spülnummer + 1 would share its
        /// number with an existing entry.
        /// </summary>
        private bool HydrantEinfuegen()
        {
	        // neuen Hydranten einfügen

	        string IdHydrant = "";
	        // The combo box holds numbers, not IDs, so the ID is found by text match; with
	        // duplicate numbers the first list entry wins.
	        foreach (Hydrant hydrant in m_Hydranten)
	        {
                if (hydrant.m_Nummer == m_cbHydrant.Text)
                {
					IdHydrant = hydrant.m_Id;
	                break;
                }
	        }

	        if (string.IsNullOrWhiteSpace(IdHydrant)) return false;

			// The route ID and hydrant ID are quoted and escaped with SqlText, while the number is
			// an int and goes in unquoted.
			string SQL = string.Format("INSERT INTO T_WAS_HYDRANTEN_ROUTEN_HYDR (ID_ROUTE,NUMMER,ID_HYDRANT) VALUES('{0}',{1},'{2}')",
				SqlText(m_FormHaupt.m_TabellenInfo.MutterIdWert), m_Spuelnummer + 1, SqlText(IdHydrant));

			return SQLAusfuehren(SQL);
        }

        /// <summary>
        /// Builds the dialog from fixed pixel sizes; the controls' positions are derived from the
        /// ones before them.
        /// </summary>
        private bool FormHydrantEinfuegenAufbauen()
		{
			// Eingabeformular mit Elementen erzeugen

			#region Layout-Variablen

			int FormMaximaleBreite = 1000;

			// Abstände und Größen

			int Eabs_X = 20;     // horizontal
			int Eabs_Y = 20;     // vertikal
                                 
			int GB_PaddingRight = 10;
			int GB_PaddingBottom = 10;

			int ButtonHoehe = 30;
			int ButtonBreite = 150;

			// Picturebox

			int PicHoehe = 70;
			int PicBreite = 70;

			// weitere Berechnungen

			int GBBreite = Eabs_X + 100 + Eabs_X;
			int GBHoehe = Eabs_Y + PicHoehe + Eabs_Y;

			// Client width 20 + 140 + 10 + 150 + 10 + 70 + 20 = 420, covering the group box,
			// button column and logo.
			int MigrationZusatzBreite = Eabs_X + GBBreite + GB_PaddingRight + ButtonBreite + GB_PaddingRight + PicBreite + Eabs_X;

			#endregion

			#region Formular

			m_frmEinfuegen = new Form();
			// Closing saves the window position, which FormPositionLesen restores on the next
			// open. DialogResult stays Cancel unless something else sets it.
			m_frmEinfuegen.FormClosing += (object sender, FormClosingEventArgs e) =>
			{ DiensteAllgemein.FormPositionSchreiben(m_frmEinfuegen, m_FormHaupt.m_DBParaKunde); };
			m_frmEinfuegen.DialogResult = DialogResult.Cancel;

			m_frmEinfuegen.Name = "FormHydrantEinfuegen";
			m_frmEinfuegen.ShowIcon = false;
			m_frmEinfuegen.MinimizeBox = false;
			m_frmEinfuegen.MaximizeBox = false;
			m_frmEinfuegen.StartPosition = FormStartPosition.CenterScreen;
			m_frmEinfuegen.FormBorderStyle = FormBorderStyle.Sizable;
			m_frmEinfuegen.SizeGripStyle = SizeGripStyle.Show;
			m_frmEinfuegen.Text = "Hydrant einfügen";

			m_frmEinfuegen.Show();

			DiensteAllgemein.FormPositionLesen(m_frmEinfuegen, m_FormHaupt.m_DBParaKunde);

			#endregion

			#region Elemente

			// Migrationsbereich

			m_gbMigration = new GroupBox();
			m_gbMigration.Text = ("");
			m_gbMigration.Location = new Point(Eabs_X, Eabs_Y);
			m_gbMigration.Width = GBBreite;
			m_gbMigration.Height = PicHoehe;
			m_frmEinfuegen.Controls.Add(m_gbMigration);

			// Hydrantennummer

			m_cbHydrant = new ComboBox();
			m_cbHydrant.Location = new Point(Eabs_X, Eabs_Y);
			m_cbHydrant.Width = 100;
			m_gbMigration.Controls.Add(m_cbHydrant);

			// Itmes in der ComboBox eintragen
			foreach (Hydrant hydrant in m_Hydranten) m_cbHydrant.Items.Add(hydrant.m_Nummer);

			// Items[0] exists because Ausfuehren has already checked that m_Hydranten is not
			// empty.
			m_cbHydrant.Text = m_cbHydrant.Items[0].ToString();
			m_cbHydrant.SelectedIndex = 0;

			// formatieren Button

			m_btnOK = new Button();
			m_btnOK.Text = ("Einfügen");
			m_btnOK.Width = ButtonBreite;
			m_btnOK.Height = ButtonHoehe;
			// Button x = 20 + 140 + 10 = 170, just right of the group box.
			m_btnOK.Location = new Point(m_gbMigration.Location.X + m_gbMigration.Width + GB_PaddingRight, Eabs_Y); ;
			m_btnOK.Click += delegate
            {
                // The combo box also takes typed text, so anything that does not match a loaded
                // number is refused before any update.
                if (!m_Hydranten.Any(h => h.m_Nummer == m_cbHydrant.Text))
                {
                    MeldungsFenster.Zeigen(string.Format("Fehler beim Einfügen des Hydranten!"));
                    return;
                }

                // Each step runs in its own transaction through SQLAusfuehren, so the renumbering
                // is committed before the insert starts.
                if (!NummernErhoehen())
                {
                    MeldungsFenster.Zeigen(string.Format("Nummern konnten nicht erhöht werden!"));
                    return;
                }
                
                if (!HydrantEinfuegen())
                {
	                MeldungsFenster.Zeigen(string.Format("Fehler beim Einfügen des Hydranten!"));
                    return;
                }

				// Reloads the grid so the shifted numbers and the new row show up in the main
				// form.
				m_FormHaupt.cmTabelleNeuLaden(null, null);
				m_frmEinfuegen.Close();
			};
			m_frmEinfuegen.Controls.Add(m_btnOK);

			// Abbrechenknopf

			m_btnBeenden = new Button();
			m_btnBeenden.Text = ("Beenden");
			m_btnBeenden.Width = ButtonBreite;
			m_btnBeenden.Height = ButtonHoehe;
			// Placed under the OK button at y = 20 + 30 + 10 = 60.
			m_btnBeenden.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + GB_PaddingBottom);
			m_btnBeenden.Click += delegate
			{
				m_frmEinfuegen.Close();
			};
			m_frmEinfuegen.Controls.Add(m_btnBeenden);

			// Picturebox erzeugen

			m_Logo = new PictureBox();
			m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
			m_Logo.Name = "pictureBox";
			m_Logo.Width = PicBreite;
			m_Logo.Height = PicHoehe;
			// Logo x = 170 + 150 + 10 = 330.
			m_Logo.Location = new Point(m_btnOK.Location.X + m_btnOK.Width + GB_PaddingRight, Eabs_Y);
			m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
			m_Logo.TabStop = false;
			m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
			m_frmEinfuegen.Controls.Add(m_Logo);

			#endregion

			#region Layout-Formular

			// Formulargröße

			m_frmEinfuegen.ClientSize = new Size(MigrationZusatzBreite, GBHoehe);

			// die Abweichungen

			int AbwH = m_frmEinfuegen.Height - GBHoehe + Eabs_Y + PicHoehe + Eabs_Y;  // Abweichung H
			// AbwH works out to the form's current outer height, because -110 + 20 + 70 + 20 = 0.
			// The minimum width is 20 + 140 + 10 + 150 + 10 + 70 + 40 = 440.
			int AbwMin_W = Eabs_X + GBBreite + GB_PaddingRight + ButtonBreite + GB_PaddingRight + PicBreite + 2 * Eabs_X;

			// Formulargröße

			m_frmEinfuegen.MinimumSize = new Size(AbwMin_W, AbwH);
			// The maximum height is 1000 / 2 - 10 - 150 = 340 at a width of 1000.
			m_frmEinfuegen.MaximumSize = new Size(FormMaximaleBreite, FormMaximaleBreite/2 - GB_PaddingRight - ButtonBreite);

			// Anker

			m_gbMigration.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)));
			m_cbHydrant.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)));
			m_btnOK.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			m_btnBeenden.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			m_Logo.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));

			// Formularposition

			DiensteAllgemein.FormPositionLesen(m_frmEinfuegen, m_FormHaupt.m_DBParaKunde);

			#endregion

			// fertig

			return true;
        }

        #endregion

        #region Datenbank und Tabellenfunktionen

        /// <summary>
        /// Wraps one statement in a transaction and rolls it back if SQLAktion fails. An empty or
        /// blank statement skips the action but is still committed and returns true.
        /// </summary>
        private bool SQLAusfuehren(string SQL)
        {
			// Änderungstransaktion

			m_FormHaupt.m_DB.TransaktionBeginnen();

			// Satz einfügen

			if (!String.IsNullOrWhiteSpace(SQL) && !m_FormHaupt.m_DB.SQLAktion(SQL))
			{
				m_FormHaupt.m_DB.TransaktionAbbrechen();
				return false;
			}

			// Reached on success or for blank SQL.
			m_FormHaupt.m_DB.TransaktionBeenden();

			return true;
		}

        /// <summary>
        /// Doubling single quotes keeps the value inside a quoted SQL literal. A null value becomes
        /// an empty string through Convert.ToString.
        /// </summary>
        private static string SqlText(object Wert)
        {
			// Textwert für ein SQL-Literal maskieren

			return Convert.ToString(Wert).Replace("'", "''");
        }

        #endregion

        #region Hilfsklassem

        /// <summary>
        /// Holds one query row as strings: m_Id for the insert and m_Nummer for display and
        /// matching.
        /// </summary>
        private class Hydrant
        {
	        public string m_Id;
            public string m_Nummer;

            }

        #endregion
    }
}
