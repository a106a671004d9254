/*
 * Moves imported inspections into the final area once a chain of checks has passed. The object is
 * built either from an import number, which looks up the AnlagenIds not yet transferred, or from
 * an explicit AnlagenIds list. In the second case _einspielungsnummer stays at int.MinValue, and
 * every check and step picks its list overload. UebertrageIsybauBefahrungen runs four checks in a
 * fixed order, then UebertrageDaten, which transfers, corrects master data and commits or rolls
 * back, then classification. Each check closes the shared wait form before it shows a message, and
 * ZeigeWaitform reopens it for the next step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RennoLix.Isybau.Klassifizierung;
using syneVo;
using DevExpress.XtraSplashScreen;
using NLog;
using PrjKanal.Inspektionseinspielung.StammdatenKorrektur;

namespace RennoLix
{
	public class IsybauXmlUebertragung
	{
		private static Logger _logger;

		private string _verbindungsString;

		private List<string> _anlagenIds;

		private readonly FormHaupt _formHaupt;

		private readonly SplashScreenManager _splashScreenManager;

		private string _kundenkuerzel;

		/// <summary>
		/// Falls back to the main form's database connection string while unset or empty, so
		/// assigning an empty string restores that fallback; every reader and writer here uses this
		/// value.
		/// </summary>
		public string VerbindungsString
		{
			get
			{
				if (string.IsNullOrEmpty(_verbindungsString))
				{
					_verbindungsString = _formHaupt.m_DB.VerbindungsString;
				}
				return _verbindungsString;
			}
			set
			{
				_verbindungsString = value;
			}
		}

		/// <summary>
		/// int.MinValue marks list mode, where no import number is given. For example, the
		/// AnlagenIds constructor never sets it, so all ternaries below take the _anlagenIds
		/// branch.
		/// </summary>
		private int _einspielungsnummer = int.MinValue;

		/// <summary>
		/// The order matters: SetzeAnlagenIds needs both the import number and the customer code,
		/// because the reader it builds uses both. It throws if the customer code can't be read.
		/// </summary>
		public IsybauXmlUebertragung(int einspielungsnummer, FormHaupt formHaupt)
		{
			_logger = LogManager.GetCurrentClassLogger();
			_formHaupt = formHaupt;
			_splashScreenManager = _formHaupt.SplashScreenManager;
			_einspielungsnummer = einspielungsnummer;
			SetzeKundenkuerzel();
			SetzeAnlagenIds();
		}

		/// <summary>
		/// ToList copies the caller's sequence, so later changes to that sequence don't affect this
		/// object. A null sequence throws ArgumentNullException here.
		/// </summary>
		public IsybauXmlUebertragung(IEnumerable<string> anlagenIds, FormHaupt formHaupt)
		{
			_logger = LogManager.GetCurrentClassLogger();
			_formHaupt = formHaupt;
			_splashScreenManager = _formHaupt.SplashScreenManager;
			_splashScreenManager.Properties.ClosingDelay = 250;
			_anlagenIds = anlagenIds.ToList();
			SetzeKundenkuerzel();
		}

		/// <summary>
		/// Throws instead of returning false, so a missing customer code stops construction.
		/// </summary>
		private void SetzeKundenkuerzel()
		{
			_kundenkuerzel = string.Empty;
			if (!_formHaupt.GibParAllg("Kunde > Kürzel", ref _kundenkuerzel, true))
			{
				throw new Exception("Konnte Kundenkürzel nicht ermitteln");
			}
		}

		public void UebertrageIsybauBefahrungen()
		{
			// An empty list, in either mode, ends the run with an info message and touches no
			// data.
			if (_anlagenIds.Count == 0)
			{
				MessageBox.Show("Keine neuen Inspektionen zu übernehmen", "Isybau-XML Übernahme", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
				try
				{
					_splashScreenManager.ShowWaitForm();
					_splashScreenManager.SetWaitFormCaption("Übertrage Isybau-XML");
					_splashScreenManager.SetWaitFormDescription(string.Empty);
					// The && chain short-circuits, so a failed check skips the later checks and
					// the transfer. Only the last check can let the run continue after it finds
					// something, and only if the user answers yes.
					if (PruefeAufUnbehandelteStammdatenAbweichungen() && PruefeAufUnkorrigierteFalschCodes() && PruefeAufBereitsImportierteInspektionen() && PruefeAufAktuellereImportierteInspektionen())
					{
						try
						{
							// UebertrageDaten has already rolled back and shown its own message
							// before it rethrows. The empty catch ends the run without a second
							// message and skips classification.
							var (anzahlInspektionen, anzahlZustandsdaten) = UebertrageDaten();
							KlassifiziereHaltungen();
							if (_splashScreenManager != null && _splashScreenManager.IsSplashFormVisible)
							{
								_splashScreenManager.CloseWaitForm();
							}
							// Singular and plural forms are chosen by count. For example, 1 and 3
							// give "1 Inspektion und 3 Zustandsdaten", and 0 and 1 give "0
							// Inspektionen und 1 Zustandsdatum".
							MessageBox.Show($"{anzahlInspektionen} Inspektion{((anzahlInspektionen != 1) ? "en" : string.Empty)} und {anzahlZustandsdaten} Zustandsdat{((anzahlZustandsdaten != 1) ? "en" : "um")} übernommen.", "Isybau-XML Übernahme");
						}
						catch
						{
						}
					}
				}
				finally
				{
					if (_splashScreenManager != null && _splashScreenManager.IsSplashFormVisible)
					{
						_splashScreenManager.CloseWaitForm();
					}
				}
		}

		/// <summary>
		/// Returns the writer's (inspections, condition records) counts. The writer's changes are
		/// held until AenderungenFestschreiben, and master-data correction runs in between. A
		/// failed correction or any exception therefore ends in AenderungenZurueckrollen rather
		/// than a commit.
		/// </summary>
		private (int, int) UebertrageDaten()
		{
			ZeigeWaitform();
			_splashScreenManager.SetWaitFormDescription("Übertrage Inspektionen");
			using (IsybauXmlImportDatenbankSchreiber isybauXmlImportDatenbankSchreiber = new IsybauXmlImportDatenbankSchreiber(VerbindungsString)
			{
				Kundenkuerzel = _kundenkuerzel
			})
			{
				try
				{
					var result = (_einspielungsnummer != int.MinValue) ? isybauXmlImportDatenbankSchreiber.UebertrageDatenInEndgueltigenBereich(_einspielungsnummer) : isybauXmlImportDatenbankSchreiber.UebertrageDatenInEndgueltigenBereich(_anlagenIds);
					if (KorrigiereStammdaten())
					{
						// A failure while updating the wait-form text is ignored so that it can't
						// stop the commit.
						try
						{
							_splashScreenManager.SetWaitFormDescription("Schreibe Änderungen fest");
						}
						catch
						{
						}
						isybauXmlImportDatenbankSchreiber.AenderungenFestschreiben();
					}
					else
					{
						// Thrown into the catch below, so this case also rolls back and shows the
						// message.
						Exception ex = new Exception("Daten nicht übernommen, weil Stammdatenaktualisierung fehlgeschlagen ist.");
						throw ex;
					}
					return result;
				}
				catch (Exception fehler)
				{
					if (_splashScreenManager != null && _splashScreenManager.IsSplashFormVisible)
					{
						_splashScreenManager.CloseWaitForm();
					}
					isybauXmlImportDatenbankSchreiber.AenderungenZurueckrollen();
					MessageBox.Show("Fehler beim Übertragen der Daten in den endgültigen Bereich:\n" + fehler.Message, "Isybau-XML Übernahme");
					// Rethrown so that the caller skips classification and the summary.
					throw;
				}
			}
		}

		/// <summary>
		/// Returns true only when the reader reports no open master-data deviations. Found
		/// deviations are listed for the user, and a read error also returns false.
		/// </summary>
		private bool PruefeAufUnbehandelteStammdatenAbweichungen()
		{
			ZeigeWaitform();
			_splashScreenManager.SetWaitFormDescription("Überprüfe Stammdatenabweichungen");
			try
			{
				using IsybauXmlImportDatenbankLeser isybauXmlImportDatenbankLeser = new IsybauXmlImportDatenbankLeser(VerbindungsString)
				{
					Kundenkuerzel = _kundenkuerzel
				};
				List<(string Objektbezeichnung, string Abweichung)> list = ((_einspielungsnummer == int.MinValue) ? isybauXmlImportDatenbankLeser.GibOffeneStammdatenabweichungen(_anlagenIds) : isybauXmlImportDatenbankLeser.GibOffeneStammdatenabweichungen(_einspielungsnummer));
				if (list.Count == 0)
				{
					return true;
				}
				if (_splashScreenManager.IsSplashFormVisible)
				{
					_splashScreenManager.CloseWaitForm();
				}
				string text = "Bitte entscheiden Sie zuerst, wie mit folgenden Stammdatenabweichungen umzugehen ist:";
				if (list.Count == 1)
				{
					text = "Bitte entscheiden Sie zuerst, wie mit folgender Stammdatenabweichung umzugehen ist.";
				}
				foreach (var item in list)
				{
					text = text + "\nObjektbezeichnung: " + item.Objektbezeichnung + "\n\tAbweichung: " + item.Abweichung;
				}
				MessageBox.Show(text, "Stammdatenabweichungen", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			catch (Exception ex)
			{
				if (_splashScreenManager.IsSplashFormVisible)
				{
					_splashScreenManager.CloseWaitForm();
				}
				MessageBox.Show("Fehler beim Überprüfen auf Stammdatenabweichungen:\n" + ex.Message, "Stammdatenabweichungen", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}

		private bool PruefeAufUnkorrigierteFalschCodes()
		{
			ZeigeWaitform();
			_splashScreenManager.SetWaitFormDescription("Prüfe auf unkorrigierte Codes");
			try
			{
				using IsybauXmlImportDatenbankLeser isybauXmlImportDatenbankLeser = new IsybauXmlImportDatenbankLeser(VerbindungsString);
				List<(string Objektbezeichnung, double Station, string Code)> list = ((_einspielungsnummer == int.MinValue) ? isybauXmlImportDatenbankLeser.GibUnkorrigierteFalschCodes(_anlagenIds) : isybauXmlImportDatenbankLeser.GibUnkorrigierteFalschCodes(_einspielungsnummer));
				if (list.Count == 0)
				{
					return true;
				}
				if (_splashScreenManager.IsSplashFormVisible)
				{
					_splashScreenManager.CloseWaitForm();
				}
				string text = "Bitte korrigieren Sie zuerst die folgenden Codes:";
				if (list.Count == 1)
				{
					text = "Bitte korrigieren Sie zuerst den folgenden Code:";
				}
				foreach (var item in list)
				{
					text += $"\nObjektbezeichnung: {item.Objektbezeichnung}\n\tStation: {item.Station}\n\tCode: {item.Code}";
				}
				MessageBox.Show(text, "Unkorrigierte Falschcodes", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			catch (Exception ex)
			{
				if (_splashScreenManager.IsSplashFormVisible)
				{
					_splashScreenManager.CloseWaitForm();
				}
				MessageBox.Show("Fehler beim Überprüfen auf unkorrigierte Falschcodes:\n" + ex.Message, "Unkorrigierte Falschcodes", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}

		/// <summary>
		/// Any inspection already present blocks the whole transfer. There is no override here,
		/// only an informational message.
		/// </summary>
		private bool PruefeAufBereitsImportierteInspektionen()
		{
			ZeigeWaitform();
			_splashScreenManager.SetWaitFormDescription("Prüfe ob Inspektionen bereits übernommen wurden");
			try
			{
				using IsybauXmlImportDatenbankLeser isybauXmlImportDatenbankLeser = new IsybauXmlImportDatenbankLeser(VerbindungsString)
				{
					Kundenkuerzel = _kundenkuerzel
				};
				List<(string AnlagenId, DateTime Einspielungsdatum)> list = ((_einspielungsnummer == int.MinValue) ? isybauXmlImportDatenbankLeser.GibBereitsImportierteInspektionen(_anlagenIds) : isybauXmlImportDatenbankLeser.GibBereitsImportierteInspektionen(_einspielungsnummer));
				if (list.Count == 0)
				{
					return true;
				}
				if (_splashScreenManager.IsSplashFormVisible)
				{
					_splashScreenManager.CloseWaitForm();
				}
				string text = "Folgende Haltungs- oder Leitungsinspektionen werden nicht übernommen, da sie bereits im Bestand vorhanden sind:";
				if (list.Count == 1)
				{
					text = "Folgende Haltungs- oder Leitungsinspektion wird nicht übernommen, da sie bereits im Bestand vorhanden ist:";
				}
				foreach (var item in list)
				{
					// A default DateTime stands for an unknown date and is shown as "unbekannt"
					// instead of the default date.
					string datumText = ((!(item.Einspielungsdatum == default(DateTime))) ? $"{item.Einspielungsdatum:d}" : "unbekannt");
					text = text + "\nObjektbezeichnung: " + item.AnlagenId + "\nÜbernahmedatum: " + datumText;
				}
				MessageBox.Show(text, "Doppelimport", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			catch (Exception ex)
			{
				if (_splashScreenManager.IsSplashFormVisible)
				{
					_splashScreenManager.CloseWaitForm();
				}
				MessageBox.Show("Fehler beim Überprüfen auf bereits übernommene Objekte:\n" + ex.Message, "Doppelimport", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}

		/// <summary>
		/// Asks whether to continue when newer inspections already exist. No is the default button,
		/// so pressing Enter cancels the transfer.
		/// </summary>
		private bool PruefeAufAktuellereImportierteInspektionen()
		{
			ZeigeWaitform();
			_splashScreenManager.SetWaitFormDescription("Prüfe ob aktuellere Inspektionen bereits übernommen wurden");
			try
			{
				using IsybauXmlImportDatenbankLeser isybauXmlImportDatenbankLeser = new IsybauXmlImportDatenbankLeser(VerbindungsString)
				{
					Kundenkuerzel = _kundenkuerzel
				};
				List<(string AnlagenId, DateTime Inspektionsdatum, DateTime Einspielungsdatum)> list = ((_einspielungsnummer == int.MinValue) ? isybauXmlImportDatenbankLeser.GibAktuellereInspektionen(_anlagenIds) : isybauXmlImportDatenbankLeser.GibAktuellereInspektionen(_einspielungsnummer));
				if (list.Count == 0)
				{
					return true;
				}
				if (_splashScreenManager.IsSplashFormVisible)
				{
					_splashScreenManager.CloseWaitForm();
				}
				string text = "Für folgende Haltungen oder Leitungen liegen bereits aktuellere Inspektionen vor:";
				// Singular wording is chosen by distinct AnlagenId, not by row count. For example,
				// two newer inspections for the same ID still give the singular text.
				if (list.Select(((string AnlagenId, DateTime Inspektionsdatum, DateTime Einspielungsdatum) e) => e.AnlagenId).Distinct().Count() == 1)
				{
					text = "Für folgende Haltung oder Leitung liegt bereits eine aktuellere Inspektion vor:";
				}
				foreach (var item in list)
				{
					string datumText = ((!(item.Einspielungsdatum == default(DateTime))) ? $"{item.Einspielungsdatum:d}" : "unbekannt");
					text += $"\r\nObjektbezeichnung: {item.AnlagenId}\r\nInspektionsdatum: {item.Inspektionsdatum:d}\r\nÜbernahmedatum: {datumText}\r\n";
				}
				// The import-number mode asks about the whole import. List mode adds the plural
				// "en" only when more than one AnlagenId was passed.
				text = ((_einspielungsnummer != int.MinValue) ? (text + "\nMöchten Sie die Einspielung trotzdem übernehmen?") : (text + "\nMöchten Sie die Inspektion" + ((_anlagenIds.Count > 1) ? "en" : "") + " trotzdem übernehmen?"));
				DialogResult antwort = MessageBox.Show(text, "Aktuellere Daten vorhanden", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				return antwort == DialogResult.Yes;
			}
			catch (Exception ex)
			{
				if (_splashScreenManager.IsSplashFormVisible)
				{
					_splashScreenManager.CloseWaitForm();
				}
				MessageBox.Show("Fehler beim Überprüfen auf aktuellere übernommene Inspektionen:\n" + ex.Message, "Inspektionsübernahme", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}

		/// <summary>
		/// Builds the corrector for the current mode and reports its AusStatus on failure.
		/// UebertrageDaten uses the returned flag to decide between commit and rollback.
		/// </summary>
		private bool KorrigiereStammdaten()
		{
			ZeigeWaitform();
			_splashScreenManager.SetWaitFormDescription("Korrigiere Stammdaten");
			StammdatenKorrigieren stammdatenKorrigieren = ((_einspielungsnummer == int.MinValue) ? new StammdatenKorrigieren(_anlagenIds, _formHaupt) : new StammdatenKorrigieren(_einspielungsnummer, _formHaupt));
			bool erfolgreich = stammdatenKorrigieren.Ausfuehren("", false);
			if (!erfolgreich)
			{
				if (_splashScreenManager.IsSplashFormVisible)
				{
					_splashScreenManager.CloseWaitForm();
				}
				MessageBox.Show("Fehler beim Aktualisieren der Stammdaten:\n" + stammdatenKorrigieren.AusStatus, "Stammdatenkorrektur", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return erfolgreich;
		}

		/// <summary>
		/// Runs after the commit, so a classification error can't undo the transfer. The error is
		/// shown here and not rethrown, and the summary message still follows.
		/// </summary>
		private void KlassifiziereHaltungen()
		{
			ZeigeWaitform();
			_splashScreenManager.SetWaitFormDescription("Klassifiziere Haltungen und Leitungen");
			try
			{
				List<string> list = new List<string>();
				using (IsybauXmlImportDatenbankLeser isybauXmlImportDatenbankLeser = new IsybauXmlImportDatenbankLeser(VerbindungsString)
				{
					Kundenkuerzel = _kundenkuerzel
				})
				{
					if (_anlagenIds.Count == 0)
					{
						_anlagenIds = isybauXmlImportDatenbankLeser.GibNichtUebertrageneAnlagenZuEinspielung(_einspielungsnummer);
					}
					list = isybauXmlImportDatenbankLeser.GibInspektionenZuAnlagen(_anlagenIds);
					// With no inspections found there is nothing to classify, and the method
					// returns quietly.
					if (list.Count == 0)
					{
						return;
					}
				}
				using HaltungenKlassifizieren haltungenKlassifizieren = new HaltungenKlassifizieren(list, _formHaupt);
				if (!haltungenKlassifizieren.Ausfuehren())
				{
					Exception ex = new Exception("Fehler beim Klassifizieren der Haltungen:\n" + haltungenKlassifizieren.AusFehler);
					throw ex;
				}
			}
			catch (Exception fehler)
			{
				if (_splashScreenManager.IsSplashFormVisible)
				{
					_splashScreenManager.CloseWaitForm();
				}
				MessageBox.Show(fehler.Message, "Klassifizierung", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void SetzeAnlagenIds()
		{
			using IsybauXmlImportDatenbankLeser isybauXmlImportDatenbankLeser = new IsybauXmlImportDatenbankLeser(VerbindungsString)
			{
				Kundenkuerzel = _kundenkuerzel
			};
			// In the import-number constructor _anlagenIds is still null, so this branch always
			// runs there.
			if (_anlagenIds == null || _anlagenIds.Count == 0)
			{
				_anlagenIds = isybauXmlImportDatenbankLeser.GibNichtUebertrageneAnlagenZuEinspielung(_einspielungsnummer);
			}
		}

		/// <summary>
		/// Shows the wait form and sets its caption only when it is hidden, so each step can call
		/// this safely after an earlier step closed it. The caller then sets its own description.
		/// </summary>
		private void ZeigeWaitform()
		{
			if (!_splashScreenManager.IsSplashFormVisible)
			{
				_splashScreenManager.ShowWaitForm();
				_splashScreenManager.SetWaitFormCaption("Übertrage Isybau-XML");
			}
		}
	}
}
