/*
 * Builds a house-connection offer document for one project id. It opens the local parameter
 * database and then the Oracle database through a connection string read from it, loads project,
 * trade, address, person, commissioning, billing, remark and template data, and passes all of it
 * to Angebot.SchreibeDokument. Many SQL scripts are stored as text in the local database and are
 * completed by replacing the ^MutterIdKlausel and ^MutterId placeholders before they run on
 * Oracle. Failing steps return false, most after adding a message to Proto, and the finally block
 * closes both connections, deletes template copies and writes the log.
 */
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using static SYVELIO.Protokollierung;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace PrjDALRARIX
{
	public class OrNEx_AngeboteHA
	{		
		/// <summary>
		/// Collects messages in Meldungsliste and writes them with Schreibe to Protokolldatei,
		/// which Exportiere sets for each project.
		/// </summary>
		Protokollierung Proto = new Protokollierung();
		
		private GewerkGas _gewgas_neu;
		private mdb _mdb;
		private Orcl _orcl;
		private bool StilleAbfragen;

		/// <summary>
		/// Keys are role names such as "Baubeauftragter" or "Vertragspartner". Add rejects a key
		/// that is already present, so each role appears only once.
		/// </summary>
		private Dictionary<string, Hausanschlussangebote.Adresse_Angebote_neu> _adressen_angebote_neu = new Dictionary<string, Hausanschlussangebote.Adresse_Angebote_neu>();

		public Dictionary<string, Hausanschlussangebote.Adresse_Angebote_neu> Adressen
		{
			get
			{
				return _adressen_angebote_neu;
			}
		}

		/// <summary>
		/// Wraps _gewgas_neu, so Exportiere can reach the same object under either name.
		/// </summary>
		private GewerkGas gewgas_neu
		{
			get
			{
				return _gewgas_neu;
			}

			set
			{
				_gewgas_neu = value;
			}
		}

		/// <summary>
		/// angi is the project id used in every query and in the log file name, and
		/// AngebotOderArbeitsauftrag is passed on unchanged. The method returns true only when
		/// SchreibeDokument succeeds.
		/// </summary>
		public bool Exportiere(string oracle_Datenbank, int angi, int AngebotOderArbeitsauftrag)
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			string mdb_Datenbank = "LORBEVEL";
			
			// For example, angi 42 gives <current
			// directory>\Protokolle\DALRARIX\Protokoll_Angebot_42.txt.
			Proto.Protokolldatei = new FileInfo(Directory.GetCurrentDirectory() + @"\Protokolle\DALRARIX\" + @"Protokoll_Angebot_" + angi.ToString() + ".txt");
			
			_mdb = new SYVELIO.Datenbankfunktionen.mdb(mdb_Datenbank);
			// The messages are copied before the status check so that a failed open still reaches
			// the log.
			Proto.Meldungsliste.AddRange(_mdb.Meldungsliste);
			
			if (_mdb.Status == false)
			{
				Proto.Schreibe();
				MeldungsFenster.Zeigen(Proto.AbschlussmeldungenBeiAbbruch(), StilleAbfragen);
				return false;
			}
			// The list is cleared so these messages are not copied into Proto a second time.
			_mdb.Meldungsliste.Clear();

			// The Oracle connection string is looked up in the local database by name, so _mdb
			// must be open first.
			_orcl = new SYVELIO.Datenbankfunktionen.Orcl(_mdb.HoleVerbindungsstring(oracle_Datenbank));
			Proto.Meldungsliste.AddRange(_orcl.Meldungsliste);

			if (_orcl.Status == false)
			{
				Proto.Schreibe();
				MeldungsFenster.Zeigen(Proto.AbschlussmeldungenBeiAbbruch(), StilleAbfragen);
				return false;
			}
			_orcl.Meldungsliste.Clear();

			_gewgas_neu = new GewerkGas(_orcl, _mdb);

			int[] panr = { 1, 2 };

			Schriftstuecke schr = new Schriftstuecke(_orcl);
			Projekt Projektd = new Projekt(_orcl, _mdb);

			try
			{
				// Results are keyed by the value of ID_PROJEKT, which is why the next lookup uses
				// angi.ToString(). If there is no row, that lookup throws and the catch returns
				// false.
				_orcl.Abfrage("EinzelOderSammelP", "SELECT EINZELODERSAMMELPROJEKT, ID_PROJEKT from T_DALRARIX_HA_HAUSANSCHLUESSE WHERE ID_PROJEKT = " +angi, "ID_PROJEKT");

				// Throws if the project has no row in T_DALRARIX_HA_HAUSANSCHLUESSE; the catch then
				// returns false.
				Projektd.EinzelOderSammelprojekt = _orcl.AbfragenDict["EinzelOderSammelP"][angi.ToString()]["EINZELODERSAMMELPROJEKT"];

				// The ids carry their own single quotes because they are concatenated directly
				// into WHERE clauses later.
				Projektd.ID_Hausanschlussplanertabelle_in_UDV = "'DALRARIX > Angebote HA > Hausanschlussplaner'";
				Projektd.ID_Baubeauftragtentabelle_in_UDV = "'DALRARIX > Angebote HA > Baubeauftragter'";
				Projektd.ID_Ansprechpartner_fuer_Kunde_Tabelle_in_UDV = Projektd.ID_Baubeauftragtentabelle_in_UDV;

				Projektd.ID_Kontaktpersonentabelle_in_UDV = "'Gas > DALRARIX > Gebäude > Kontaktpersonen'";
				Projektd.ID_Gebäudetabelle_in_UDV = "'Gas > DALRARIX > Einzelprojekte > Gebäude'";
				Projektd.ID_Bemerkungstabelle_frei_in_UDV = "'Gas > DALRARIX > Einzelprojekte > Bemerkungen > Frei'";
				Projektd.ID_Bemerkungstabelle_optional_in_UDV = "'Gas > DALRARIX > Einzelprojekte > Bemerkungen > Optional'";
				Projektd.ID_Bemerkungstabelle_obligatorisch_in_UDV = "'Gas > DALRARIX > Einzelprojekte > Bemerkungen > Obligatorisch'";

				// "E" and "S" choose the project table, and any other value falls back to the
				// single-project tables.
				switch (Projektd.EinzelOderSammelprojekt)
				{
					case "E":
						Projektd.ID_Projekttabelle_in_UDV = "'Gas > DALRARIX > Einzelprojekte'";
						Projektd.ID_Flurstückstabelle_in_UDV = "'Gas > DALRARIX > Einzelprojekte > Flurstücke'";
						break;
					case "S":
						Projektd.ID_Projekttabelle_in_UDV = "'Gas > DALRARIX > Sammelprojekte'";
						Projektd.ID_Flurstückstabelle_in_UDV = "'Gas > DALRARIX > Einzelprojekte > Flurstücke'";
						break;
					default:
						Projektd.ID_Projekttabelle_in_UDV = "'Gas > DALRARIX > Einzelprojekte'";
						Projektd.ID_Gebäudetabelle_in_UDV = "'Gas > DALRARIX > Einzelprojekte > Gebäude'";
						break;
				}

				
				// The early returns inside try still run the finally block, which writes the log
				// and closes the connections.
				if (!Projektd.dbHoleProjektDaten(angi, AngebotOderArbeitsauftrag))
				{
					Cursor.Current = Cursors.Default;
					Proto.Meldungsliste.Add(new Ereignis(true, "Projektdaten wurden nicht eingelesen", true, true, 1));
					return false;
				}
				
				if (!(gewgas_neu.dbHoleGewerk(Projektd.ID_Projekttabelle_in_UDV, angi, AngebotOderArbeitsauftrag, Projektd.TiefbauJaNein)))
				{
					AufräumenBeiAbbruch();
					Proto.Meldungsliste.AddRange(gewgas_neu.GewerksdatenGas.Meldungsliste);
					Proto.Meldungsliste.Add(new Ereignis(true, "Gewerksdaten wurden nicht eingelesen", true, true, 1));
					Proto.Schreibe();
					AufräumenBeiAbbruch();
					return false;
				}

				Proto.Meldungsliste.Add(new Ereignis(false, "Gewerksdaten wurden eingelesen", true, true, 1));
				
				// Collective projects need a Gebietsname, and an empty value stops the export with
				// a hint to the user.
				if (Projektd.EinzelOderSammelprojekt == "S" && gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Gebietsname"].Wert_original == "")
				{
					MeldungsFenster.Zeigen("Es wurde kein Baugebiets- oder Straßenname eingetragen.\nBitte unter\n '01-Projekt | Name Baugebiet/Straße' \nnachtragen und die Angebotserstellung\ndanach neu starten");
					AufräumenBeiAbbruch();
					return false;
				}
				else if (Projektd.TiefbauJaNein == "0" && gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Auftragsart"].Wert_original == "2")
				{
					// The dereferenced Auftragsart is shown so that the user sees the readable
					// value rather than the stored one.
					MeldungsFenster.Zeigen("Die Auftragsart\n\n" + gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Auftragsart"].Wert_dereferenziert + "\n\nkann nicht ohne Tiefbau angeboten werden!\nAngebotserstellung wird abgebrochen.");
					AufräumenBeiAbbruch();
					return false;
				}

				// Each role name is used three ways: as the query key, as the Gewerksdatenliste
				// entry holding the person id, and as the key in Adressen.
				Dictionary<string, string> adressTypDict = new Dictionary<string, string>();
				adressTypDict.Add("Hausanschlussplaner", Projektd.ID_Hausanschlussplanertabelle_in_UDV);
				adressTypDict.Add("Ansprechpartner für Kunde", Projektd.ID_Ansprechpartner_fuer_Kunde_Tabelle_in_UDV);
				adressTypDict.Add("Baubeauftragter", Projektd.ID_Baubeauftragtentabelle_in_UDV);

				string abfrageInMdb = "";

				foreach (KeyValuePair<string, string> adresseKeyValue in adressTypDict)
				{
					_gewgas_neu.MDB.Abfrage(adresseKeyValue.Key, "SELECT * FROM T_Allgemeine_Parameter WHERE Name = " + adresseKeyValue.Value, "Name");
					// The stored parameter Wert is SQL text, and the person id is appended to it.
					// With id 17 it ends in " AND p.ID = 17", so the stored text must accept a
					// further AND condition on alias p. First() throws if the parameter row is
					// missing.
					abfrageInMdb = _gewgas_neu.MDB.AbfragenDict[adresseKeyValue.Key].Values.First()["Wert"] + " AND p.ID = " + gewgas_neu.GewerksdatenGas.Gewerksdatenliste[adresseKeyValue.Key].Wert_original;
					_gewgas_neu.ORCL.Abfrage(adresseKeyValue.Key, abfrageInMdb, "Id");
					Hausanschlussangebote.Adresse_Angebote_neu neueAdresse = new Hausanschlussangebote.Adresse_Angebote_neu(_orcl);
					neueAdresse.Name = adresseKeyValue.Key;
					neueAdresse.dbVerschiebePerson();
					Adressen.Add(adresseKeyValue.Key, neueAdresse);
				}

				List<string> personenInGewfldsDict = new List<string>();
				personenInGewfldsDict.Add("Schriftverkehr");
				personenInGewfldsDict.Add("Vertragspartner");

				
				_gewgas_neu.MDB.Abfrage("PersonenScripte", "SELECT [SQL], SQL_MutterIdKlausel, Id FROM T_Sachdaten_Tabellen WHERE Id = " + Projektd.ID_Kontaktpersonentabelle_in_UDV, "Id");
				Proto.Meldungsliste.Add(new Ereignis(false, "Personen einlesen aus " + Projektd.ID_Kontaktpersonentabelle_in_UDV));
				// ^MutterIdKlausel must be replaced before ^MutterId because "^MutterId" is a
				// prefix of it. Reversing the order would leave "Klausel" in the SQL.
				string personenScript = _gewgas_neu.MDB.AbfragenDict["PersonenScripte"].Values.First()["SQL"].Replace("^MutterIdKlausel", " AND p.id = ^MutterId");
				string script = "";

				foreach (string personInGewflds in personenInGewfldsDict)
				{
					// Each person gets its own copy of the template with that person's id from the
					// trade data.
					script = personenScript.Replace("^MutterId", gewgas_neu.GewerksdatenGas.Gewerksdatenliste[personInGewflds].Wert_original);
					_gewgas_neu.ORCL.Abfrage(personInGewflds, script, "Id");
					Hausanschlussangebote.Adresse_Angebote_neu neuePerson = new Hausanschlussangebote.Adresse_Angebote_neu(_orcl);
					neuePerson.Name = personInGewflds;
					neuePerson.dbVerschiebePerson();
					Adressen.Add(personInGewflds, neuePerson);
				}


				// Logs one summary line per collected address to check what was loaded.
				foreach (var adr in Adressen.Values)
				{
					Proto.Meldungsliste.Add(new Ereignis(false, adr.Name + " ---> " + adr.Anrede1 + " " + adr.Vorname1 + " " + adr.Strasse + " " + adr.Gemeinde, false, true, 2));
				}


				// The quoted remark table ids from above are inserted directly into the IN list.
				if (!_gewgas_neu.MDB.Abfrage("diverse Scripte", "SELECT [SQL], SQL_MutterIdKlausel, Id FROM T_Sachdaten_Tabellen WHERE Id IN ('Gas > DALRARIX > Einzelprojekte > Inbetriebnahme', 'Gas > DALRARIX > Einzelprojekte > Rechnungstellung', " + Projektd.ID_Bemerkungstabelle_frei_in_UDV + ", " + Projektd.ID_Bemerkungstabelle_obligatorisch_in_UDV + ", " + Projektd.ID_Bemerkungstabelle_optional_in_UDV + ");", "Id"))
				{
					Proto.Meldungsliste.AddRange(_gewgas_neu.MDB.Meldungsliste);
					Proto.Schreibe();
					return false;
				}

				// The rows in AbfragenDict are changed in place, so the SQL read below is the
				// completed text.
				foreach (KeyValuePair<string, Dictionary<string, string>> ekv in _gewgas_neu.MDB.AbfragenDict["diverse Scripte"])
				{
					if (ekv.Key.Contains("Inbetrieb") || ekv.Key.Contains("Rechnung"))
					{
						// Only the commissioning and billing scripts get this fixed clause. With
						// angi 42 it becomes " AND ID_PROJEKT IN (42)", while the remark scripts
						// keep their stored clause.
						ekv.Value["SQL_MutterIdKlausel"] = " AND ID_PROJEKT IN (^MutterId)";
					}

					ekv.Value["SQL"] = ekv.Value["SQL"].Replace("^MutterIdKlausel", ekv.Value["SQL_MutterIdKlausel"]);
					ekv.Value["SQL"] = ekv.Value["SQL"].Replace("^MutterId", angi.ToString());
				}


				// Both result sets are keyed by ID_PROJEKT and are loaded before Inbetriebnahme
				// and Abrechnung are filled with _gewgas_neu.
				_gewgas_neu.ORCL.Abfrage("Inbetriebnahme", _gewgas_neu.MDB.AbfragenDict["diverse Scripte"]["Gas > DALRARIX > Einzelprojekte > Inbetriebnahme"]["SQL"], "ID_PROJEKT");

				_gewgas_neu.ORCL.Abfrage("Rechnungstellung", _gewgas_neu.MDB.AbfragenDict["diverse Scripte"]["Gas > DALRARIX > Einzelprojekte > Rechnungstellung"]["SQL"], "ID_PROJEKT");

				Inbetriebnahme Ibn = new Inbetriebnahme();
				Ibn.dbHoleInbetriebnahmedaten("Gas > DALRARIX > Einzelprojekte > Inbetriebnahme", angi, _gewgas_neu);

				Abrechnung Rech = new Abrechnung();
				Rech.dbHoleAbrechnungdaten("Gas > DALRARIX > Einzelprojekte > Rechnungstellung", angi, _gewgas_neu);
				
				Bemerkungen BemerkungenGas = new Bemerkungen(_orcl, _mdb);
				StringBuilder[] lies_Bemerkungen = BemerkungenGas.LeseAngebotsBemerkungen(panr, mdb_Datenbank, oracle_Datenbank, Projektd, angi);

				// Templates fetched here end up in schr.Vorlagenvonnach, which the finally block
				// scans for copies to delete.
				if (!schr.dbHoleSchriftstuecke(oracle_Datenbank, angi, AngebotOderArbeitsauftrag, gewgas_neu, Projektd, _orcl.connOra, _mdb.connUDV))
				{
					Cursor.Current = Cursors.Default;
					return false;
				}

				Angebot Angebotsprotokoll = new Angebot();
				if (!Angebotsprotokoll.SchreibeDokument(Adressen, gewgas_neu, schr, Ibn.Felder, Rech.Felder, lies_Bemerkungen, Projektd, angi, AngebotOderArbeitsauftrag, mdb_Datenbank))
				{
					Proto.Meldungsliste.AddRange(Angebotsprotokoll.Meldungsliste);
					Proto.Schreibe();
					Cursor.Current = Cursors.Default;
					return false;
				}

				// On success the log is written by the finally block.
				Proto.Meldungsliste.AddRange(Angebotsprotokoll.Meldungsliste);
				return true;
			}
			catch (Exception ex)
			{
				// Any exception in the try block ends here, including missing dictionary keys and
				// an empty First().
				Proto.Meldungsliste.Add(new Ereignis(true, ex.ToString(), true, true, 1));
				AufräumenBeiAbbruch();
				Cursor.Current = Cursors.Default;
				Proto.Schreibe();
				return false;
			}
			finally
			{
				// Runs after every return from try or catch, so the connections are closed and the
				// log is written on each path.
				_orcl.VerbSchliessen();
				_mdb.VerbSchliessen();
				Cursor.Current = Cursors.Default;
				try
				{
					// Only the first file of each entry is checked, and only names containing
					// _Kopie_ are deleted.
					foreach (FileInfo[] Vorl in schr.Vorlagenvonnach)
					{
						if (Vorl[0].ToString().Contains("_Kopie_"))
						{
							Proto.Meldungsliste.Add(new Ereignis(false, "Vorlage löschen: " + Vorl[0]?.ToString(), false, true, 2));
							Vorl[0].Delete();
						}
					}
					Proto.Schreibe();
				}
				catch
				{
					// A failure while deleting is swallowed, and the connections are closed again
					// before the log is written.
					AufräumenBeiAbbruch();
					Proto.Schreibe();
				}
			}
		}

		/// <summary>
		/// Expects Exportiere to have assigned _orcl and _mdb. It closes both connections and
		/// restores the default cursor.
		/// </summary>
		public void AufräumenBeiAbbruch()
		{
			_orcl.VerbSchliessen();
			_mdb.VerbSchliessen();
			Cursor.Current = Cursors.Default;
		}
	}
}
