/*
 * Dialog for choosing text sizes and font names for six display areas, plus an "all elements" pair
 * of editors that copies its value into every other size or font editor. The public properties
 * read and write the editor controls directly, and each size getter falls back to Standardgroesse
 * when its field does not hold a positive number. Load fills the size fields, works out the "all
 * elements" size and replaces every caption with the result of m_FormHaupt.m_Dol.Ueb. When the
 * form closes with any result other than Cancel, the six sizes are written into the application
 * settings; the fonts are not written there and stay readable through the font properties.
 */
using SYVELIO;
using System;
using System.Linq;
using System.Windows.Forms;


namespace syneVo
{
	// Die Klasse implementiert den Dialog zur Einstellung von Textgrößen und Schriftarten
	public partial class FormUdvMobilTextGrößen : Form
	{
		#region Variablendefinition

		/// <summary>
		/// Must be set before the form is shown, because Load calls m_FormHaupt.m_Dol.Ueb for every
		/// caption.
		/// </summary>
		public FormHaupt m_FormHaupt;

		/// <summary>
		/// Fallback for the size getters, value shown in the "all elements" field when the areas
		/// differ, and the value applied by the reset checkbox.
		/// </summary>
		public float Standardgroesse { get; set; }
		/// <summary>
		/// Font name applied to all font editors when the reset checkbox is checked.
		/// </summary>
		public string Standardfont { get; set; }

		#region TextGrößen

		public float TextGroesseThemenBaum
		{
			get
			{
				// Parses the editor's text form with the current culture; a failed parse leaves
				// groesse at 0. Example: "14" returns 14, while "abc", "0" or "-3" return
				// Standardgroesse.
				float.TryParse(tbTextgroesseThemenbaum.EditValue.ToString(), out float groesse);
				if (groesse > 0)
					return groesse;
				else
					return Standardgroesse;
			}
			// Assigning EditValue raises the field's EditValueChanged, so the value is validated
			// and the preview label is redrawn.
			set { tbTextgroesseThemenbaum.EditValue = value; }
		}

		public float TextGroesseTabelle
		{
			get
			{
				float.TryParse(tbTextgroesseTabelle.EditValue.ToString(), out float groesse);
				if (groesse > 0)
					return groesse;
				else
					return Standardgroesse;
			}
			set { tbTextgroesseTabelle.EditValue = value; }
		}

		public float TextGroesseTabellenueberschrift
		{
			get
			{
				float.TryParse(tbTextgroesseTabellenueberschrift.EditValue.ToString(), out float groesse);
				if (groesse > 0)
					return groesse;
				else
					return Standardgroesse;
			}
			set { tbTextgroesseTabellenueberschrift.EditValue = value; }
		}

		public float TextGroesseEigenschaftsFenster
		{
			get
			{
				float.TryParse(tbTextgroesseEigenschaftsFenster.EditValue.ToString(), out float groesse);
				if (groesse > 0)
					return groesse;
				else
					return Standardgroesse;
			}
			set { tbTextgroesseEigenschaftsFenster.EditValue = value; }
		}

		public float TextGroesseStrukturBaum
		{
			get
			{
				float.TryParse(tbTextgroesseStrukturbaum.EditValue.ToString(), out float groesse);
				if (groesse > 0)
					return groesse;
				else
					return Standardgroesse;
			}
			set { tbTextgroesseStrukturbaum.EditValue = value; }
		}

		public float TextGroesseFenster
		{
			get
			{
				float.TryParse(tbTextgroesseFenstertexte.EditValue.ToString(), out float groesse);
				if (groesse > 0)
					return groesse;
				else
					return Standardgroesse;
			}
			set { tbTextgroesseFenstertexte.EditValue = value; }
		}

		#endregion

		#region Fonts

		public string FontAlleElemente
		{
			get
			{
				// An empty editor yields an empty string rather than null.
				return feFontAlleElemente.EditValue?.ToString() ?? string.Empty;
			}
			set { feFontAlleElemente.EditValue = value; }
		}

		public string FontThemenBaum
		{
			get
			{
				return feFontThemenbaum.EditValue?.ToString() ?? string.Empty;
			}
			set { feFontThemenbaum.EditValue = value; }
		}

		public string FontTabelle
		{
			get
			{
				return feFontTabelle.EditValue?.ToString() ?? string.Empty;
			}
			set { feFontTabelle.EditValue = value; }
		}

