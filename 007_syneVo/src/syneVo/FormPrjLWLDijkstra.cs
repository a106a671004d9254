/*
 * Asks for a count of free fibres (or wires, for non-fibre networks) between the given from/to
 * nodes and hands it back to the caller. Load fills the text boxes from the Ein properties and
 * from the last count kept in application settings. Unless the dialog is cancelled, FormClosing
 * checks the input and keeps the dialog open on an error. Only a valid count is written to
 * AusAnzahlFaserNrn and saved to settings for the next opening.
 */
using syvaVio;
using PrjLWL;
using System;
using System.Windows.Forms;

namespace syneVo
{
	public partial class FormPrjLWLDijkstra : Form
	{
		#region Eigenschaften
		public string AusAnzahlFaserNrn { get; set; }

		public TKNetz.Netzart EinTKNetz { get; set; }
		public string EinKnotenVon { get; set; }
		public string EinKnotenNach { get; set; }
		#endregion Eigenschaften

		#region Konstruktor
		public FormPrjLWLDijkstra()
		{
			InitializeComponent();
		}

		#endregion Konstruktor

		#region Eventhandler

		private void FormPrjLWLDijkstra_Load(object sender, EventArgs e)
		{
			tbKnotenVon.Text = EinKnotenVon;
			tbKnotenNach.Text = EinKnotenNach;
			tbFreieFasern.Text = Properties.Settings.Default.FormPrjLWLDijkstra_FreieFasern;
			// LWL
			if (EinTKNetz is TKNetz.Netzart.LWL)
			{
				lbFreieFasern.Text = "freie Fasern:";
			}
			else
			{
				lbFreieFasern.Text = "freie Adern:";
			}
		}

		void FormPrjLWLDijkstra_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.Cancel)
			{
				return;
			}

			if (string.IsNullOrEmpty(tbFreieFasern.Text))
			{
				SYVELIO.MeldungsFenster.Zeigen("Geben Sie die Anzahl der freien Fasern ein!");
				e.Cancel = true;
				return;
			}
			if (!Int32.TryParse(tbFreieFasern.Text, out int faserAnzahl))
			{
				SYVELIO.MeldungsFenster.Zeigen("unzulässige Eingabe!");
				e.Cancel = true;
				return;
			}
			// Zero and negative numbers are refused like non-numbers, so the result is always at
			// least 1; for example "0" shows the message and the dialog stays open.
			if (faserAnzahl < 1)
			{
				SYVELIO.MeldungsFenster.Zeigen("unzulässige Eingabe!");
				e.Cancel = true;
				return;
			}
			// The parsed number is formatted again, so input such as " 007" is returned and saved
			// as "7".
			AusAnzahlFaserNrn = faserAnzahl.ToString();
			Properties.Settings.Default.FormPrjLWLDijkstra_FreieFasern = AusAnzahlFaserNrn;
		}

		#endregion Eventhandler
	}
}
