/*
 * Writes alternative address values back into the main address columns for the rows selected in
 * the main form's grid. Ausfuehren finds the ID column through SpaltenIndex and runs one UpdateSQL
 * statement per selected row inside a single transaction on the form's database. Only after that
 * does it ask the user: Yes commits and reloads the grid, and No rolls every update back.
 */
using System;
using System.Windows.Forms;

using SYVELIO;

namespace PrjCalvaRia {
	public class AdressenUebernehmen {
		private syneVo.FormHaupt m_FormHaupt;
		public AdressenUebernehmen(syneVo.FormHaupt FormHaupt) {
			m_FormHaupt = FormHaupt;
		}
		/// <summary>
		/// Returns the index of the first column whose header matches SpaltenName, or its "UDV"
		/// translation, as a case-insensitive regex, so a partial hit counts: "ID" also matches a
		/// header "HYDRANT_ID". Returns -1 for an empty name or no match, and shows a message first
		/// when fgFlrMdg is set.
		/// </summary>
		private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg) {
			if (string.IsNullOrEmpty(SpaltenName)) return -1;

			int liReturn = -1;
			foreach (DataGridViewColumn liDataGridViewColumn in m_FormHaupt.m_DataGrid.Columns) {
				if (System.Text.RegularExpressions.Regex.IsMatch(
						liDataGridViewColumn.HeaderText, 
						SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), 
						System.Text.RegularExpressions.RegexOptions.IgnoreCase
						)
					) {
					liReturn = liDataGridViewColumn.Index;
					break;
				}
			}
			if (liReturn == -1) {
				if (fgFlrMdg) {
					MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
				}
				return -1;
			}
			return liReturn;
		}
		/// <summary>
		/// When at least one CV field is non-null, all four address fields are overwritten from
		/// their CV counterparts, otherwise the row keeps its values. Single quotes in Id are
		/// doubled, so a'b becomes 'a''b'.
		/// </summary>
		private string UpdateSQL(string Id) {
			return	string.Format(@"
UPDATE
  T_WAS_HYDRANTEN
SET
  GEMEINDE = CASE WHEN CVGEMEINDE IS NOT NULL OR CVSTRASSE IS NOT NULL OR CVHAUSNR IS NOT NULL OR CVHAUSNR_ZUSATZ IS NOT NULL THEN CVGEMEINDE ELSE GEMEINDE END,
  STRASSE = CASE WHEN CVGEMEINDE IS NOT NULL OR CVSTRASSE IS NOT NULL OR CVHAUSNR IS NOT NULL OR CVHAUSNR_ZUSATZ IS NOT NULL THEN CVSTRASSE ELSE STRASSE END,
  HAUSNR = CASE WHEN CVGEMEINDE IS NOT NULL OR CVSTRASSE IS NOT NULL OR CVHAUSNR IS NOT NULL OR CVHAUSNR_ZUSATZ IS NOT NULL THEN TO_NUMBER(CVHAUSNR) ELSE HAUSNR END,
  HAUSNR_ZUSATZ = CASE WHEN CVGEMEINDE IS NOT NULL OR CVSTRASSE IS NOT NULL OR CVHAUSNR IS NOT NULL OR CVHAUSNR_ZUSATZ IS NOT NULL THEN CVHAUSNR_ZUSATZ ELSE HAUSNR_ZUSATZ END
WHERE
  ID_GUID = {0}"
				, "'" + (Id ?? string.Empty).Replace("'", "''") + "'"
			);
		}
		public bool Ausfuehren() {
			DataGridViewSelectedRowCollection liDataGridViewSelectedRowCollection = m_FormHaupt.m_DataGrid.SelectedRows;
			if (liDataGridViewSelectedRowCollection.Count < 1) {
				MeldungsFenster.Zeigen("Keine Datensätze gewählt!");
				return false;
			}

			string SpaltenHeader = "ID";
			int liDGV_Column_Adr = SpaltenIndex(m_FormHaupt.m_DataGrid, SpaltenHeader, true);
			if (liDGV_Column_Adr == -1) {
				MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", SpaltenHeader));
				return false;
			}

			// The updates run before the confirmation dialog, and a failed statement or an
			// exception rolls back the whole batch.
			m_FormHaupt.m_DB.TransaktionBeginnen();

			try {
				for (int i = 0; i < liDataGridViewSelectedRowCollection.Count; i++) {
					if (!m_FormHaupt.m_DB.SQLAktion(UpdateSQL(liDataGridViewSelectedRowCollection[i].Cells[liDGV_Column_Adr].Value.ToString()))) {
						m_FormHaupt.m_DB.TransaktionAbbrechen();
						return false;
					}
				}
			} catch {
				m_FormHaupt.m_DB.TransaktionAbbrechen();
				throw;
			}

			if (MessageBox.Show(
					string.Format("Sie beabsichtigen {0} Datensätze zu aktualisieren\r\n\r\nMöchten Sie dies wirklich tun?",
						liDataGridViewSelectedRowCollection.Count),
						"Adressen übernehmen",
							System.Windows.Forms.MessageBoxButtons.YesNo,
								System.Windows.Forms.MessageBoxIcon.Warning,
									System.Windows.Forms.MessageBoxDefaultButton.Button1
					) == System.Windows.Forms.DialogResult.Yes) {
				m_FormHaupt.m_DB.TransaktionBeenden();
				m_FormHaupt.DataGridFuellen(string.Empty, true);
			} else {
				m_FormHaupt.m_DB.TransaktionAbbrechen();
			}
			// This is also true when the user declines and the transaction is rolled back.
			return true;
		}
	}
}