		public string FontTabellenueberschrift
		{
			get
			{
				return feFontTabellenueberschrift.EditValue?.ToString() ?? string.Empty;
			}
			set { feFontTabellenueberschrift.EditValue = value; }
		}

		public string FontEigenschaftsfenster
		{
			get
			{
				return feFontEigenschaftsFenster.EditValue?.ToString() ?? string.Empty;
			}
			set { feFontEigenschaftsFenster.EditValue = value; }
		}

		public string FontStrukturBaum
		{
			get
			{
				return feFontStrukturbaum.EditValue?.ToString() ?? string.Empty;
			}
			set { feFontStrukturbaum.EditValue = value; }
		}

		public string FontFenster
		{
			get
			{
				return feFontFenstertexte.EditValue?.ToString() ?? string.Empty;
			}
			set { feFontFenstertexte.EditValue = value; }
		}

		#endregion

		#endregion

		#region Konstruktoren

		// Der Konstruktor
		public FormUdvMobilTextGrößen()
		{
			InitializeComponent();
		}

		#endregion // Konstruktoren

		#region Ereignisbehandlungsroutinen

		// Diese Funktion wird aufgerufen, wenn das Formular geladen wird.
		private void FormUdvMobilTextGrößen_Load(object sender, EventArgs e)
		{
			// The settings value is taken only when the getter yields 0, which, given its
			// fallback, happens only when the field is not a positive number and Standardgroesse
			// is 0.
			tbTextgroesseThemenbaum.Text = TextGroesseThemenBaum != 0 ? TextGroesseThemenBaum.ToString() : Properties.Settings.Default.MobileUDV_Textgroesse_Themenbaum.ToString();
			tbTextgroesseTabelle.Text = TextGroesseTabelle != 0 ? TextGroesseTabelle.ToString() : Properties.Settings.Default.MobileUDV_Textgroesse_Tabelle.ToString();
			tbTextgroesseTabellenueberschrift.Text = TextGroesseTabellenueberschrift != 0 ? TextGroesseTabellenueberschrift.ToString() : Properties.Settings.Default.MobileUDV_Textgroesse_Tabellenueberschrift.ToString();
			tbTextgroesseEigenschaftsFenster.Text = TextGroesseEigenschaftsFenster != 0 ? TextGroesseEigenschaftsFenster.ToString() : Properties.Settings.Default.MobileUDV_Textgroesse_EigFen.ToString();
			tbTextgroesseStrukturbaum.Text = TextGroesseStrukturBaum != 0 ? TextGroesseStrukturBaum.ToString() : Properties.Settings.Default.MobileUDV_Textgroesse_Strukturbaum.ToString();
			tbTextgroesseFenstertexte.Text = TextGroesseFenster != 0 ? TextGroesseFenster.ToString() : Properties.Settings.Default.MobileUDV_Textgroesse_Fenster.ToString();

			// Detached so that setting the "all elements" text here does not copy it into the six
			// fields just filled.
			tbTextgroesseAlleElemente.EditValueChanged -= textgroesseAlleElemente_EditValueChanged;
			// Distinct().Count() == 1 means all six sizes are equal. Example: all 12 shows "12";
			// if one is 14, Standardgroesse is shown instead.
			if (new[] { TextGroesseThemenBaum, TextGroesseTabelle, TextGroesseTabellenueberschrift, TextGroesseEigenschaftsFenster, TextGroesseStrukturBaum, TextGroesseFenster }.Distinct().Count() == 1)
				tbTextgroesseAlleElemente.Text = tbTextgroesseThemenbaum.Text;
			else
				tbTextgroesseAlleElemente.Text = Standardgroesse.ToString();
			tbTextgroesseAlleElemente.EditValueChanged += textgroesseAlleElemente_EditValueChanged;

			// Each caption and the tooltip are replaced by the result of Ueb with the
			// "Barrierefreiheit" key and the current designer text.
			cbOriginalWerte.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", cbOriginalWerte.Text);
			toolTip1.SetToolTip(cbOriginalWerte, m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", toolTip1.GetToolTip(cbOriginalWerte)));
			labelControl1.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", labelControl1.Text);
			labelControl2.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", labelControl2.Text);
			labelControl3.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", labelControl3.Text);
			cbAlleElemente.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", cbAlleElemente.Text);
			bnAbbrechen.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", bnAbbrechen.Text);
			bnOk.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", bnOk.Text);
			cbTabelle.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", cbTabelle.Text);
			cbTabellenueberschrift.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", cbTabellenueberschrift.Text);
			cbEigenschaftsFenster.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", cbEigenschaftsFenster.Text);
			cbFenstertexte.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", cbFenstertexte.Text);
			cbStrukturbaum.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", cbStrukturbaum.Text);
			cbThemenbaum.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", cbThemenbaum.Text);
			lblTextbeispiel.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", lblTextbeispiel.Text);
			this.Text = m_FormHaupt.m_Dol.Ueb("Barrierefreiheit", this.Text);
		}

		private void FormUdvMobilTextGrößen_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Any other result, such as OK from bnOk, falls through and stores the sizes.
			if (DialogResult == DialogResult.Cancel) return;

			// Only assigns the in-memory settings; this method does not call Save.
			Properties.Settings.Default.MobileUDV_Textgroesse_Themenbaum = TextGroesseThemenBaum;
			Properties.Settings.Default.MobileUDV_Textgroesse_Tabelle = TextGroesseTabelle;
			Properties.Settings.Default.MobileUDV_Textgroesse_Tabellenueberschrift = TextGroesseTabellenueberschrift;
			Properties.Settings.Default.MobileUDV_Textgroesse_EigFen = TextGroesseEigenschaftsFenster;
			Properties.Settings.Default.MobileUDV_Textgroesse_Strukturbaum = TextGroesseStrukturBaum;
			Properties.Settings.Default.MobileUDV_Textgroesse_Fenster = TextGroesseFenster;
		}

