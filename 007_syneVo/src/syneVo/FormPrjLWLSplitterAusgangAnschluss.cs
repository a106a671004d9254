/*
 * Lets the user pick a splitter in the node that holds the given patch field, then one of that
 * splitter's outputs. Load queries the splitters and selects the first one. That selection change
 * refills the output combo through cbSplitter_TextChanged and ComboAusgängeFüllen. Both combos
 * show display labels, and two dictionaries map those labels back to the splitter name and the
 * output number. FormClosing turns the chosen labels into AusSplitterName, AusAusgangNr and the
 * overwrite flag. For copper networks the same queries run against the _CU_ tables.
 */
using syvaVio;
using PrjLWL;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace syneVo
{
	public partial class FormPrjLWLSplitterAusgangAnschluss : Form
	{
		#region Eigenschaften
		public string AusSplitterName { get; set; }

		public string AusAusgangNr { get; set; }

		public bool AusAnschlussUeberschreiben { get; set; }

		public FormHaupt EinFormHaupt { get; set; }
		public string EinRangiereinheitId { get; set; }

		public TKNetz.Netzart EinTKNetz { get; set; }

		/// <summary>
		/// Key is the label shown in cbSplitter ("name - 1xN"), value is the splitter name used in
		/// the output query; a duplicate label keeps the last row.
		/// </summary>
		private Dictionary<string, string> m_SplitterMap = new Dictionary<string, string>();
		/// <summary>
		/// Key is the output label shown in cbSplitterAusgang, value is the output number returned
		/// as AusAusgangNr.
		/// </summary>
		private Dictionary<string, string> m_AusgangMap = new Dictionary<string, string>();

		#endregion Eigenschaften

		#region Konstruktor

		public FormPrjLWLSplitterAusgangAnschluss()
		{
			InitializeComponent();
		}

		#endregion Konstruktor

		#region Eventhandler

		private void FormPrjLWLSplitterAusgangAnschluss_Load(object sender, EventArgs e)
		{
			string sql = string.Format(
				@"--Splitter im Knoten, in dem sich das RANGIER_FELD befindet
SELECT
 sp.Name || ' - 1x' || sp.anz_ausgaenge as Bezeichner,
 sp.Name

FROM
 T_LWL_Splitter sp,
 T_LWL_RANGIER_FELDER rf

WHERE
 sp.id_knoten = rf.id_knoten
 and rf.id_guid = '{0}'


ORDER BY
 sp.Name", SqlText(EinRangiereinheitId));

			// Table names differ only by the _LWL_/_CU_ infix, so one query text serves both
			// network types.
			if (EinTKNetz is TKNetz.Netzart.Kupfer)
			{
				sql = sql.Replace("_LWL_", "_CU_");
			}



			DBFactory dB = EinFormHaupt.m_DB;
			// If the query fails, both combos stay empty and closing with OK is refused later.
			if (!dB.SQLAbfrage(sql))
			{
				return;
			}


			int zeilenzahl = 0;
			string erster = "";
			while (dB.Reader.Read())
			{
				zeilenzahl += 1;
				string bezeichner = dB.Reader[0].ToString();
				string splitterName = dB.Reader[1].ToString();
				cbSplitter.Items.Add(bezeichner);
				m_SplitterMap[bezeichner] = splitterName;
				if (zeilenzahl == 1)
				{
					erster = bezeichner;
				}
			}
			dB.Reader.Close();

			if (erster != "")
			{
				// Setting Text raises the combo's change events, which fill the output list for
				// this first splitter.
				cbSplitter.Text = erster;
			}
		}

		/// <summary>
		/// A label that is not in a map gives an empty result, which cancels the close with a
		/// message.
		/// </summary>
		void FormPrjLWLSplitterAusgangAnschluss_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.Cancel)
			{
				return;
			}

			if (m_SplitterMap.ContainsKey(cbSplitter.Text))
			{
				AusSplitterName = m_SplitterMap[cbSplitter.Text];
			}
			else
			{
				AusSplitterName = "";
			}

			if (string.IsNullOrEmpty(AusSplitterName))
			{
				SYVELIO.MeldungsFenster.Zeigen("Wählen Sie einen Splitter!");
				e.Cancel = true;
				return;
			}

			if (m_AusgangMap.ContainsKey(cbSplitterAusgang.Text))
			{
				AusAusgangNr = m_AusgangMap[cbSplitterAusgang.Text];
			}
			else
			{
				AusAusgangNr = "";
			}

			if (string.IsNullOrEmpty(AusAusgangNr))
			{
				SYVELIO.MeldungsFenster.Zeigen("Wählen Sie einen Ausgang!");
				e.Cancel = true;
				return;
			}


			AusAnschlussUeberschreiben = cbUeberschreiben.Checked;
		}

		private void cbSplitter_TextChanged(object sender, EventArgs e)
		{
			// Rebuilding on a change of the output combo itself would clear the output the user
			// just picked.
			if (sender == cbSplitterAusgang)
			{
				return;
			}
			cbSplitterAusgang.Items.Clear();
			string splitter = cbSplitter.Text;
			if (!m_SplitterMap.ContainsKey(splitter))
			{
				return;
			}
			if (string.IsNullOrEmpty(m_SplitterMap[splitter].Trim()))
			{
				return;
			}

			ComboAusgängeFüllen();
		}

		private void label1_Click(object sender, EventArgs e)
		{

		}

		private void cbNurUnverbundeneFasernChanged(object sender, EventArgs e)
		{
			ComboAusgängeFüllen();
		}

		private void ComboAusgängeFüllen()
		{
			cbSplitterAusgang.Items.Clear();
			string splitter = cbSplitter.Text;
			if (!m_SplitterMap.ContainsKey(splitter))
			{
				return;
			}
			string splitterName = m_SplitterMap[splitter];
			if (string.IsNullOrEmpty(splitterName.Trim()))
			{
				return;
			}

			string nurUnverbunden = "";
			// Leaves out outputs that a slot of this patch field already uses as id_faser_links,
			// so only free outputs are offered.
			nurUnverbunden = string.Format(@"
 
and not exists
 (
   SELECT
    1
   FROM
    T_LWL_RANGIER_STECKPLAETZE rs
   WHERE
    rs.id_rangier_feld = '{0}'
    and rs.id_faser_links = spa.id_guid
 )", SqlText(EinRangiereinheitId));



			// The splitter is matched by name within the patch field's node. When a service is
			// linked, its name is added, so output 3 with service "X" shows as "3 - (X)".
			string sql = string.Format(
		   @"SELECT
-- Splitterausgänge
 spa.nummer,
 spa.nummer || CASE WHEN d.Name IS NOT NULL THEN ' - (' || d.Name || ')' END Bezeichner

FROM
 t_lwl_splitter_ausgaenge spa
  left join t_lwl_dienste d
   on d.id_guid = spa.id_unterdienst
 
  join t_lwl_splitter sp
   on sp.id_guid = spa.id_splitter
   
  join T_LWL_RANGIER_FELDER rf
   on sp.id_knoten = rf.id_knoten
    and rf.id_guid = '{0}'

WHERE
 sp.name = '{1}' 
 {2}

ORDER BY
 spa.Nummer", SqlText(EinRangiereinheitId), SqlText(splitterName), nurUnverbunden);

			if (EinTKNetz is TKNetz.Netzart.Kupfer)
			{
				sql = sql.Replace("_LWL_", "_CU_");
			}
			DBFactory dB = EinFormHaupt.m_DB;
			if (!dB.SQLAbfrage(sql))
			{
				return;
			}


			int zeilenzahl = 0;
			string erster = "";
			while (dB.Reader.Read())
			{
				zeilenzahl += 1;
				string nr = dB.Reader[0].ToString();
				string bez = dB.Reader[1].ToString();
				cbSplitterAusgang.Items.Add(bez);
				m_AusgangMap[bez] = nr;
				if (zeilenzahl == 1)
				{
					erster = bez;
				}
			}
			dB.Reader.Close();

			if (erster != "")
			{
				// The first output is preselected, so OK works without opening the list.
				cbSplitterAusgang.Text = erster;
			}
		}

		/// <summary>
		/// Doubles every apostrophe so the value stays inside a quoted SQL literal, for example a'b
		/// becomes a''b; null becomes an empty string.
		/// </summary>
		private static string SqlText(string wert)
		{
			return (wert ?? "").Replace("'", "''");
		}


		#endregion Eventhandler
	}
}
