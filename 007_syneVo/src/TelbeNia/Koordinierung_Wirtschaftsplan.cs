/*
 * Builds "Wirtschaftsplan" Excel worksheets from project and trade data read from the database,
 * either for one year chosen in a dialog or for several years combined into one medium-term sheet.
 * Wirtschaftsplan_StartViaFormular opens the connections, reads the column parametrization, shows
 * the selection form, checks the choices and stores them in fields before it calls
 * Wirtschaftsplan. Wirtschaftsplan_Mittelfristplan fills the same fields itself and calls
 * Wirtschaftsplan once per year. It then merges the years' trade lists into rows with one sum per
 * year and writes them in blocks per trade through the three MiFriPlan helpers. Wirtschaftsplan
 * reads its inputs only from the shared fields, and only a first or single sheet creates the Excel
 * file that later sheets reuse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;

using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using syneVo;





namespace TelbeNia
{
	public class Koordinierung_Wirtschaftsplan : Koordinierung_Projektphasenplan
	{
		/// <summary>
		/// Year currently being processed; it must be set before each Wirtschaftsplan call because
		/// that method uses it for the database read, the file name and the sheet lookup.
		/// </summary>
		int _gewaehltesjahr;
		/// <summary>
		/// Workbook shared across calls to Wirtschaftsplan; it is created only for the positions
		/// "ErstesBlatt" and "Einzelblatt", so middle and last sheets write into the file of an
		/// earlier call.
		/// </summary>
		ExcelDatei _exceldateipplan;
		public int gewaehltesJahr
		{
			get
			{
				return _gewaehltesjahr;
			}
		}

		mdb _mdb;
		Orcl _orcl;

		/// <summary>
		/// Trade data of the current year; Wirtschaftsplan fills its Gewerksliste, and the
		/// multi-year run replaces it per year so each year's list stays separate.
		/// </summary>
		EinDaten.ProjekteUndGewerke _wipladl;

		/// <summary>
		/// Column name mapped to its active flag; the key order of this dictionary decides the
		/// column order in Wirtschaftsplan, because the join there keeps this order.
		/// </summary>
		Dictionary<string, string> _spaltenliste = new Dictionary<string, string>();

		List<string> _ausgewaehlte_gewerke;
		List<string> _ausgewaehlte_betreiber;
		List<string> _ausgewaehlte_spalten;

		/// <summary>
		/// Column parametrization read from T_KOO_PARA_SPALTEN; selected column names are looked up
		/// here to build the sheet's info columns.
		/// </summary>
		List<AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte> _infospaltenparameter;

		public Koordinierung_Wirtschaftsplan() : base("") { }

		/// <summary>
		/// Returns false on cancel, with no message, or when year, trade, operator or column
		/// selection is empty, with a message. True only means the input was accepted, since the
		/// result of Wirtschaftsplan is not passed on.
		/// </summary>
		public bool Wirtschaftsplan_StartViaFormular()
		{
			string DBServer1 = "LORBEVEL";
			_mdb = new mdb(DBServer1);

			_orcl = new Orcl(_mdb.HoleVerbindungsstring("LORBEVEL_SACHINFO"));

			_wipladl = new EinDaten.ProjekteUndGewerke("Wirtschaftsplan");

			Application.UseWaitCursor = false;

			FormTelbeNiaKooWirtPlanAuswahl pluzf = new FormTelbeNiaKooWirtPlanAuswahl();

			_infospaltenparameter = new List<AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte>();
			// The read status is kept in _status and checked in Wirtschaftsplan, so a failed
			// parametrization read shows up there as the column-mismatch error.
			_status = _wipladl.dbLeseInfospaltenparametrierung(_orcl, "T_KOO_PARA_SPALTEN", out _infospaltenparameter);

			pluzf.spaltenliste = new Dictionary<string, string>();

			// "Alle" is added ahead of the parametrized columns; Dictionary.Add throws if a
			// parametrized column has the same display name, including "Alle".
			pluzf.spaltenliste.Add("Alle", "1");
			foreach (AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte x in _infospaltenparameter)
			{
				pluzf.spaltenliste.Add(x.SpaltennameFürAuswahlformular, x.SpalteAktivFürFormular);
			}

			pluzf.ausgewaehlte_spalten = new List<string>();

			Application.EnableVisualStyles();
			pluzf.Name = "Wirtschaftsplan";
			pluzf.ShowDialog();


			pluzf.Dispose();
			if (pluzf.Abbruch)
			{
				return false;
			}
			// A year of 0 stands for no year chosen in the form.
			if (pluzf.gewaehltesjahr == 0)
			{
				MeldungsFenster.Zeigen("Sie haben kein Jahr ausgewählt\r\nDie Erstellung des Wirtschaftsplans wird abgebrochen.");
				return false;
			}
			if (pluzf.ausgewaehlte_gewerke.Count() == 0)
			{
				MeldungsFenster.Zeigen("Sie haben kein Gewerk ausgewählt\r\nDie Erstellung des Wirtschaftsplans wird abgebrochen.");
				return false;
			}
			if (pluzf.ausgewaehlte_betreiber.Count() == 0)
			{
				MeldungsFenster.Zeigen("Sie haben keine(n) Betreiber ausgewählt\r\nDie Erstellung des Wirtschaftsplans wird abgebrochen.");
				return false;
			}

			if (pluzf.ausgewaehlte_spalten.Count() == 0)
			{
				MeldungsFenster.Zeigen("Sie haben keinen Spalten ausgewählt\r\nDie Erstellung des Wirtschaftsplans wird abgebrochen.");
				return false;
			}

			Cursor.Current = Cursors.AppStarting;

			// The choices are copied into fields because Wirtschaftsplan takes no parameters for
			// them.
			_gewaehltesjahr = pluzf.gewaehltesjahr;
			_spaltenliste = pluzf.spaltenliste;

			_ausgewaehlte_betreiber = pluzf.ausgewaehlte_betreiber;
			_ausgewaehlte_gewerke = pluzf.ausgewaehlte_gewerke;
			_ausgewaehlte_spalten = pluzf.ausgewaehlte_spalten;

			// "Einzelblatt" makes Wirtschaftsplan create a fresh Koordinierung_Wirtschaftsplan.xls
			// in the temp folder and write into sheet "Tabelle1".
			Wirtschaftsplan("Einzelblatt", "Tabelle1");

			return true;
		}

		/// <summary>
		/// Builds one sheet per year through Wirtschaftsplan, then a summary sheet
		/// "MFP_min_bis_max" in the same workbook with one row per trade, operator and kind of
		/// measure and one sum column per year. Returns false only when writing the summary sheet
		/// fails; a failed year is reported but the run goes on.
		/// </summary>
		internal bool Wirtschaftsplan_Mittelfristplan(List<int> gewaehlteJahre, List<string> ausgewaehlteBetreiber)
		{
			string DBServer1 = "LORBEVEL";
			_mdb = new mdb(DBServer1);
			_orcl = new Orcl(_mdb.HoleVerbindungsstring("LORBEVEL_SACHINFO"));
			_wipladl = new EinDaten.ProjekteUndGewerke("Mittelfristplan");

			Dictionary<int, EinDaten.ProjekteUndGewerke> mflist = new Dictionary<int, EinDaten.ProjekteUndGewerke>();
			EinDaten.ProjekteUndGewerke ausgabelist = new EinDaten.ProjekteUndGewerke("Mittelfristplan");
			_infospaltenparameter = new List<AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte>();
			_status = _wipladl.dbLeseInfospaltenparametrierung(_orcl, "T_KOO_PARA_SPALTEN", out _infospaltenparameter);

			//Für Betreiber MiFriPlan
			_ausgewaehlte_gewerke = new List<string>() { "Gas", "Wasser", "Strom", "Fernwärme", "TK/LWL" };
			_ausgewaehlte_betreiber = ausgewaehlteBetreiber;
			_ausgewaehlte_spalten = new List<string>();
			// Every parametrized column is selected, so no column dialog is needed here.
			foreach (AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte x in _infospaltenparameter)
			{
				_ausgewaehlte_spalten.Add(x.SpaltennameFürAuswahlformular);
			}

			// All columns except "Bemerkungen" enter _spaltenliste; since the join in
			// Wirtschaftsplan keeps only its keys, "Bemerkungen" is left out of the year sheets.
			foreach (AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte x in _infospaltenparameter)
			{
				if (x.SpaltennameFürAuswahlformular != "Bemerkungen")
				{
					_spaltenliste.Add(x.SpaltennameFürAuswahlformular, x.SpalteAktivFürFormular);
				}
			}

			// Used as the gap between blocks: the next block starts firstzeile + 1 = 3 rows below
			// the previous block's last sum row, leaving two empty rows.
			int firstzeile = 2;
			// A4 is the first block's header row holding the year numbers; data rows start one row
			// lower.
			xlsZellnavi firstziel = new xlsZellnavi("A4");

			int i = 1;
			bool succ = false;
			foreach (int item in gewaehlteJahre)
			{
				_gewaehltesjahr = item;
				_wipladl = new EinDaten.ProjekteUndGewerke("Mittelfristplan");

				// Picks the sheet position by loop index: with three years the calls are
				// ErstesBlatt, MittleresBlatt, LetztesBlatt; with one year the first test fails
				// because it needs more than one year, so ErstesBlatt is used and the workbook
				// gets created.
				if (i == gewaehlteJahre.Count && gewaehlteJahre.Count > 1)
				{
					succ = Wirtschaftsplan("LetztesBlatt", item.ToString());
				}
				else if (i == 1)
				{
					succ = Wirtschaftsplan("ErstesBlatt", item.ToString());
				}
				else if (i < gewaehlteJahre.Count)
				{
					succ = Wirtschaftsplan("MittleresBlatt", item.ToString());
				}
				if (!succ)
				{
					MeldungsFenster.Zeigen("\nHerausschreiben Wirtschaftsplan " + item.ToString() + " NICHT erfolgreich!!");
				}
				else
				{
					Console.WriteLine("\nHerausschreiben Wirtschaftsplan erfolgreich!!");
				}

				// The current year's trade list is copied into a new list before _wipladl is
				// replaced for the next year; Add throws if a year appears twice in
				// gewaehlteJahre.
				ausgabelist = new EinDaten.ProjekteUndGewerke("Mittelfristplan");
				ausgabelist.Gewerksliste = new List<EinDaten.Gewerk>();
				ausgabelist.Gewerksliste.AddRange(_wipladl.Gewerksliste);
				mflist.Add(item, ausgabelist);
				i++;
			}

			Dictionary<int, List<Koordinierung_Mittelfristplan.Ergebnisse>> ergebnisliste = new Dictionary<int, List<Koordinierung_Mittelfristplan.Ergebnisse>>();
			foreach (int jahr in gewaehlteJahre)
			{
				List<Koordinierung_Mittelfristplan.Ergebnisse> erg = new List<Koordinierung_Mittelfristplan.Ergebnisse>();
				foreach (string gew in _ausgewaehlte_gewerke)
				{
					foreach (string bet in _ausgewaehlte_betreiber)
					{
						// Loops run trade by trade, then operator by operator, matching each
						// record on both operator and trade name.
						foreach (EinDaten.Gewerk item in mflist[jahr].Gewerksliste.Where(x => x.Betreiber == bet & x.Name == gew))
						{
							// A record counts when its SPALTE1 does not end in "> Summe" (null
							// counts as "x") and it is either a "Summe" phase in SPALTE16 or a
							// SPALTE7 value starting with "Sonder".
							IEnumerable<FeldInfo> menutyp = item.Felder.Where(X => X.FeldName == "SPALTE1" && !Allgemein.NVL(X.FeldWert, "x").EndsWith("> Summe"));
							IEnumerable<FeldInfo> sonderarbeit = item.Felder.Where(X => (X.FeldName == "SPALTE16" && X.FeldWert == "Summe") || (X.FeldName == "SPALTE7" && Allgemein.NVL(X.FeldWert, "x").StartsWith("Sonder")));
							if (menutyp.Count() > 0 && sonderarbeit.Count() > 0)
							{
								// First throws InvalidOperationException if a record lacks
								// SPALTE21, SPALTE7, SPALTE6 or SPALTE16; this part is not inside
								// a try block.
								FeldInfo projektsumme = item.Felder.Where(X => X.FeldName == "SPALTE21").First();
								string arbeitdurch = item.Felder.Where(X => X.FeldName == "SPALTE7").First().FeldWert;
								string nichtstandard = item.Felder.Where(X => X.FeldName == "SPALTE6").First().FeldWert;
								string projektphase = item.Felder.Where(X => X.FeldName == "SPALTE16").First().FeldWert;

								// Drops "Summe" phase records whose SPALTE7 starts with
								// "Sonderprojekt". Kept are phase sums of ordinary measures and
								// "Sonder" records of other phases.
								if (!(projektphase == "Summe" && Allgemein.NVL(arbeitdurch, "x").StartsWith("Sonderprojekt")))
								{
									Koordinierung_Mittelfristplan.Ergebnisse zeile = new Koordinierung_Mittelfristplan.Ergebnisse();

									// Special records are relabelled "Sonderprojekt " plus the
									// SPALTE6 value and flagged, so they stay out of the "ohne
									// Sonderprojekte" sums.
									if (Allgemein.NVL(arbeitdurch, "x").StartsWith("Sonder"))
									{
										arbeitdurch = "Sonderprojekt " + nichtstandard;
										zeile.Sonderprojekt = true;
									}

									zeile.Jahr = jahr;
									zeile.ArtderMaßnahme = arbeitdurch;
									zeile.Summe = projektsumme.FeldWert;
									zeile.Gewerk = item.Name;
									// Fixed sort rank per trade: Gas 1, Strom 2, Wasser 3,
									// Fernwärme 4, TK/LWL 5, which differs from the order of
									// _ausgewaehlte_gewerke.
									if (zeile.Gewerk == "Gas")
										zeile.Gewerksreihenfolge = 1;
									if (zeile.Gewerk == "Strom")
										zeile.Gewerksreihenfolge = 2;
									if (zeile.Gewerk == "Wasser")
										zeile.Gewerksreihenfolge = 3;
									if (zeile.Gewerk == "Fernwärme")
										zeile.Gewerksreihenfolge = 4;
									if (zeile.Gewerk == "TK/LWL")
										zeile.Gewerksreihenfolge = 5;


									zeile.Betreiber = item.Betreiber;

									erg.Add(zeile);
								}
							}
						}
					}
				}
				ergebnisliste.Add(jahr, erg);
			}

			List<Koordinierung_Mittelfristplan.Ergebnisse> mfplan = new List<Koordinierung_Mittelfristplan.Ergebnisse>();
			Koordinierung_Mittelfristplan.Ergebnisse matrixzeile = new Koordinierung_Mittelfristplan.Ergebnisse();

			int indexJahr = 0;
			int indexJahressumme = 0;

			//Ergebnisliste iterieren
			foreach (int jahr in ergebnisliste.Keys)
			{
				foreach (Koordinierung_Mittelfristplan.Ergebnisse item in ergebnisliste[jahr])
				{
					matrixzeile = new Koordinierung_Mittelfristplan.Ergebnisse();
					matrixzeile.jahressummen = new string[gewaehlteJahre.Count()];
					matrixzeile.Gewerk = item.Gewerk;
					matrixzeile.Gewerksreihenfolge = item.Gewerksreihenfolge;
					matrixzeile.Betreiber = item.Betreiber;
					matrixzeile.ArtderMaßnahme = item.ArtderMaßnahme;
					matrixzeile.Sonderprojekt = item.Sonderprojekt;

					indexJahressumme = 0;
					foreach (int jahrres in ergebnisliste.Keys)
					{
						if (jahr == jahrres)
						{
							matrixzeile.jahressummen[indexJahressumme] = item.Summe;
						}
						else
						{
							try
							{
								// Sum for another year comes from the first row there with the
								// same trade, measure and operator; with no match First throws and
								// the cell gets "0". Example: Gas/Neubau/X only in the first of
								// two years with "1000" gives ["1000", "0"].
								matrixzeile.jahressummen[indexJahressumme] = ergebnisliste[jahrres].Where(x => x.Gewerk == item.Gewerk & x.ArtderMaßnahme == item.ArtderMaßnahme & x.Betreiber == item.Betreiber).First().Summe;
							}
							catch
							{
								matrixzeile.jahressummen[indexJahressumme] = "0";
							}
						}
						indexJahressumme++;
					}
					// Only the first row per trade, measure and operator is kept; it already
					// carries every year's sum, so the same key from later years adds nothing.
					if (mfplan.Where(x => x.Gewerk == item.Gewerk & x.ArtderMaßnahme == item.ArtderMaßnahme & x.Betreiber == item.Betreiber).Count() <= 0)
					{
						mfplan.Add(matrixzeile);
					}
				}
				indexJahr++;
			}

			// Sort key is a string such as "1 X Neubau"; the rank is one digit, so text order
			// sorts trades by rank, then operator, then measure.
			IOrderedEnumerable<Koordinierung_Mittelfristplan.Ergebnisse> mfplanausgabe = mfplan.OrderBy(x => x.Gewerksreihenfolge + " " + x.Betreiber + " " + x.ArtderMaßnahme);

			Excel.Worksheet xlws_MiFri = null; ;
			int projektanzahl = 0;
			string GewerksinfoTemp = "";
			xlsZellnavi projektbereichstart = new xlsZellnavi(firstziel.Zelle);
			// Maps year index to the ";"-joined cell addresses of non-special rows in the current
			// block; it feeds the "ohne Sonderprojekte" formula and is reset per block.
			Dictionary<int, string> zellenohnesopros = new Dictionary<int, string>();
			try
			{
				xlws_MiFri = (Excel.Worksheet)_exceldateipplan.Applikation.Worksheets["Tabelle1"];
				xlws_MiFri.Select();
				zellenohnesopros = new Dictionary<int, string>();
				firstziel.gehexZeilenweiter(1);
				//Excel schreiben
				foreach (Koordinierung_Mittelfristplan.Ergebnisse item in mfplanausgabe)
				{
					//Spalte1 formatieren + Datenreihe schreiben
					if (GewerksinfoTemp != item.Gewerk && GewerksinfoTemp != "")
					{
						// When the trade changes, the previous block is finished: trade label and
						// year headers, sum rows, then borders. Example: a block starting at A4
						// with 5 rows continues at A4 + 7 + 3 = A14.
						MiFriPlan_FormatiereSpalte1_SchreibeJahreszahlen(xlws_MiFri, projektbereichstart.Zelle, firstziel.Zelle, firstzeile, GewerksinfoTemp, gewaehlteJahre);
						MiFriPlan_SchreibeProjektsummenJahresweise(xlws_MiFri, projektbereichstart.Zelle, projektanzahl, gewaehlteJahre, zellenohnesopros);
						MiFriPlan_Blockrahmen(xlws_MiFri, projektbereichstart.Zelle, projektanzahl, gewaehlteJahre);

						projektbereichstart.geheZuSpaltex("A");
						projektbereichstart.gehexZeilenweiter(projektanzahl + 2);
						projektbereichstart.gehexZeilenweiter(firstzeile + 1);

						firstziel.Zelle = projektbereichstart.Zelle;
						firstziel.gehexZeilenweiter(1);

						projektanzahl = 0;
						zellenohnesopros = new Dictionary<int, string>();
					}

					// Each row writes trade in A, measure in B ("k.A." if null), operator in C,
					// and the yearly sums from D rightwards.
					Excel.Range ziel = (Excel.Range)xlws_MiFri.get_Range(firstziel.Zelle);
					ziel.Select();
					ziel.FormulaR1C1 = item.Gewerk;
					firstziel.gehexSpaltenweiter(1);
					xlws_MiFri.get_Range(firstziel.Zelle).FormulaR1C1 = Allgemein.NVL(item.ArtderMaßnahme, "k.A.");
					firstziel.gehexSpaltenweiter(1);
					xlws_MiFri.get_Range(firstziel.Zelle).FormulaR1C1 = item.Betreiber;
					firstziel.gehexSpaltenweiter(1);

					for (int i1 = 0; i1 < gewaehlteJahre.Count(); i1++)
					{
						ziel = (Excel.Range)xlws_MiFri.get_Range(firstziel.Zelle);
						// Removes a trailing comma and its digits: "1234,56" becomes "1234"; a
						// value with no text before the comma is not changed.
						ziel.FormulaR1C1 = Regex.Replace(item.jahressummen[i1], "(.+),(\\d+)$", "$1");
						ziel.NumberFormat = "#,##0 $";

						xlsZellnavi tempzelleohnesopros = new xlsZellnavi(firstziel.Zelle);
						// Dictionary.Add throws for an index already present; the catch then
						// appends the address, so D5 and D6 give "D5;D6".
						if (!item.Sonderprojekt)
						{
							try
							{
								zellenohnesopros.Add(i1, tempzelleohnesopros.Zelle);
							}
							catch (Exception)
							{
								zellenohnesopros[i1] = zellenohnesopros[i1] + ";" + tempzelleohnesopros.Zelle;
							}
						}
						firstziel.gehexSpaltenweiter(1);
					}
					firstziel.geheZuSpaltex("A");
					firstziel.gehexZeilenweiter(1);
					GewerksinfoTemp = item.Gewerk;
					projektanzahl++;
				}
			}
			catch (Exception exc)
			{
				// Any error while writing the summary ends Excel and returns false; the inner try
				// is there because xlws_MiFri may still be null.
				MeldungsFenster.ZeigeFehler("Fehler beim Erstellen des Mittelfristplans!\r\nProgramm wird abgebrochen.\r\n\r\n", exc);

				try
				{
					xlws_MiFri.Application.Quit();
				}
				catch { }

				return false;
			}


			// The loop only closes a block when the trade changes, so the last block is finished
			// here.
			MiFriPlan_FormatiereSpalte1_SchreibeJahreszahlen(xlws_MiFri, projektbereichstart.Zelle, firstziel.Zelle, firstzeile, GewerksinfoTemp, gewaehlteJahre);
			MiFriPlan_SchreibeProjektsummenJahresweise(xlws_MiFri, projektbereichstart.Zelle, projektanzahl, gewaehlteJahre, zellenohnesopros);
			MiFriPlan_Blockrahmen(xlws_MiFri, projektbereichstart.Zelle, projektanzahl, gewaehlteJahre);

			xlws_MiFri.get_Range("A1", "A1").ColumnWidth = 11;
			xlws_MiFri.get_Range("B1", "J1").EntireColumn.AutoFit(); //Spaltenbreiten angleichen
			// Names the sheet after the lowest and highest chosen year, "MFP_<min>_bis_<max>".
			xlws_MiFri.Name = "MFP_" + gewaehlteJahre.Min().ToString() + "_bis_" + gewaehlteJahre.Max().ToString();
			return true;
		}

		/// <summary>
		/// Draws a thin outline from the block start down to the "ohne Sonderprojekte" row and
		/// across columns A to A + years + 2, e.g. A to F for three years. Inner lines start at
		/// column B, so the merged trade label in A has none.
		/// </summary>
		private void MiFriPlan_Blockrahmen(Excel.Worksheet xlws, string projektbereichstart, int anzahl_datensätze, List<int> gewaehlteJahre)
		{
			xlsZellnavi p = new xlsZellnavi(projektbereichstart);
			xlsZellnavi q = findeEndZeile(projektbereichstart, anzahl_datensätze);
			q.gehexSpaltenweiter(gewaehlteJahre.Count + 2);
			Excel.Range mfp1_block = (Excel.Range)xlws.get_Range(projektbereichstart, q.Zelle);
			mfp1_block.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
			p.gehexSpaltenweiter(1);
			Excel.Range mfp1_borders_ent = (Excel.Range)xlws.get_Range(p.Zelle, q.Zelle);
			mfp1_borders_ent.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlContinuous;
			mfp1_borders_ent.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThin;
			mfp1_borders_ent.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlContinuous;
			mfp1_borders_ent.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlThin;
		}
		/// <summary>
		/// Returns the row of the "ohne Sonderprojekte" line: block start plus the number of rows
		/// plus 2, e.g. A4 with 5 rows gives A11.
		/// </summary>
		private xlsZellnavi findeEndZeile(string projektbereichstart, int anzahl_datensätze)
		{
			xlsZellnavi maxspaltey = new xlsZellnavi(projektbereichstart);
			maxspaltey.gehexZeilenweiter(anzahl_datensätze + 2);
			return maxspaltey;
		}
		/// <summary>
		/// Writes "Summe" in column C one row above the end row and "ohne Sonderprojekte" in the
		/// end row, then one formula pair per year from column D. Example: block A4 with 5 rows
		/// gives =SUMME(D5:D9) in D10, and the collected non-special cells summed in D11.
		/// </summary>
		private void MiFriPlan_SchreibeProjektsummenJahresweise(Excel.Worksheet xlws, string projektbereichstart, int anzahl_datensätze, List<int> gewaehlteJahre, Dictionary<int, string> zellenohnesopros)
		{
			Excel.Range ziel;
			xlsZellnavi spaltencounter = new xlsZellnavi(projektbereichstart);
			xlsZellnavi spaltencounterpl1 = findeEndZeile(projektbereichstart, anzahl_datensätze);
			xlsZellnavi spaltencounterohneSOPROS_1 = new xlsZellnavi(spaltencounterpl1.Zelle);
			xlsZellnavi bezeichnung1 = new xlsZellnavi(spaltencounterpl1.Zelle);
			bezeichnung1.gehexZeilenweiter(-1);
			bezeichnung1.geheZuSpaltex("C");
			ziel = (Excel.Range)xlws.get_Range(bezeichnung1.Zelle, Type.Missing);
			ziel.FormulaR1C1 = "Summe";
			ziel.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
			ziel.Font.FontStyle = "Tahoma";
			ziel.Font.Size = 10;
			ziel.Font.Bold = true;
			spaltencounterohneSOPROS_1.geheZuSpaltex("C");
			ziel = (Excel.Range)xlws.get_Range(spaltencounterohneSOPROS_1.Zelle, Type.Missing);
			ziel.FormulaR1C1 = "ohne Sonderprojekte";
			ziel.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
			ziel.Font.FontStyle = "Tahoma";
			ziel.Font.Size = 10;
			ziel.Font.Bold = false;
			bezeichnung1.geheZuSpaltex("D");
			spaltencounterohneSOPROS_1.geheZuSpaltex("D");
			spaltencounter.geheZuSpaltex("D");
			spaltencounter.gehexZeilenweiter(1);
			spaltencounterpl1.Zelle = bezeichnung1.Zelle;
			spaltencounterpl1.Zelle = bezeichnung1.Zelle;
			spaltencounterpl1.gehexZeilenweiter(-1);
			for (int i = 0; i < gewaehlteJahre.Count(); i++)
			{
				ziel = (Excel.Range)xlws.get_Range(bezeichnung1.Zelle, Type.Missing);
				ziel.FormulaR1C1 = "PH_DUMMYTEXT1";
				// The cell first gets placeholder text, which a sheet-wide Replace then turns into
				// the formula; each placeholder is replaced right after writing, so only one cell
				// holds it at a time.
				xlws.Cells.Replace("PH_DUMMYTEXT1", "=SUMME(" + spaltencounter.Zelle + ":" + spaltencounterpl1.Zelle + ")", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				ziel.Select();
				ziel.NumberFormat = "#,##0 $";

				ziel.Font.FontStyle = "Tahoma";
				ziel.Font.Size = 12;
				ziel.Font.Bold = true;

				ziel = (Excel.Range)xlws.get_Range(spaltencounterohneSOPROS_1.Zelle, Type.Missing);
				ziel.FormulaR1C1 = "PH_DUMMYTEXT2";
				try
				{
					// Missing key means the year has no non-special rows in this block; the
					// KeyNotFoundException leads to a plain 0.
					xlws.Cells.Replace("PH_DUMMYTEXT2", "=SUMME(" + zellenohnesopros[i] + ")", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				}
				catch (Exception)
				{
					xlws.Cells.Replace("PH_DUMMYTEXT2", "0", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				}
				ziel.Select();
				ziel.NumberFormat = "#,##0 $";
				ziel.Font.FontStyle = "Tahoma";
				ziel.Font.Size = 10;
				ziel.Font.Bold = false;

				spaltencounter.gehexSpaltenweiter(1);
				spaltencounterpl1.gehexSpaltenweiter(1);
				spaltencounterohneSOPROS_1.gehexSpaltenweiter(1);
				bezeichnung1.gehexSpaltenweiter(1);
			}
		}
		/// <summary>
		/// Merges column A from the block start to one row below blockende, the first row after the
		/// data, so the label spans header, data and both sum rows. It writes the trade name upward
		/// ("Fernwärme" shortened to "FW"), colours the header row from B to B + 1 + years and
		/// writes the years from column D.
		/// </summary>
		private void MiFriPlan_FormatiereSpalte1_SchreibeJahreszahlen(Excel.Worksheet xlws, string blockstart, string blockende, int AnzahlZwischenzeilen, string gewerksinfotempfuerLeerzeilenermittlung, List<int> gewaehlteJahre)
		{
			xlsZellnavi leerspalteende = new xlsZellnavi(blockende);
			xlsZellnavi rechtsvomblockzelle_für_merge = new xlsZellnavi(blockende);
			rechtsvomblockzelle_für_merge.gehexZeilenweiter(1);
			xlsZellnavi tempzelle = new xlsZellnavi("XX1");
			xlsZellnavi spaltenwandert = new xlsZellnavi(blockstart);
			Excel.Range ziel = (Excel.Range)xlws.get_Range(spaltenwandert.Zelle, rechtsvomblockzelle_für_merge.Zelle);
			ziel.Select();
			ziel.Merge();
			Color acolor = Color.FromArgb(255, 255, 230, 153);
			ziel.Font.FontStyle = "Tahoma";
			ziel.Font.Size = 28;
			ziel.Interior.Color = acolor;
			ziel.FormulaR1C1 = Regex.Replace(gewerksinfotempfuerLeerzeilenermittlung, "Fernwärme", "FW");
			ziel.Font.Size = 28;

			ziel.Orientation = Excel.XlOrientation.xlUpward;
			ziel.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
			ziel.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
			ziel.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
			tempzelle.Zelle = spaltenwandert.Zelle;
			tempzelle.gehexSpaltenweiter(30);
			xlws.get_Range(spaltenwandert.Zelle, tempzelle.Zelle).EntireRow.Select();
			spaltenwandert.geheZuSpaltex("B");
			// gehexSpaltenweiter returns the new address used as range end and moves
			// spaltenwandert too, which is why the column is reset to D below.
			ziel = (Excel.Range)xlws.get_Range(spaltenwandert.Zelle, spaltenwandert.gehexSpaltenweiter(1 + gewaehlteJahre.Count()));
			acolor = Color.FromArgb(255, 255, 242, 204);
			ziel.Interior.Color = acolor;
			ziel.Font.Bold = true;
			ziel.Font.FontStyle = "Tahoma";
			ziel.Font.Size = 14;
			ziel.Font.Bold = true;
			ziel.EntireRow.RowHeight = 22.5;
			ziel.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
			spaltenwandert.geheZuSpaltex("D");
			leerspalteende.gehexZeilenweiter(2);
			foreach (int jahr in gewaehlteJahre)
			{
				ziel = (Excel.Range)xlws.get_Range(spaltenwandert.Zelle, Type.Missing);
				ziel.FormulaR1C1 = jahr;
				ziel.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
				spaltenwandert.gehexSpaltenweiter(1);
			}
		}

		/// <summary>
		/// Reads the year's trade data and writes a formatted year sheet named xlsBlatt. Returns
		/// false with cleanup on a failed read, a failed Excel setup, no data, a column mismatch or
		/// a failed write. Blattposition decides whether a new workbook is created and whether
		/// Excel is closed when there is no data.
		/// </summary>
		internal bool Wirtschaftsplan(string Blattposition, string xlsBlatt)
		{
			// Join keeps the order of _spaltenliste and only selected names. Example: keys [A, B,
			// C] with selection [C, A] give [A, C].
			var spaltenorder = (from sortiert in _spaltenliste join ausspalt in _ausgewaehlte_spalten on sortiert.Key equals ausspalt select new { spalte = sortiert.Key });

			List<string> _ausgewaehlte_Spaltenliste = new List<string>();

			foreach (var item in spaltenorder)
			{
				_ausgewaehlte_Spaltenliste.Add(item.spalte);
			}

			List<string> term_betreiber = new List<string>();
			foreach (string item in _ausgewaehlte_betreiber)
			{
				// Each name becomes a quoted literal with apostrophes doubled, e.g. O'Neil becomes
				// 'O''Neil'; null becomes ''.
				term_betreiber.Add("'" + (item ?? "").Replace("'", "''") + "'");
			}

			List<string> term_gewerke = new List<string>();
			foreach (string item in _ausgewaehlte_gewerke)
			{
				term_gewerke.Add("'" + (item ?? "").Replace("'", "''") + "'");
			}

			string betreiberausw = string.Join(",", term_betreiber.ToArray());
			string gewerkeausw = string.Join(",", term_gewerke.ToArray());

			Progressbar_PPhPlan pb = new Progressbar_PPhPlan();
			pb.UseWaitCursor = true;
			object sender = new object();
			EventArgs e = new EventArgs();
			pb.Visible = true;
			pb.fortschritts_info = "Projekte " + gewaehltesJahr.ToString() + " werden eingelesen ...";
			pb.ProgressBar_naechsterSchritt(sender, e, 1, pb.fortschritts_info);
			// Failure here happens before any workbook exists, so only the progress bar is closed.
			if (!_wipladl.dbLeseGewerksdaten(_gewaehltesjahr, gewerkeausw, betreiberausw, Blattposition, _mdb, _orcl, "Koordinierungsmaßnahmen > Export > Wirtschaftsplan"))
			{
				pb.Close();
				return false;
			}

			// Only first and single sheets create the file, deleting an old one; "MittleresBlatt"
			// and "LetztesBlatt" need a previous "ErstesBlatt" call on the same instance.
			if (Blattposition == "ErstesBlatt")
			{
				_exceldateipplan = new ExcelDatei(new FileInfo(Path.GetTempPath() + "Koordinierung_Wirtschaftsplan_" + gewaehltesJahr.ToString() + ".xls"));
				_exceldateipplan.xlsNeueExcelDateiAnlegenAlteLoeschen();
			}
			else if (Blattposition == "Einzelblatt")
			{
				_exceldateipplan = new ExcelDatei(new FileInfo(Path.GetTempPath() + "Koordinierung_Wirtschaftsplan.xls"));
				_exceldateipplan.xlsNeueExcelDateiAnlegenAlteLoeschen();
			}

			if (!((Protokollierung)_exceldateipplan).Status)
			{
				_exceldateipplan.Applikation.Quit();
				pb.Close();
				return false;
			}
			if (Allgemein.SindWirBeiSYVELIO())
			{
				_exceldateipplan.Applikation.Visible = true;
			}
			else
			{
				_exceldateipplan.Applikation.Visible = false;
			}

			// With no data Excel is closed only for a single sheet, so in a multi-year run the
			// shared workbook stays open for the other years.
			if (_wipladl.Gewerksliste.Count() == 0)
			{
				MeldungsFenster.Zeigen("Für das Jahr " + _gewaehltesjahr.ToString() + " wurden keine Datensätze gefunden");
				pb.Close();
				if (Blattposition == "Einzelblatt")
					_exceldateipplan.Applikation.Quit();
				return false;
			}

			AusDatenExcel.ArbeitsblattVorbereiten.ExcelEinrichten ped = new AusDatenExcel.ArbeitsblattVorbereiten.ExcelEinrichten(_wipladl.Plantyp);
			ped.Planzeichenparameter.Infobereichsspalten.Clear();
			foreach (string ausgewähltespalte in _ausgewaehlte_Spaltenliste)
			{
				// Info columns follow the selected order; First throws if a selected name has no
				// parametrization entry.
				ped.Planzeichenparameter.Infobereichsspalten.Add(_infospaltenparameter.Where(x => x.SpaltennameFürAuswahlformular == ausgewähltespalte).First());
			}

			//Für alle Projekte Abfrage: Anzahl übergebene Spalten = Anzahl geladener Infospalten
			_wipladl.FiltereSpalten_Datensätze(_ausgewaehlte_Spaltenliste, _infospaltenparameter);
			// Compares the field count of the first record with the info column count, and also
			// fails if the earlier parametrization read failed.
			if ((_wipladl.Gewerksliste.First().Felder.Count() != ped.Planzeichenparameter.Infobereichsspalten.Count()) || !_status)
			{
				MeldungsFenster.Zeigen("Fehler! Die Parametrierung der Spalten für den Wirtschaftsplan ist nicht korrekt!\r\nAnzahl Spalten Gewerksdaten: " + _wipladl.Gewerksliste.First().Felder.Count().ToString() + "\r\nAnzahl Spalten Parametrierung: " + _infospaltenparameter.Count().ToString());
				pb.Close();
				_exceldateipplan.Applikation.Quit();
				return false;
			}

			if (!ped.Richte_ExcelSheetProjektphasenplanEin(gewaehltesJahr, xlsBlatt, _wipladl.Gewerksliste, _exceldateipplan, true))
			{
				_exceldateipplan.Applikation.Quit();
				pb.Close();
				return false;
			}

			pb.fortschritts_info = "Wirtschaftsplan " + _gewaehltesjahr.ToString() + " wird geschrieben ...";
			pb.ProgressBar_naechsterSchritt(sender, e, 1, pb.fortschritts_info);
			AusDatenExcel.InfoBereichSchreiben ae = new AusDatenExcel.InfoBereichSchreiben();
			if (!ae.Schreibe_ExcelSheetInfobereich(xlsBlatt, _wipladl, ped.Planzeichenparameter, _exceldateipplan))
			{
				pb.Close();
				_exceldateipplan.Applikation.Quit();
				return false;
			}

			try
			{
				// Removes the default sheets if present; errors are ignored, as in later
				// multi-year calls they are already gone.
				Excel.Worksheet XLtest = (Excel.Worksheet)_exceldateipplan.Applikation.Worksheets["Tabelle2"];
				XLtest.Delete();
				XLtest = (Excel.Worksheet)_exceldateipplan.Applikation.Worksheets["Tabelle3"];
				XLtest.Delete();
			}
			catch { }
			Excel.Worksheet xlws;
			try
			{
				// Looks for a sheet named after the year and falls back to "Tabelle1".
				xlws = (Excel.Worksheet)_exceldateipplan.Applikation.Worksheets[gewaehltesJahr.ToString()];
			}
			catch
			{
				xlws = (Excel.Worksheet)_exceldateipplan.Applikation.Worksheets["Tabelle1"];
			}
			xlws.Select(true);


			xlsZellnavi ziel = new xlsZellnavi();

			// Rows 3 and 2 are cleared before the title "Wirtschaftsplan <year>" goes into A2,
			// merged across A2:D2.
			ziel.Zelle = "A3";
			Excel.Range plprguebersch = (Excel.Range)xlws.get_Range(ziel.Zelle, Type.Missing);
			plprguebersch.EntireRow.Select();
			plprguebersch.EntireRow.FormulaR1C1Local = ""; //Überschriftszeile löschen
			ziel.gehexZeilenweiter(-1);
			Excel.Range plproguebersch = (Excel.Range)xlws.get_Range(ziel.Zelle, Type.Missing);
			plproguebersch.EntireRow.Select();
			plproguebersch.EntireRow.FormulaR1C1Local = ""; //Letzte erste Zeile löschen

			ziel.Zelle = "A2";
			Excel.Range plproguebersch2 = (Excel.Range)xlws.get_Range(ziel.Zelle, Type.Missing);
			plproguebersch2.FormulaR1C1Local = "Wirtschaftsplan " + _gewaehltesjahr.ToString();
			plproguebersch2.EntireRow.RowHeight = 17;
			plproguebersch2.Font.Bold = true;
			plproguebersch2.Font.Size = 14;

			xlsZellnavi ziel2 = new xlsZellnavi();
			ziel2.Zelle = "D2";
			xlws.get_Range(ziel.Zelle, ziel2.Zelle).Merge();

			ziel.Zelle = "A1";
			// Deletes the column just after the info columns: with four columns, A1 moves to E1
			// and column E is removed.
			ziel.gehexSpaltenweiter(ped.Planzeichenparameter.Infobereichsspalten.Count());
			((Excel.Range)xlws.get_Range(ziel.Zelle, Type.Missing)).EntireColumn.Delete(Type.Missing);

			pb.Close();
			// Excel is made visible at the end whatever the earlier visibility choice was.
			_exceldateipplan.Applikation.Visible = true;
			Application.UseWaitCursor = false;

			return true;
		}
	}
}