		private void cbThemenbaum_CheckedChanged(object sender, EventArgs e)
		{
			SetzeZustandControl(cbThemenbaum, tbTextgroesseThemenbaum, feFontThemenbaum);
		}

		private void cbTabelle_CheckedChanged(object sender, EventArgs e)
		{
			SetzeZustandControl(cbTabelle, tbTextgroesseTabelle, feFontTabelle);
		}

		private void cbTabellenUeberschrift_CheckedChanged(object sender, EventArgs e)
		{
			SetzeZustandControl(cbTabellenueberschrift, tbTextgroesseTabellenueberschrift, feFontTabellenueberschrift);
		}

		private void cbEigFen_CheckedChanged(object sender, EventArgs e)
		{
			SetzeZustandControl(cbEigenschaftsFenster, tbTextgroesseEigenschaftsFenster, feFontEigenschaftsFenster);
		}

		private void cbStrukturBaum_CheckedChanged(object sender, EventArgs e)
		{
			SetzeZustandControl(cbStrukturbaum, tbTextgroesseStrukturbaum, feFontStrukturbaum);
		}

		private void cbFensterTexte_CheckedChanged(object sender, EventArgs e)
		{
			SetzeZustandControl(cbFenstertexte, tbTextgroesseFenstertexte, feFontFenstertexte);
		}

		private void cbOriginalGroessen_CheckedChanged(object sender, EventArgs e)
		{
			// Only checking resets the values; unchecking leaves the current values as they are.
			if (cbOriginalWerte.Checked)
			{
				// Setting the "all elements" text first runs its fan-out handler, and the
				// individual fields are then set explicitly as well.
				tbTextgroesseAlleElemente.Text = Standardgroesse.ToString();
				tbTextgroesseThemenbaum.Text = Standardgroesse.ToString();
				tbTextgroesseTabelle.Text = Standardgroesse.ToString();
				tbTextgroesseTabellenueberschrift.Text = Standardgroesse.ToString();
				tbTextgroesseEigenschaftsFenster.Text = Standardgroesse.ToString();
				tbTextgroesseStrukturbaum.Text = Standardgroesse.ToString();
				tbTextgroesseFenstertexte.Text = Standardgroesse.ToString();
				FontAlleElemente = Standardfont;
				FontThemenBaum = Standardfont;
				FontTabelle = Standardfont;
				FontTabellenueberschrift = Standardfont;
				FontEigenschaftsfenster = Standardfont;
				FontStrukturBaum = Standardfont;
				FontFenster = Standardfont;
			}
		}

		private void SetzeZustandControl(CheckBox checkbox, DevExpress.XtraEditors.TextEdit textbox, DevExpress.XtraEditors.FontEdit fontEdit)
		{
			// The checkbox enables or disables the size and font editors together, and focus moves
			// to the size field only when it becomes editable.
			textbox.Enabled = fontEdit.Enabled = checkbox.Checked;
			if (textbox.Enabled)
				textbox.Focus();
		}

