/*
 * Copies one existing person onto buildings or parcels in the Oracle database. ÜbertragePerson
 * loads text parameters through mdb, fills the dialog with address and parcel choices, and
 * resolves the chosen objects to ids through Serienbriefaktionen. It then reads the current
 * highest person id and fills one parameter template per object. Each filled template is run as a
 * query whose SCRIPT column holds the statement that is finally executed. Every exit passes
 * through BeendenMitMeldung, which logs, closes both connections, writes the protocol and shows
 * the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;

namespace PrjDALRARIX
{
	public class Person : Protokollierung
	{
		#region Felder

		#region private Felder

		/// <summary>
		/// Assigned at the start of ÜbertragePerson; BeendenMitMeldung uses both fields, so it is
		/// only called after they are set.
		/// </summary>
		private mdb _mdb;
		private Orcl _orcl;
		/// <summary>
		/// Id der Person
		/// </summary>
		private string _id = "-1";
		/// <summary>
		/// Collects Ereignis entries during a run; they reach the file chosen in ÜbertragePerson
		/// only when BeendenMitMeldung calls Schreibe.
		/// </summary>
		private Protokollierung _prot = new Protokollierung();

		#endregion

		#endregion

		#region Konstruktoren

		/// <summary>
		/// ID is the source person's id; it must parse as a long, or the run stops before any
		/// script is built.
		/// </summary>
		public Person(string ID)
		{
			_id = ID;
		}

		#endregion

		public bool ÜbertragePerson()
		{
			Cursor.Current = Cursors.WaitCursor;
			// The protocol path is relative to the current working directory.
			_prot.Protokolldatei = new FileInfo(Directory.GetCurrentDirectory() + "//Protokolle//DALRARIX//DALRARIX_Personenübertragung.txt");
			_prot.Meldungsliste.Add(new Ereignis("Ü1", "ÜbertragePerson() startet"));
			Cursor.Current = Cursors.WaitCursor;

			#region DB-Abfragen zum Füllen der Form:

			_mdb = new mdb("LORBEVEL");
			_orcl = new Orcl(_mdb.HoleVerbindungsstring("LORBEVEL_SACHINFO"));

			// fragt aus der mdb die Sätze der Parametertabelle in Abhängigkeit von Gruppe und Name ab
			_mdb.Abfrage("AllgemeineParameterDALRARIX", "SELECT wert, name FROM T_Allgemeine_Parameter WHERE Name LIKE 'DALRARIX > %'", "name");
			#endregion

			#region Form öffnen, Daten von der Form holen
			
			FormPrjDALRARIX_PersonenÜbertragung f = new FormPrjDALRARIX_PersonenÜbertragung();
			Serienbriefaktionen Serienbriefaktionen = new Serienbriefaktionen();
			Serienbriefaktionen.ORCL = _orcl;
			Dictionary<string, List<string>> gebÜbertragung = Serienbriefaktionen.Oracle_Adressen(_orcl, _mdb);
			Dictionary<string, List<string>> flstÜbertragung = Serienbriefaktionen.LeseFlstFuerAuswahl(_orcl, _mdb);
			// The dialog receives both choice dictionaries before ShowDialog, which blocks until
			// the user closes it.
			f.Geb_Gemd_Straßen = gebÜbertragung;
			f.Flst_Gemd_Gemarkungen = flstÜbertragung;
			f.ShowDialog();
			if (f.Abbruch)
			{
				return BeendenMitMeldung(false, "Programm vom Benutzer abgebrochen!");
			}
			_prot.Meldungsliste.Add(new Ereignis("ausgewählte Gemeinde: " + f.Ausgewaehlte_Geb_Gemeinde));
			_prot.Meldungsliste.Add(new Ereignis("ausgewählte Straße: " + f.Ausgewaehlte_Geb_Straße));
			_prot.Meldungsliste.Add(new Ereignis("eingetragene Hausnummer(n): " + f.Eingetragene_Geb_HNrs));
			_prot.Meldungsliste.Add(new Ereignis("ausgewählte Gemeinde: " + f.Ausgewaehlte_Flst_Gemeinde));
			_prot.Meldungsliste.Add(new Ereignis("ausgewählte Gemarkung: " + f.Ausgewaehlte_Flst_Gemarkung));
			_prot.Meldungsliste.Add(new Ereignis("eingetragene Flurstücksnummer(n): " + f.Eingetragene_Flst_FlstNummern));

			#endregion

			#region ObjektIds holen
			Serienbriefaktionen.HoleGebäudeIds(f.Ausgewaehlte_Geb_Gemeinde, f.Ausgewaehlte_Geb_Straße, f.Eingetragene_Geb_HNrs);
			// The run aborts only when no ids were found and a municipality was entered, so an
			// unused criteria set does not end it.
			if ((Serienbriefaktionen.ObjektIds.Count() == 0) && (Allgemein.NVL(f.Ausgewaehlte_Geb_Gemeinde, "") != "" && f.Ausgewaehlte_Geb_Gemeinde.Length > 0))
			{
				Serienbriefaktionen.ORCL.VerbSchliessen();
				return BeendenMitMeldung(false, "Das/die Gebäude" + "\r\n\r\n" +
								   f.Ausgewaehlte_Geb_Straße + " " + f.Eingetragene_Geb_HNrs + "\r\n\r\nwurde nicht gefunden.\r\nProgramm wird beendet!\r\n");
			}
			Serienbriefaktionen.HoleFlstIds(f.Ausgewaehlte_Flst_Gemeinde, f.Ausgewaehlte_Flst_Gemarkung, f.Eingetragene_Flst_FlstNummern);
			// The script loop below uses whatever ObjektIds holds after this parcel lookup.
			if ((Serienbriefaktionen.ObjektIds.Count() == 0) && (Allgemein.NVL(f.Ausgewaehlte_Flst_Gemeinde, "") != "" && f.Ausgewaehlte_Flst_Gemeinde.Length > 0))
			{
				Serienbriefaktionen.ORCL.VerbSchliessen();
				return BeendenMitMeldung(false, "Das Flurstück" + "\r\n\r\n" +
								   f.Ausgewaehlte_Flst_Gemarkung + " " + f.Eingetragene_Flst_FlstNummern + "\r\n\r\nwurde nicht gefunden.\r\nProgramm wird beendet!\r\n");
			}

			#endregion

			#region Max-Id herausfinden

			_orcl.Abfrage("max_personen_id", "SELECT max(ID) AS ID_MAX FROM T_DALRARIX_HA_PERSONEN", "ID_MAX");
			int id_max = -999;
			try
			{
				id_max = Convert.ToInt32(_orcl.AbfragenDict["max_personen_id"].First().Value["ID_MAX"]);
				_prot.Meldungsliste.Add(new Ereignis("max. Personen-Id: " + id_max.ToString()));
			}
			catch (Exception ex1)
			{
				Serienbriefaktionen.ORCL.VerbSchliessen();
				return BeendenMitMeldung(false, "Fehler beim Erfassen der Personen-Id.\r\nProgramm wird beendet!\r\n" + ex1.ToString());
			}

			#endregion

			#region Scripte zur Abarbeitung vorbereiten

			long id_pruefung;
			// The source id is validated only here, after the dialog and the lookups, just before
			// it is put into the scripts.
			if (!long.TryParse(_id, out id_pruefung))
			{
				Serienbriefaktionen.ORCL.VerbSchliessen();
				return BeendenMitMeldung(false, "Ungültige Personen-Id.\r\nProgramm wird beendet!\r\n");
			}

			List<string> scriptListe = new List<string>();
			int i = 1;
			string neue_PersonenId = "";
			// New person ids follow the current maximum: with id_max 120 and three object ids, the
			// persons become 121, 122 and 123, each paired with one object.
			foreach (string ObjektId in Serienbriefaktionen.ObjektIds)
			{
				neue_PersonenId = (id_max + i).ToString();
				string scr = _mdb.AbfragenDict["AllgemeineParameterDALRARIX"]["DALRARIX > Personenübertragung von Person zu Objekten"]["wert"];
				// The placeholders are letters and underscores only, so Regex.Replace matches them
				// as literal text.
				scr = Regex.Replace(scr, "PH_ID_PERSON_VON", _id);
				scr = Regex.Replace(scr, "PH_ID_PERSON_NACH", neue_PersonenId);
				scr = Regex.Replace(scr, "PH_ID_FLSTOGEB", ObjektId);
				scriptListe.Add(scr);
				i++;
			}
			#endregion

			#region  Ausführen

			// The counter restarts at 1 so that query ids HS_1, HS_2 and so on follow the order of
			// the scripts.
			i = 1;
			List<string> extrahiertesScript = new List<string>();
			_prot.Meldungsliste.Add(new Ereignis("Ü2", "Scripte werden erstellt"));
			foreach (string script in scriptListe)
			{
				_prot.Meldungsliste.Add(new Ereignis(script));
				// Each filled template is itself a query; its first row's SCRIPT value is the
				// statement collected for execution.
				if (!_orcl.Abfrage("HS_" + i.ToString(), script, "script"))
				{
					_prot.Meldungsliste.Add(new Ereignis(true, "Abfrage\r\n" + script + "\r\n\r\nmit Abfrage-Id HS_" + i.ToString() + " gescheitert"));
					Serienbriefaktionen.ORCL.VerbSchliessen();
					return BeendenMitMeldung(false, "Fehler 4967 beim Übertragen der Person.\r\n" + _orcl.Meldungsliste.Last());
				}

				extrahiertesScript.Add(_orcl.AbfragenDict["HS_" + i.ToString()].First().Value["SCRIPT"]);
				i++;
			}
			// The statements are executed only after every generating query has succeeded; on
			// failure, the Oracle messages are copied into the protocol.
			if (!_orcl.ScripteAusführen(extrahiertesScript))
			{
				_prot.Meldungsliste.AddRange(_orcl.Meldungsliste);
				return BeendenMitMeldung(false, "Fehler 4975 beim Übertragen der Person.\r\n" + _orcl.Meldungsliste.Last());
			}

			Serienbriefaktionen.ORCL.VerbSchliessen();
			return BeendenMitMeldung(true, "", "Person wurde ordnungsgemäß übertragen.");
			#endregion
		}

		/// <summary>
		/// Always logs MeldungFehler, even an empty one on success. It shows the error window when
		/// StatusRueck is false and the success window only for a non-empty MeldungErfolg, then
		/// returns StatusRueck so that callers can return it directly.
		/// </summary>
		private bool BeendenMitMeldung(bool StatusRueck, string MeldungFehler, string MeldungErfolg = "")
		{
			_prot.Meldungsliste.Add(new Ereignis(true, MeldungFehler));
			_mdb.VerbSchliessen();
			_orcl.VerbSchliessen();
			_prot.Schreibe();
			Cursor.Current = Cursors.Default;
			if (!StatusRueck)
			{
				MeldungsFenster.Zeigen(MeldungFehler, "Fehler Personenübertragung");
			}
			else if (MeldungErfolg != "")
			{
				MeldungsFenster.Zeigen(MeldungErfolg, "Personenübertragung");
			}
			return StatusRueck;
		}
	}
}
