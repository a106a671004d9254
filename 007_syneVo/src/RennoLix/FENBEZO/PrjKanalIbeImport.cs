/*
 * Imports a user-chosen .mdb file into the customer's database, then refreshes the follow-up data.
 * The customer code is read first and drives both the AccessExport target and the schema used for
 * statistics. After the file dialog and a wait form, Ausfuehren runs the import. On success the
 * import is logged, statistics are gathered for six tables, materialized views are refreshed and
 * the main grid is reloaded. Errors are shown in a message box, and the finally block closes a
 * wait form that is still open.
 */
using System;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

namespace RennoLix.FENBEZO
{
	internal class PrjKanalIbeImport
	{
		private FormHaupt _formHaupt;

		/// <summary>
		/// Holds the chosen file path and is cleared at the start of each run;
		/// AktualisiereImporttabelle reads it, so it must be set before that call.
		/// </summary>
		private string _importDatei;

		public PrjKanalIbeImport(FormHaupt formHaupt)
		{
			_formHaupt = formHaupt;
		}

		public void ImportiereIbeDaten()
		{
			string Kundenkuerzel = "";
			// If the customer code can't be read, the method returns before any dialog or wait
			// form is shown.
			if (!_formHaupt.GibParAllg("Kunde > Kürzel", ref Kundenkuerzel, true))
			{
				return;
			}
			// The Access import target is derived from the customer code. For example, "abc" gives
			// "ABC_RennoLix.NET".
			string text = $"{Kundenkuerzel.ToUpper()}_RennoLix.NET";
			// The exporter is built before the try, so an exception from its constructor is not
			// caught by the handler below.
			QuataNia.AccessExport accessExport = new QuataNia.AccessExport(_formHaupt.m_MDBParaPfad, text);
			accessExport.EinToolStripProgressBar = _formHaupt.pbSQLite;
			accessExport.EinToolStripLabel = _formHaupt.lbProgressBar;
			try
			{
				_importDatei = string.Empty;
				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					dialog.RestoreDirectory = true;
					dialog.Filter = "IBE-Access-Datenbanken (*.mdb)|*.mdb|Alle Dateien (*.*)|*.*";
					dialog.Title = "Bitte die Importdatei wählen";
					if (dialog.ShowDialog() == DialogResult.Cancel)
					{
						return;
					}
					_importDatei = dialog.FileName;
				}
				_formHaupt.SplashScreenManager.ShowWaitForm();
				_formHaupt.SplashScreenManager.SetWaitFormCaption("IBE");
				_formHaupt.SplashScreenManager.SetWaitFormDescription("Importiere Daten");
				// On failure nothing is logged and no statistics or views are refreshed.
				if (!accessExport.Ausfuehren(_importDatei))
				{
					MeldungsFenster.Zeigen("IBE-Import fehlgeschlagen!");
					return;
				}
				AktualisiereImporttabelle();
				_formHaupt.SplashScreenManager.SetWaitFormCaption("Schemastatistiken");
				string[] tabellen = new string[6] { "T_IBE_M_HG", "T_IBE_M_HI", "T_IBE_M_HZ", "T_IBE_M_KG", "T_IBE_M_KI", "T_IBE_M_KZ" };
				foreach (string tabelle in tabellen)
				{
					_formHaupt.SplashScreenManager.SetWaitFormDescription("Berechne Statistiken für Tabelle " + tabelle);
					// Statistics are gathered in the schema named after the upper-cased customer
					// code with "_RENNOLIX" appended.
					Sonderfunktionen.SammleTabellenStatistiken(_formHaupt, Kundenkuerzel.ToUpper() + "_RENNOLIX", tabelle, 100, null);
				}
				_formHaupt.SplashScreenManager.SetWaitFormCaption("Materialisierte Sichten");
				Sonderfunktionen.AktualisiereMaterialisierteSichten(_formHaupt, "IBE > Import > Materialisierte Sichten aktualisieren", null, true);
				if (_formHaupt.SplashScreenManager != null && _formHaupt.SplashScreenManager.IsSplashFormVisible)
				{
					_formHaupt.SplashScreenManager.CloseWaitForm();
				}
				_formHaupt.DataGridFuellen(string.Empty, true);
			}
			catch (Exception ex)
			{
				MeldungsFenster.Zeigen(ex.Message, "Fehler beim Importieren der IBE-Daten.");
			}
			finally
			{
				// Any exception from closing the wait form is dropped here, so it doesn't leave
				// the finally block.
				try
				{
					if (_formHaupt.SplashScreenManager != null && _formHaupt.SplashScreenManager.IsSplashFormVisible)
					{
						_formHaupt.SplashScreenManager.CloseWaitForm();
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Logs the import with the next number, taken as MAX(nummer)+1. An empty table gives
		/// COALESCE(NULL, 0)+1 = 1, and a highest number of 7 gives 8. The file path and user name
		/// pass through AlsTextFuerSql before being put between quotes.
		/// </summary>
		private void AktualisiereImporttabelle()
		{
			string text = "\r\nINSERT INTO t_si_imp_ibe_einspielungen\r\n( nummer, dateiname, eingespielt_von )\r\nSELECT\r\n  COALESCE(MAX(nummer), 0) + 1,\r\n  '" + SYVELIO.Erweiterungen.AlsTextFuerSql(_importDatei) + "',\r\n  '" + SYVELIO.Erweiterungen.AlsTextFuerSql(_formHaupt.Anwender) + "'\r\nFROM \r\n  t_si_imp_ibe_einspielungen ";
			_formHaupt.m_DB.SQLAktion(text);
		}
	}
}