		/// <summary>
		/// prüft die eingegebenen Werte auf Konformität, ändert die Textgröße im Textbeispiel
		/// </summary>
		private void textgroesse_EditValueChanged(object sender, EventArgs e)
		{
			// An emptied field is ignored, so clearing it before typing does not trigger the error
			// message.
			if (string.IsNullOrEmpty(((DevExpress.XtraEditors.TextEdit)sender).Text)) return;

			// On rejection the preview keeps its previous size and focus returns to the field.
			if (!GroesseGueltig((DevExpress.XtraEditors.TextEdit)sender, out float textGroesse))
			{
				// The message states the same exclusive 0 and 50 bounds that GroesseGueltig
				// checks.
				MeldungsFenster.Zeigen("Bitte geben Sie eine Zahl größer als 0 und kleiner als 50 ein!");
				((Control)sender).Focus();
				return;
			}

			// The preview keeps its font family, but its style is reset to Regular. It shows the
			// size of whichever field changed last, not one area's size in particular.
			lblTextbeispiel.Font = new System.Drawing.Font(lblTextbeispiel.Font.FontFamily.Name, textGroesse, System.Drawing.FontStyle.Regular);
			lblTextbeispiel.Refresh();
		}

		/// <summary>
		/// Both limits are exclusive: 0 and 50 are rejected, 0.5 and 49.99 are accepted.
		/// </summary>
		private static bool GroesseGueltig(DevExpress.XtraEditors.TextEdit feld, out float groesse)
		{
			return float.TryParse(feld.EditValue.ToString(), out groesse) && groesse > 0 && groesse < 50;
		}

		/// <summary>
		/// ändert den Font im Textbeispiel
		/// </summary>
		private void FontEdit_EditValueChanged(object sender, EventArgs e)
		{
			// The FontEdit value is used as a font family name, and the preview's current size is
			// kept.
			var fontName = ((DevExpress.XtraEditors.FontEdit)sender).EditValue.ToString();
			lblTextbeispiel.Font = new System.Drawing.Font(fontName, lblTextbeispiel.Font.Size);
			lblTextbeispiel.Refresh();
		}

		private void cbAlleElemente_CheckedChanged(object sender, EventArgs e)
		{
			SetzeZustandControl(cbAlleElemente, tbTextgroesseAlleElemente, feFontAlleElemente);
			// Checking the box replays the fan-out, so the current "all elements" size is pushed
			// into the other fields right away.
			if (((CheckBox)sender).Checked)
				textgroesseAlleElemente_EditValueChanged(tbTextgroesseAlleElemente, new EventArgs());
		}

		private void textgroesseAlleElemente_EditValueChanged(object sender, EventArgs e)
		{
			// Validates the entered value and updates the preview first.
			textgroesse_EditValueChanged(sender, e);

			// A non-empty invalid value is not copied; an empty text passes this check and is
			// copied.
			if (!string.IsNullOrEmpty(((DevExpress.XtraEditors.TextEdit)sender).Text) &&
				!GroesseGueltig((DevExpress.XtraEditors.TextEdit)sender, out _))
				return;

			foreach (var control in groupBox1.Controls)
			{
				// FontEdit is excluded because it derives from TextEdit and would otherwise
				// receive a size value.
				if (control is DevExpress.XtraEditors.TextEdit textEdit && !(control is DevExpress.XtraEditors.FontEdit))
				{
					// The validation handler is detached while copying, so the copies do not each
					// re-validate and redraw the preview.
					textEdit.EditValueChanged -= textgroesse_EditValueChanged;
					textEdit.EditValue = ((DevExpress.XtraEditors.TextEdit)sender).EditValue;
					textEdit.EditValueChanged += textgroesse_EditValueChanged;
				}
			}
		}

		private void feAlleElemente_EditValueChanged(object sender, EventArgs e)
		{
			FontEdit_EditValueChanged(sender, e);

			// Copies the chosen font into every FontEdit directly inside groupBox1, including
			// fontEdit4, which has no size field or checkbox of its own.
			foreach (var control in groupBox1.Controls)
			{
				if (control is DevExpress.XtraEditors.FontEdit fontEdit)
				{
					// Detached during the copy so that each assignment does not redraw the preview
					// again.
					fontEdit.EditValueChanged -= FontEdit_EditValueChanged;
					fontEdit.EditValue = ((DevExpress.XtraEditors.FontEdit)sender).EditValue;
					fontEdit.EditValueChanged += FontEdit_EditValueChanged;
				}
			}
		}

		#endregion
	}
}
