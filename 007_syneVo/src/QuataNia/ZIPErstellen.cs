/*
 * Collects the trimmed "Id" values of the selected grid rows and passes them, with the parameter
 * database path, to ZIPExport, then reports the result in a message box. It runs only in write
 * mode and needs at least one selected row.
 */
using SYVELIO;
using syneVo;
using System;
using System.Collections.Generic;
using static syneVo.Sonderfunktionen;

namespace QuataNia
{
	public class ZIPErstellen
	{
		private FormHaupt m_FormHaupt;

		public ZIPErstellen(FormHaupt FormHauptEin)
		{
			m_FormHaupt = FormHauptEin;
		}	

		public bool Ausfuehren()
		{
			if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
			{
				MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return true;
			}

			var l_SelectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
			if (l_SelectedRows.Count < 1)
			{
				MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie mindestens einen Datensatz!"));
				return false;
			}

			// The -1 result is handled below as a missing column.
			int l_Index = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
			if (l_Index == -1)
			{
				MeldungsFenster.Zeigen(string.Format("kann Spalte 'Id' nicht finden!"));
				return false;
			}

			List<string> l_ObjektIDs = new();
			foreach (System.Windows.Forms.DataGridViewRow row in l_SelectedRows)
			{
				// Takes the values in selection order and calls ToString on each cell value.
				l_ObjektIDs.Add(row.Cells[l_Index].Value.ToString().Trim());
			}

			ZIPExport l_ZIPErstellen = new ZIPExport(m_FormHaupt.m_MDBParaPfad, l_ObjektIDs);
			if (!l_ZIPErstellen.Ausfuehren())
			{
				MeldungsFenster.Zeigen("Fehler beim Erstellen des ZIP Exportes!");
				return false;
			}


			MeldungsFenster.Zeigen("ZIP Export erstellt.");

			return true;
		}
	}
}
