/*
 * Defines the dialog in which the user gives either a municipality with street and house numbers,
 * or a municipality with cadastral district and parcel numbers. The caller fills the two public
 * dictionaries before showing the dialog. After the dialog closes, the caller reads Abbruch and
 * the selection properties. The OK button closes the dialog only when at least one of the two
 * criteria sets is complete; otherwise it shows a hint and the dialog stays open.
 */
using SYVELIO;
using MelleLor;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PrjDALRARIX
{
	public partial class FormPrjDALRARIX_PersonenÜbertragung : SYVELIOProgr
	{
		public FormPrjDALRARIX_PersonenÜbertragung()
		{
			// --> Fehlerbehandlung fuer TaskDialog.cs: Unterstuetzung nativer Windows-Aufgabenrahmen
			System.Windows.Forms.Application.EnableVisualStyles();
			// Windows Forms throws InvalidOperationException from this call once a window already
			// exists in the process, so the exception is swallowed to let the dialog be created
			// later as well.
			try
			{
				System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
			}
			catch (InvalidOperationException)
			{
			}
			InitializeComponent();
			MeldeKurzenGewaltsamenTod = true;
			this.KeyDown += Global_EventHandler;
		}
		
		#region Events

		private void FormPrjDALRARIX_PersonenÜbertragung_KeyDown(object sender, KeyEventArgs e)
		{

		}

		private void cmbGemeinde_TextChanged(object sender, EventArgs e)
		{

		}
		#endregion

		#region öffentliche Felder

		public bool Abbruch = false;

		#region Adressen
		public Dictionary<string, List<string>> Geb_Gemd_Straßen;

		public string Ausgewaehlte_Geb_Gemeinde
		{
			get
			{
				// The municipality getters return an empty string for an unset EditValue; the other
				// getters assume the combo box holds a value when the caller reads it after the dialog.
				return Convert.ToString(cmbGemeinde.EditValue);
			}
		}
		public string Ausgewaehlte_Geb_Straße
		{
			get
			{
				return cmbStrasse.EditValue.ToString();
			}
		}

		public string Eingetragene_Geb_HNrs
		{
			get
			{
				return textBox1.Text.ToString();
			}
		}
		#endregion

		#region Flurstücke
		public Dictionary<string, List<string>> Flst_Gemd_Gemarkungen;

		public string Ausgewaehlte_Flst_Gemeinde
		{
			get
			{
				return Convert.ToString(cmbGemeinde_Flst.EditValue);
			}
		}
		public string Ausgewaehlte_Flst_Gemarkung
		{
			get
			{
				return cmbGemarkung_Flst.EditValue.ToString();
			}
		}

		public string Eingetragene_Flst_FlstNummern
		{
			get
			{
				return textBox2.Text.ToString();
			}
		}
		#endregion

		#endregion

		private void button1_Click(object sender, EventArgs e)
		{
			bool schalter = false;
			// The address set counts as complete when the municipality and the house-number text
			// are both non-empty; the street is not checked.
			if (Ausgewaehlte_Geb_Gemeinde != "" && Eingetragene_Geb_HNrs != "" && Ausgewaehlte_Geb_Gemeinde.Length > 0 && Eingetragene_Geb_HNrs.Length > 0)
			{
				schalter = true;
			}
			// This is tested independently of the address set, so filling either set or both sets
			// is accepted.
			if ((Ausgewaehlte_Flst_Gemeinde != "" && Eingetragene_Flst_FlstNummern != "" && Ausgewaehlte_Flst_Gemeinde.Length > 0 && Eingetragene_Flst_FlstNummern.Length > 0))
			{
				schalter = true;
			}
			if (!schalter)
			{
				MessageBox.Show("Bitte tragen Sie sowohl eine Gemeinde als auch eine Straßen-Nr. ODER eine Gemeinde und eine Flurstücksnummer ein.", "Info-Meldung");
			}
			else
			{
				// Closing here leaves Abbruch false, so the caller goes on to use the entered
				// values.
				Close();
			}
		}
	}
}
