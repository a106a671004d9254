/*
 * Dialog for choosing a target Rangiereinheit and a start slot. On load it lists the other
 * Rangier-Felder in the same node as EinPatchfeld. Each change of that selection reloads the slot
 * list sorted by Nummer. Closing with OK stores the ids of the chosen slot and of every slot after
 * it in AusFaserIds. The caller sets EinFormHaupt and EinPatchfeld before showing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace syneVo
{
	/// <summary>
	/// Auswahl der Steckplätze, mit denen die gewählten Ausgänge der Splitterbox der Reihe nach verbunden
	/// werden (TKNetz.SplitterboxAusgänge_Verbinden): eine andere Rangiereinheit im Knoten des Patchfeldes
	/// und der Steckplatz, ab dem ihre Steckplätze nach Nummer vergeben werden
	/// </summary>
	public partial class FormPrjLWLSplitterboxAusgangVerbinden : Form
	{
		#region Eigenschaften
		public List<string> AusFaserIds { get; set; }

		public FormHaupt EinFormHaupt { get; set; }
		public string EinPatchfeld { get; set; }

		/// <summary>
		/// Maps each Rangier-Feld name to its id; when names are equal, the id read last is kept.
		/// </summary>
		private Dictionary<string, string> m_RangierfeldMap = new Dictionary<string, string>();
		/// <summary>
		/// Slot ids in the same order as the items of cbSteckplatz, so an index into the combo box
		/// is also an index into this list.
		/// </summary>
		private List<string> m_SteckplatzIds = new List<string>();
		#endregion Eigenschaften

		#region Konstruktor
		public FormPrjLWLSplitterboxAusgangVerbinden()
		{
			InitializeComponent();
		}
		#endregion Konstruktor

		#region Eventhandler
		private void FormPrjLWLSplitterboxAusgangVerbinden_Load(object sender, EventArgs e)
		{
			// The subquery finds the node of EinPatchfeld, and the second condition leaves that
			// field out of the list.
			string sql = string.Format(@"SELECT
 rf.id_guid,
 rf.Name
FROM
 T_LWL_RANGIER_FELDER rf
WHERE
 rf.id_knoten = ( SELECT id_knoten FROM T_LWL_RANGIER_FELDER WHERE id_guid = '{0}' )
 AND rf.id_guid <> '{0}'
ORDER BY
 rf.Name", (EinPatchfeld ?? "").Replace("'", "''"));
			DBFactory dB = EinFormHaupt.m_DB;
			if (!dB.SQLAbfrage(sql))
			{
				return;
			}
			while (dB.Reader.Read())
			{
				string name = dB.Reader[1].ToString();
				cbRangierfeld.Items.Add(name);
				m_RangierfeldMap[name] = dB.Reader[0].ToString();
			}
			dB.Reader.Close();
			if (cbRangierfeld.Items.Count > 0)
			{
				// Setting the index raises SelectedIndexChanged, which fills the slot list for the
				// first entry.
				cbRangierfeld.SelectedIndex = 0;
			}
		}

		private void cbRangierfeld_SelectedIndexChanged(object sender, EventArgs e)
		{
			cbSteckplatz.Items.Clear();
			m_SteckplatzIds.Clear();
			// A slot without a Name is shown by its Nummer; the id list is cleared together with
			// the items so both stay aligned.
			string sql = string.Format(@"SELECT
 sp.id_guid,
 CASE WHEN sp.Name IS NOT NULL THEN sp.Name ELSE TO_CHAR(sp.Nummer) END
FROM
 T_LWL_RANGIER_STECKPLAETZE sp
WHERE
 sp.id_rangier_feld = '{0}'
ORDER BY
 sp.Nummer", m_RangierfeldMap[cbRangierfeld.Text].Replace("'", "''"));
			DBFactory dB = EinFormHaupt.m_DB;
			if (!dB.SQLAbfrage(sql))
			{
				return;
			}
			while (dB.Reader.Read())
			{
				m_SteckplatzIds.Add(dB.Reader[0].ToString());
				cbSteckplatz.Items.Add(dB.Reader[1].ToString());
			}
			dB.Reader.Close();
			if (cbSteckplatz.Items.Count > 0)
			{
				cbSteckplatz.SelectedIndex = 0;
			}
		}

		void FormPrjLWLSplitterboxAusgangVerbinden_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.Cancel)
			{
				return;
			}
			// With no slot selected, the dialog stays open. Otherwise, for example, with five
			// slots and the third one chosen (index 2), GetRange(2, 3) returns the ids at indexes
			// 2, 3 and 4.
			if (cbSteckplatz.SelectedIndex < 0)
			{
				SYVELIO.MeldungsFenster.Zeigen("Wählen Sie einen Steckplatz!");
				e.Cancel = true;
				return;
			}
			// ab dem gewählten Steckplatz in der Reihenfolge der Nummern
			AusFaserIds = m_SteckplatzIds.GetRange(cbSteckplatz.SelectedIndex, m_SteckplatzIds.Count - cbSteckplatz.SelectedIndex);
		}
		#endregion Eventhandler

		private void InitializeComponent()
		{
			lbRangierfeld = new Label { Text = "Rangiereinheit:", Left = 12, Top = 15, Width = 90 };
			cbRangierfeld = new ComboBox { Left = 110, Top = 12, Width = 210, DropDownStyle = ComboBoxStyle.DropDownList };
			lbSteckplatz = new Label { Text = "ab Steckplatz:", Left = 12, Top = 45, Width = 90 };
			cbSteckplatz = new ComboBox { Left = 110, Top = 42, Width = 210, DropDownStyle = ComboBoxStyle.DropDownList };
			bnOk = new Button { Text = "OK", Left = 164, Top = 80, Width = 75, DialogResult = DialogResult.OK };
			bnAbbrechen = new Button { Text = "Abbrechen", Left = 245, Top = 80, Width = 75, DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { lbRangierfeld, cbRangierfeld, lbSteckplatz, cbSteckplatz, bnOk, bnAbbrechen });
			AcceptButton = bnOk;
			CancelButton = bnAbbrechen;
			ClientSize = new System.Drawing.Size(334, 115);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Splitterbox-Ausgänge verbinden";
			cbRangierfeld.SelectedIndexChanged += cbRangierfeld_SelectedIndexChanged;
			Load += FormPrjLWLSplitterboxAusgangVerbinden_Load;
			FormClosing += FormPrjLWLSplitterboxAusgangVerbinden_FormClosing;
		}

		private Label lbRangierfeld;
		private ComboBox cbRangierfeld;
		protected Label lbSteckplatz;
		private ComboBox cbSteckplatz;
		private Button bnOk;
		private Button bnAbbrechen;
	}
}
