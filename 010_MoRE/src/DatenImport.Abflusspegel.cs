/*
 * Imports gauge master data from a CSV file or an Excel worksheet into
 * immissionsmodul.t_abflusspegel_stammdaten, passing it through the staging table
 * t_temp_datenimport_abflusspegel. The cells are first read into one text list per translated
 * column heading. Each row is then converted to typed values and written with the prepared command
 * m_CmdTempAbflusspegel. Set-based SQL, in a PostgreSQL or a SQLite form, then may overwrite
 * existing gauges, inserts new ids and, for the KKM import, links nodes to their gauges. A cancel,
 * an exception, or a failed UPDATE, INSERT or node step rolls back through
 * EinDB.TransaktionAbbrechen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Npgsql;
using SYVELIO;

namespace MoRE
{
	/// <summary>
	/// Importiert Daten aus einer Excel- oder CSV-Datei.
	/// </summary>
	public partial class DatenImport : IDisposable
	{

		/// <summary>
		/// Importiert Abflusspegel aus Excel oder CSV.
		/// </summary>
		/// <returns>True, wenn erfolgreich.</returns>
		private bool ImportAbflusspegel()
		{
			// m_nAbflusspegel is read as the expected number of gauge rows. Zero means there is
			// nothing to import and counts as success; any other value sizes the column lists
			// below. At the end of a run it is overwritten with the number of rows actually
			// inserted.
			if(m_nAbflusspegel == 0) return true;

			// Tabelle leeren
			bool ok;
			// Only PostgreSQL gets the staging table emptied here; for any other DBMS the DELETE
			// is skipped and the staging table is used as it stands. A failed DELETE copies the
			// database status to AusStatus and returns before anything is read.
			if(m_DBMS == DBMS.PostgreSQL)
			{
				ok = EinDB.SQLAktion(@"DELETE FROM t_temp_datenimport_abflusspegel ", FehlerArten.Laufzeit);
				if(!ok)
				{
					AusStatus = EinDB.AusStatus;
					return false;
				}
			}
			// Spalten definieren
			var Spaltenspeicher = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
			// Each key is a translated column heading and maps to a list that will hold that
			// column's cell texts in row order. Key lookups ignore case, and if two headings
			// translated to the same text, Dictionary.Add would throw here. The row loop looks
			// every value up again through the same EinDol.Ueb call, so a heading renamed here
			// must be renamed there as well.
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "ID Abflusspegel"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Kalibrierpegel Wasserbilanz"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Validierpegel Wasserbilanz"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Pegelname"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Gewässer"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Stromgebiet"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "ID Analysegebiet"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Rechtswert"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Hochwert"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Koordinatensystem"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Staat"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Bundesland"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Kreis"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Gemeinde"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Pegelnullpunkt"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Fläche Einzugsgebiet (km²)"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Flusskilometrierung"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Lage Querschnitt"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Gewässerbreite"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Pegelbetreiber"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Datenlieferant"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Messnetz-Kategorie"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Messstellen-Nummer"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Pegelnummer"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Gewässer-Kennnummer"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Inbetriebnahme"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Außerbetriebnahme"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Bemerkungen"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Verwendung"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Güte-Bezugspegel"), new List<string>(m_nAbflusspegel));
			Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "Datenbezugsvereinbarung"), new List<string>(m_nAbflusspegel));
			// ID Knoten is only requested from the file for the KKM import.
			if(_istImportFuerKKM)
				Spaltenspeicher.Add(EinDol.Ueb(EinKontext, "ID Knoten"), new List<string>(m_nAbflusspegel));
			// Daten lesen
			string Sql = string.Empty;
			// The CSV reader gets the file path and the dictionary, and the Excel branch builds
			// its query from the same keys, so both paths fill the identical set of column lists.
			if(_istCsvImport) ok = LiesCsvDatei(_importDatei, Spaltenspeicher);
			else
			{
				// The query selects every key as a backtick-quoted column from the worksheet named
				// by the translated "Abflusspegel", written in the `Name$` form. It skips rows
				// whose ID cell is empty. With only the untranslated keys "ID Abflusspegel" and
				// "Pegelname", it reads SELECT `ID Abflusspegel`, `Pegelname` FROM `Abflusspegel$`
				// WHERE `ID Abflusspegel` IS NOT NULL.
				Sql = string.Format(@"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL "
				, EinDol.Ueb(EinKontext, "Abflusspegel")
				, EinDol.Ueb(EinKontext, "ID Abflusspegel")
				, string.Join(",\n  ", from k in Spaltenspeicher.Keys select "`" + k + "`"));
				ok = LiesExcelTabellenblatt(Sql, Spaltenspeicher);
			}
			// A failed read ends the import here, and this method sets no AusStatus of its own for
			// that case.
			if(!ok) return false;

			// Daten in die Datenbank schreiben
			int Zeile = 1;
			try
			{
				// The row count comes from the first list in Values. Every other column list is
				// indexed with the same i, so each must hold at least that many entries.
				for(int i = 0; i < Spaltenspeicher.Values.First().Count; i++)
				{
					// Zeile starts at 1 and is raised before each row, so it always equals i + 2.
					// The first data row (i = 0) is reported as row 2 in the catch block's
					// message.
					Zeile++;
					// Abbruch durch Anwender?
					if(AusAbbruch)
					{
						// A cancel request seen between rows rolls back through
						// EinDB.TransaktionAbbrechen and returns false, and no further rows are
						// written.
						AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
						EinDB.TransaktionAbbrechen();
						return false;
					}
					// Fortschrittsbalken weiterdrehen (in 2er-Schritten zur besseren Performance!)
					if(EinProgressBar != null && Zeile % 2 == 0)
					{
						EinProgressBar.Increment(1);
						Application.DoEvents();
					}

					// Datenreihe holen
					string SP_ID = Spaltenspeicher[EinDol.Ueb(EinKontext, "ID Abflusspegel")][i];
					string SP_Kalib = Spaltenspeicher[EinDol.Ueb(EinKontext, "Kalibrierpegel Wasserbilanz")][i];
					string SP_Valid = Spaltenspeicher[EinDol.Ueb(EinKontext, "Validierpegel Wasserbilanz")][i];
					string SP_Name = Spaltenspeicher[EinDol.Ueb(EinKontext, "Pegelname")][i];
					string SP_Gewaesser = Spaltenspeicher[EinDol.Ueb(EinKontext, "Gewässer")][i];
					string SP_Stromgebiet = Spaltenspeicher[EinDol.Ueb(EinKontext, "Stromgebiet")][i];
					string SP_AnalyseID = Spaltenspeicher[EinDol.Ueb(EinKontext, "ID Analysegebiet")][i];
					string SP_Rechtswert = Spaltenspeicher[EinDol.Ueb(EinKontext, "Rechtswert")][i];
					string SP_Hochwert = Spaltenspeicher[EinDol.Ueb(EinKontext, "Hochwert")][i];
					string SP_KoordSys = Spaltenspeicher[EinDol.Ueb(EinKontext, "Koordinatensystem")][i];
					string SP_Land = Spaltenspeicher[EinDol.Ueb(EinKontext, "Staat")][i];
					string SP_Bundesland = Spaltenspeicher[EinDol.Ueb(EinKontext, "Bundesland")][i];
					string SP_Kreis = Spaltenspeicher[EinDol.Ueb(EinKontext, "Kreis")][i];
					string SP_Gemeinde = Spaltenspeicher[EinDol.Ueb(EinKontext, "Gemeinde")][i];
					string SP_Nullpunkt = Spaltenspeicher[EinDol.Ueb(EinKontext, "Pegelnullpunkt")][i];
					string SP_Flaeche = Spaltenspeicher[EinDol.Ueb(EinKontext, "Fläche Einzugsgebiet (km²)")][i];
					string SP_Flusskm = Spaltenspeicher[EinDol.Ueb(EinKontext, "Flusskilometrierung")][i];
					string SP_LageQS = Spaltenspeicher[EinDol.Ueb(EinKontext, "Lage Querschnitt")][i];
					string SP_Gewaesserbreite = Spaltenspeicher[EinDol.Ueb(EinKontext, "Gewässerbreite")][i];
					string SP_Betreiber = Spaltenspeicher[EinDol.Ueb(EinKontext, "Pegelbetreiber")][i];
					string SP_Lieferant = Spaltenspeicher[EinDol.Ueb(EinKontext, "Datenlieferant")][i];
					string SP_Netz = Spaltenspeicher[EinDol.Ueb(EinKontext, "Messnetz-Kategorie")][i];
					string SP_Messstell = Spaltenspeicher[EinDol.Ueb(EinKontext, "Messstellen-Nummer")][i];
					string SP_Nr = Spaltenspeicher[EinDol.Ueb(EinKontext, "Pegelnummer")][i];
					string SP_Kennnr = Spaltenspeicher[EinDol.Ueb(EinKontext, "Gewässer-Kennnummer")][i];
					string SP_Inbetrieb = Spaltenspeicher[EinDol.Ueb(EinKontext, "Inbetriebnahme")][i];
					string SP_Ausserbetrieb = Spaltenspeicher[EinDol.Ueb(EinKontext, "Außerbetriebnahme")][i];
					string SP_Bemerkungen = Spaltenspeicher[EinDol.Ueb(EinKontext, "Bemerkungen")][i];
					string SP_Verwendung = Spaltenspeicher[EinDol.Ueb(EinKontext, "Verwendung")][i];
					string SP_Guete = Spaltenspeicher[EinDol.Ueb(EinKontext, "Güte-Bezugspegel")][i];
					string SP_Vereinb = Spaltenspeicher[EinDol.Ueb(EinKontext, "Datenbezugsvereinbarung")][i];
					// Without the KKM import there is no ID Knoten column, so SP_Knoten stays
					// empty. int.TryParse then fails on it and id_knoten is always sent as NULL.
					string SP_Knoten = string.Empty;
					if(_istImportFuerKKM)
					{
						SP_Knoten = Spaltenspeicher[EinDol.Ueb(EinKontext, "ID Knoten")][i];
					}


					// Werte von Text zu Objekten konvertieren
					m_CmdTempAbflusspegel.Parameters["id"].Value = SP_ID;
					// The ID is passed on as text without a check. BereinigeBooleanText rewrites
					// the cell text in place before parsing. bool.TryParse accepts only "true" or
					// "false" in any case, with surrounding blanks allowed, so any other remaining
					// text is stored as NULL and does not fail the row.
					BereinigeBooleanText(ref SP_Kalib);
					bool kalib;
					if(bool.TryParse(SP_Kalib, out kalib)) m_CmdTempAbflusspegel.Parameters["kalibrierpegel_wasserbilanz"].Value = kalib;
					else m_CmdTempAbflusspegel.Parameters["kalibrierpegel_wasserbilanz"].Value = DBNull.Value;
					BereinigeBooleanText(ref SP_Valid);
					bool valid;
					if(bool.TryParse(SP_Valid, out valid)) m_CmdTempAbflusspegel.Parameters["validierpegel_wasserbilanz"].Value = valid;
					else m_CmdTempAbflusspegel.Parameters["validierpegel_wasserbilanz"].Value = DBNull.Value;
					// Text columns all follow one rule: null or empty text becomes DBNull, and
					// anything else is stored unchanged, including text made only of blanks.
					if(!string.IsNullOrEmpty(SP_Name)) m_CmdTempAbflusspegel.Parameters["pegelname"].Value = SP_Name;
					else m_CmdTempAbflusspegel.Parameters["pegelname"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Gewaesser)) m_CmdTempAbflusspegel.Parameters["gewaesser"].Value = SP_Gewaesser;
					else m_CmdTempAbflusspegel.Parameters["gewaesser"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Stromgebiet)) m_CmdTempAbflusspegel.Parameters["stromgebiet"].Value = SP_Stromgebiet;
					else m_CmdTempAbflusspegel.Parameters["stromgebiet"].Value = DBNull.Value;
					int analyseid;
					// Number cells are parsed with the current culture. Text that does not parse
					// becomes NULL rather than raising an error.
					if(int.TryParse(SP_AnalyseID, out analyseid)) m_CmdTempAbflusspegel.Parameters["id_analysegebiet"].Value = analyseid;
					else m_CmdTempAbflusspegel.Parameters["id_analysegebiet"].Value = DBNull.Value;
					double rechtswert;
					// double.TryParse uses the current culture and allows thousands separators.
					// Under a German culture "1.234,5" gives 1234.5, while under an English
					// culture "12,5" gives 125 because the comma is read as a thousands separator.
					if(double.TryParse(SP_Rechtswert, out rechtswert)) m_CmdTempAbflusspegel.Parameters["rechtswert"].Value = rechtswert;
					else m_CmdTempAbflusspegel.Parameters["rechtswert"].Value = DBNull.Value;
					double hochwert;
					if(double.TryParse(SP_Hochwert, out hochwert)) m_CmdTempAbflusspegel.Parameters["hochwert"].Value = hochwert;
					else m_CmdTempAbflusspegel.Parameters["hochwert"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_KoordSys)) m_CmdTempAbflusspegel.Parameters["koordinatensystem"].Value = SP_KoordSys;
					else m_CmdTempAbflusspegel.Parameters["koordinatensystem"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Land)) m_CmdTempAbflusspegel.Parameters["land"].Value = SP_Land;
					else m_CmdTempAbflusspegel.Parameters["land"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Bundesland)) m_CmdTempAbflusspegel.Parameters["bundesland"].Value = SP_Bundesland;
					else m_CmdTempAbflusspegel.Parameters["bundesland"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Kreis)) m_CmdTempAbflusspegel.Parameters["kreis"].Value = SP_Kreis;
					else m_CmdTempAbflusspegel.Parameters["kreis"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Gemeinde)) m_CmdTempAbflusspegel.Parameters["gemeinde"].Value = SP_Gemeinde;
					else m_CmdTempAbflusspegel.Parameters["gemeinde"].Value = DBNull.Value;
					double nullpunkt;
					if(double.TryParse(SP_Nullpunkt, out nullpunkt)) m_CmdTempAbflusspegel.Parameters["pegelnullpunkt"].Value = nullpunkt;
					else m_CmdTempAbflusspegel.Parameters["pegelnullpunkt"].Value = DBNull.Value;
					double flaeche;
					if(double.TryParse(SP_Flaeche, out flaeche)) m_CmdTempAbflusspegel.Parameters["flaeche_einzugsgebiet"].Value = flaeche;
					else m_CmdTempAbflusspegel.Parameters["flaeche_einzugsgebiet"].Value = DBNull.Value;
					double flusskm;
					if(double.TryParse(SP_Flusskm, out flusskm)) m_CmdTempAbflusspegel.Parameters["flusskilometrierung"].Value = flusskm;
					else m_CmdTempAbflusspegel.Parameters["flusskilometrierung"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_LageQS)) m_CmdTempAbflusspegel.Parameters["lage_im_querschnitt"].Value = SP_LageQS;
					else m_CmdTempAbflusspegel.Parameters["lage_im_querschnitt"].Value = DBNull.Value;
					double gewaesserbreite;
					if(double.TryParse(SP_Gewaesserbreite, out gewaesserbreite)) m_CmdTempAbflusspegel.Parameters["gewaesserbreite"].Value = gewaesserbreite;
					else m_CmdTempAbflusspegel.Parameters["gewaesserbreite"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Betreiber)) m_CmdTempAbflusspegel.Parameters["pegelbetreiber"].Value = SP_Betreiber;
					else m_CmdTempAbflusspegel.Parameters["pegelbetreiber"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Lieferant)) m_CmdTempAbflusspegel.Parameters["datenlieferant"].Value = SP_Lieferant;
					else m_CmdTempAbflusspegel.Parameters["datenlieferant"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Netz)) m_CmdTempAbflusspegel.Parameters["messnetz_kategorie"].Value = SP_Netz;
					else m_CmdTempAbflusspegel.Parameters["messnetz_kategorie"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Messstell)) m_CmdTempAbflusspegel.Parameters["messstellen_nummer"].Value = SP_Messstell;
					else m_CmdTempAbflusspegel.Parameters["messstellen_nummer"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Nr)) m_CmdTempAbflusspegel.Parameters["pegel_nummer"].Value = SP_Nr;
					else m_CmdTempAbflusspegel.Parameters["pegel_nummer"].Value = DBNull.Value;
					int kennnr;
					// The Gewässer-Kennnummer is stored as int, so leading zeros are dropped
					// ("0042" becomes 42). A number beyond the Int32 range fails to parse and is
					// stored as NULL.
					if(int.TryParse(SP_Kennnr, out kennnr)) m_CmdTempAbflusspegel.Parameters["gewaesser_kennnummer"].Value = kennnr;
					else m_CmdTempAbflusspegel.Parameters["gewaesser_kennnummer"].Value = DBNull.Value;
					DateTime inbetrieb;
					// Dates are parsed with DateTime.TryParse in the current culture, and an
					// unreadable date becomes NULL.
					if(DateTime.TryParse(SP_Inbetrieb, out inbetrieb)) m_CmdTempAbflusspegel.Parameters["inbetriebnahme"].Value = inbetrieb;
					else m_CmdTempAbflusspegel.Parameters["inbetriebnahme"].Value = DBNull.Value;
					DateTime ausserbetrieb;
					if(DateTime.TryParse(SP_Ausserbetrieb, out ausserbetrieb)) m_CmdTempAbflusspegel.Parameters["ausserbetriebnahme"].Value = ausserbetrieb;
					else m_CmdTempAbflusspegel.Parameters["ausserbetriebnahme"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Bemerkungen)) m_CmdTempAbflusspegel.Parameters["bemerkungen"].Value = SP_Bemerkungen;
					else m_CmdTempAbflusspegel.Parameters["bemerkungen"].Value = DBNull.Value;
					// Verwendung and Güte-Bezugspegel go through the same cleanup and boolean
					// parse as the two water-balance flags.
					BereinigeBooleanText(ref SP_Verwendung);
					bool verwendung;
					if(bool.TryParse(SP_Verwendung, out verwendung)) m_CmdTempAbflusspegel.Parameters["verwendung"].Value = verwendung;
					else m_CmdTempAbflusspegel.Parameters["verwendung"].Value = DBNull.Value;
					BereinigeBooleanText(ref SP_Guete);
					bool guete;
					if(bool.TryParse(SP_Guete, out guete)) m_CmdTempAbflusspegel.Parameters["guete_bezugspegel"].Value = guete;
					else m_CmdTempAbflusspegel.Parameters["guete_bezugspegel"].Value = DBNull.Value;
					if(!string.IsNullOrEmpty(SP_Vereinb)) m_CmdTempAbflusspegel.Parameters["datenbezugsvereinbarung"].Value = SP_Vereinb;
					else m_CmdTempAbflusspegel.Parameters["datenbezugsvereinbarung"].Value = DBNull.Value;
					int idknoten;
					if(int.TryParse(SP_Knoten, out idknoten)) m_CmdTempAbflusspegel.Parameters["id_knoten"].Value = idknoten;
					else m_CmdTempAbflusspegel.Parameters["id_knoten"].Value = DBNull.Value;

					// Datenreihe schreiben
					m_CmdTempAbflusspegel.ExecuteNonQuery();
				}

				// RDBMS zum Aufräumen und neu optimieren anstoßen
				ok = EinDB.SQLAktion(@"ANALYZE t_temp_datenimport_abflusspegel ");
				// ANALYZE refreshes the planner statistics of the staging table before the UPDATE
				// and INSERT statements below join it with the master table. The statement exists
				// in both PostgreSQL and SQLite.
				if(!ok)
				{
					AusStatus = EinDB.AusStatus;
					return false;
				}
			}
			catch(Exception ex)
			{
				// The translated message text carries a {2} placeholder for the translated word
				// "Abflusspegel", and the row number and exception message are appended as {0} and
				// {1}. Zeile holds the row being processed when the exception was thrown, for
				// example row 5 for i = 3.
				AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", Zeile, ex.Message, EinDol.Ueb(EinKontext, "Abflusspegel"));
				// Any exception while filling the staging table rolls back through
				// TransaktionAbbrechen before the failure is reported.
				EinDB.TransaktionAbbrechen();
				return false;
			}

			// Falls überschreiben, UPDATE ausführen
			if(EinUeberschreiben)
			{
				// The PostgreSQL form uses UPDATE ... FROM to overwrite each master row whose id
				// appears in the staging table with the staging columns, id_knoten excluded. Each
				// updated row is stamped with the user, the institute and the current UTC time. An
				// empty EinAnwender or EinBereich becomes SQL NULL, and other values are quoted
				// through AlsTextFuerSql. The "u" format writes the time as yyyy-MM-dd HH:mm:ssZ.
				Sql = string.Format(@"
UPDATE 
  immissionsmodul.t_abflusspegel_stammdaten 
SET 
  kalibrierpegel_wasserbilanz = t.kalibrierpegel_wasserbilanz, 
  validierpegel_wasserbilanz = t.validierpegel_wasserbilanz, 
  pegelname = t.pegelname, 
  gewaesser = t.gewaesser, 
  stromgebiet = t.stromgebiet, 
  id_analysegebiet = t.id_analysegebiet, 
  rechtswert = t.rechtswert, 
  hochwert = t.hochwert, 
  koordinatensystem = t.koordinatensystem, 
  land = t.land, 
  bundesland = t.bundesland, 
  kreis = t.kreis, 
  gemeinde = t.gemeinde, 
  pegelnullpunkt = t.pegelnullpunkt, 
  flaeche_einzugsgebiet = t.flaeche_einzugsgebiet, 
  flusskilometrierung = t.flusskilometrierung, 
  lage_im_querschnitt = t.lage_im_querschnitt, 
  gewaesserbreite = t.gewaesserbreite, 
  pegelbetreiber = t.pegelbetreiber, 
  datenlieferant = t.datenlieferant, 
  messnetz_kategorie = t.messnetz_kategorie, 
  messstellen_nummer = t.messstellen_nummer, 
  pegel_nummer = t.pegel_nummer, 
  gewaesser_kennnummer = t.gewaesser_kennnummer, 
  inbetriebnahme = t.inbetriebnahme, 
  ausserbetriebnahme = t.ausserbetriebnahme, 
  bemerkungen = t.bemerkungen, 
  verwendung = t.verwendung, 
  guete_bezugspegel = t.guete_bezugspegel, 
  datenbezugsvereinbarung = t.datenbezugsvereinbarung, 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
FROM 
  t_temp_datenimport_abflusspegel t 
WHERE 
  immissionsmodul.t_abflusspegel_stammdaten.id = t.id "
				, string.IsNullOrEmpty(EinAnwender) ? @"NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql())
				, string.IsNullOrEmpty(EinBereich) ? @"NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql())
				, string.Format("'{0:u}'", DateTime.UtcNow)
				);
				// SQLite gets its own statement, which replaces the one built above. The dotted
				// table name is bracketed so it is read as one table name, each column is set from
				// a correlated subquery on the matching id, and the outer EXISTS limits the update
				// to master rows that have a staging row. Without that EXISTS, master rows with no
				// staging partner would get NULL in every column from the empty subqueries.
				if(m_DBMS == DBMS.SQLite)
				{
					Sql = string.Format(@"
UPDATE 
  [immissionsmodul.t_abflusspegel_stammdaten] 
SET 
  kalibrierpegel_wasserbilanz = (
      SELECT 
        kalibrierpegel_wasserbilanz 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  validierpegel_wasserbilanz = (
      SELECT 
        validierpegel_wasserbilanz 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  pegelname = (
      SELECT 
        pegelname 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  gewaesser = (
      SELECT 
        gewaesser 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  stromgebiet = (
      SELECT 
        stromgebiet 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  id_analysegebiet = (
      SELECT 
        id_analysegebiet 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  rechtswert = (
      SELECT 
        rechtswert 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  hochwert = (
      SELECT 
        hochwert 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  koordinatensystem = (
    SELECT 
        t.koordinatensystem 
    FROM 
        t_temp_datenimport_abflusspegel t 
    WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  land = (
      SELECT 
        land 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  bundesland = (
      SELECT 
        bundesland 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  kreis = (
      SELECT 
        kreis 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  gemeinde = (
      SELECT 
        gemeinde 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  pegelnullpunkt = (
      SELECT 
        pegelnullpunkt 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  flaeche_einzugsgebiet = (
      SELECT 
        flaeche_einzugsgebiet 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  flusskilometrierung = (
      SELECT 
        flusskilometrierung 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  lage_im_querschnitt = (
      SELECT 
        lage_im_querschnitt 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  gewaesserbreite = (
      SELECT 
        gewaesserbreite 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  pegelbetreiber = (
      SELECT 
        pegelbetreiber 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  datenlieferant = (
      SELECT 
        datenlieferant 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  messnetz_kategorie = (
      SELECT 
        messnetz_kategorie 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  messstellen_nummer = (
      SELECT 
        messstellen_nummer 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  pegel_nummer = (
      SELECT 
        pegel_nummer 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  gewaesser_kennnummer = (
      SELECT 
        gewaesser_kennnummer 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  inbetriebnahme = (
      SELECT 
        inbetriebnahme 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  ausserbetriebnahme = (
      SELECT 
        ausserbetriebnahme 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  bemerkungen = (
      SELECT 
        bemerkungen 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  verwendung = (
      SELECT 
        verwendung 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  guete_bezugspegel = (
      SELECT 
        guete_bezugspegel 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  datenbezugsvereinbarung = (
      SELECT 
        datenbezugsvereinbarung 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
    ), 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_abflusspegel t 
          WHERE 
            [immissionsmodul.t_abflusspegel_stammdaten].id = t.id 
         ) "
					, string.IsNullOrEmpty(EinAnwender) ? @"NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql())
					, string.IsNullOrEmpty(EinBereich) ? @"NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql())
					, string.Format("'{0:u}'", DateTime.UtcNow)
					);
				}
				// The chosen UPDATE runs here, and a failure copies the status and rolls back. On
				// success the affected-row count is read at once, before a later statement
				// replaces it, and kept as the number of updated gauges.
				ok = EinDB.SQLAktion(Sql);
				if(!ok)
				{
					AusStatus = EinDB.AusStatus;
					EinDB.TransaktionAbbrechen();
					return false;
				}

				// Anzahl aktualisierte Abflusspegel merken
				m_nAbflusspegelAktualisiert = EinDB.DatensaetzeBetroffen;
			}

			// Daten in Zieltabelle importieren
			Sql = string.Format(@"
INSERT INTO {0}immissionsmodul.t_abflusspegel_stammdaten{0} 
  ( id, kalibrierpegel_wasserbilanz, validierpegel_wasserbilanz, pegelname, gewaesser, 
    stromgebiet, id_analysegebiet, rechtswert, hochwert, koordinatensystem, land, 
    bundesland, kreis, gemeinde, pegelnullpunkt, flaeche_einzugsgebiet, flusskilometrierung, 
    lage_im_querschnitt, gewaesserbreite, pegelbetreiber, datenlieferant, messnetz_kategorie, 
    messstellen_nummer, pegel_nummer, gewaesser_kennnummer, inbetriebnahme, ausserbetriebnahme, 
    bemerkungen, verwendung, guete_bezugspegel, datenbezugsvereinbarung, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.kalibrierpegel_wasserbilanz, 
  t.validierpegel_wasserbilanz, 
  t.pegelname, 
  t.gewaesser, 
  t.stromgebiet, 
  t.id_analysegebiet, 
  t.rechtswert, 
  t.hochwert, 
  t.koordinatensystem, 
  t.land, 
  t.bundesland, 
  t.kreis, 
  t.gemeinde, 
  t.pegelnullpunkt, 
  t.flaeche_einzugsgebiet, 
  t.flusskilometrierung, 
  t.lage_im_querschnitt, 
  t.gewaesserbreite, 
  t.pegelbetreiber, 
  t.datenlieferant, 
  t.messnetz_kategorie, 
  t.messstellen_nummer, 
  t.pegel_nummer, 
  t.gewaesser_kennnummer, 
  t.inbetriebnahme, 
  t.ausserbetriebnahme, 
  t.bemerkungen, 
  t.verwendung, 
  t.guete_bezugspegel, 
  t.datenbezugsvereinbarung, 
  {1}, 
  {2}, 
  {3} 
FROM 
  t_temp_datenimport_abflusspegel t 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}immissionsmodul.t_abflusspegel_stammdaten{0} z 
              WHERE 
                t.id = z.id 
             ) "
			, m_DBMS == DBMS.SQLite ? @""""
			: @""
			, string.IsNullOrEmpty(EinAnwender) ? @"NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql())
			, string.IsNullOrEmpty(EinBereich) ? @"NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql())
			, string.Format("'{0:u}'", DateTime.UtcNow)
			);

			// The INSERT copies only staging rows whose id is not yet in the master table, stamped
			// like the UPDATE. Its {0} is a double quote for SQLite and empty otherwise. SQLite
			// therefore sees the single identifier "immissionsmodul.t_abflusspegel_stammdaten",
			// while PostgreSQL sees schema immissionsmodul and table t_abflusspegel_stammdaten.
			// With overwriting on, ids updated above already exist and are skipped; with it off,
			// existing master rows stay unchanged.
			ok = EinDB.SQLAktion(Sql);
			if(!ok)
			{
				AusStatus = EinDB.AusStatus;
				EinDB.TransaktionAbbrechen();
				return false;
			}
			// From here on, m_nAbflusspegel holds the number of newly inserted gauges and no
			// longer the number read. With overwriting on, m_nAbflusspegelAktualisiert holds the
			// updated ones. For example, 10 unique ids read, 4 of them already present and
			// overwriting on give 4 updated and 6 inserted.
			m_nAbflusspegel = EinDB.DatensaetzeBetroffen;

			// Only the KKM import goes on to link nodes, and every other import is finished at
			// this point.
			if(!_istImportFuerKKM) return true;

			// Abflusspegel in Knoten eintragen
			Sql = string.Format(@"
UPDATE 
  kkm_eingangsdaten.t_knoten
SET 
  id_pegel = t.id, 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
FROM 
  t_temp_datenimport_abflusspegel t 
WHERE 
  kkm_eingangsdaten.t_knoten.id = t.id_knoten "
			, string.IsNullOrEmpty(EinAnwender) ? @"NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql())
			, string.IsNullOrEmpty(EinBereich) ? @"NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql())
			, string.Format("'{0:u}'", DateTime.UtcNow)
			);
			// The PostgreSQL form sets id_pegel on each node in kkm_eingangsdaten.t_knoten whose
			// id equals a staging row's id_knoten, and rows with a NULL id_knoten match no node.
			// For SQLite it is replaced by a correlated subquery guarded by EXISTS, for the same
			// reason as in the master-table UPDATE.
			if(m_DBMS == DBMS.SQLite)
			{
				Sql = string.Format(@"
UPDATE 
  [kkm_eingangsdaten.t_knoten] 
SET 
  id_pegel = ( 
      SELECT 
        id 
      FROM 
        t_temp_datenimport_abflusspegel t 
      WHERE 
        [kkm_eingangsdaten.t_knoten].id = t.id_knoten 
    ), 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_abflusspegel t 
          WHERE 
            [kkm_eingangsdaten.t_knoten].id = t.id_knoten 
         ) "
				, string.IsNullOrEmpty(EinAnwender) ? @"NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql())
				, string.IsNullOrEmpty(EinBereich) ? @"NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql())
				, string.Format("'{0:u}'", DateTime.UtcNow)
				);
			}
			// Without overwriting, nodes whose id is listed in t_temp_knoten_mit_abflusspegel are
			// left unchanged. The clause begins with AND, so it attaches to the last WHERE of
			// whichever statement was chosen, which is why it is appended only after the SQLite
			// replacement. The double quote in {0} again makes the dotted table name one
			// identifier for SQLite.
			if(!EinUeberschreiben)
			{
				Sql += string.Format(@"
  AND NOT EXISTS ( 
                  SELECT 
                    1 
                  FROM 
                    t_temp_knoten_mit_abflusspegel alt 
                  WHERE 
                    {0}kkm_eingangsdaten.t_knoten{0}.id = alt.id 
                 ) "
				, m_DBMS == DBMS.SQLite ? @""""
				: @""
				);
			}
			// A failure copies the status and rolls back. On success the node links are written
			// and the method returns true.
			ok = EinDB.SQLAktion(Sql);
			if(!ok)
			{
				AusStatus = EinDB.AusStatus;
				EinDB.TransaktionAbbrechen();
				return false;
			}

			return true;
		}

	} // class DatenImport
} // namespace MoRE
