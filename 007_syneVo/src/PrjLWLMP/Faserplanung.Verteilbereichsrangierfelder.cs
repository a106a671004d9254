/*
 * Loads and builds the patch fields (Rangierfeld of type "2") and splitter cassettes of a
 * distribution node (Knoten) and links them to each other. The two Hole methods read fields, their
 * slots, splitters and splitter outputs from the database through the single shared reader
 * m_FormHaupt.m_DB.Reader, which is closed after each query so the next query can run. Each query
 * is either a built-in SELECT or a configured SQL template with ^-placeholders. The Erzeuge
 * methods build new fields and attach them to the node: they number slots into cassettes, and in
 * the shaft case they also create splitters, seat them in SE cassettes and wire their outputs to
 * SC cassettes. LegeSchachtSplitterausgaengeAuf wires splitter outputs onto the first fiber of
 * free SC cassettes in the node's first field. Hard errors return false, logging the cause when
 * m_Log is set, while non-fatal findings raise m_fgWarnungAufgetreten.
 */
using System;
using System.Collections.Generic;

namespace PrjLWLMP
{
	public partial class Faserplanung
	{
		/// <summary>
		/// Appends every type "2" patch field of the node to verteilbereich.m_Rangierfelder, then
		/// loads slots for every field in that list, including any that were already there before
		/// the call. fgRangierfelderVorhanden is only ever set to true here, so a caller passing
		/// true makes the slot loop run even when the query returned no rows. Returns false on a
		/// failed query or on a slot whose cassette numbers ErmittleSpleisskassette rejects.
		/// </summary>
		private bool HoleVerteilbereichsSpleissmodule(Knoten verteilbereich, ref bool fgRangierfelderVorhanden)
		{
			string sSQLAnweisung = "";

			// A blank or whitespace-only configured template falls back to the built-in query;
			// otherwise the template's ^BenutzerSachinfo and ^IdKnoten placeholders are replaced,
			// with the node GUID passed through MaskiereSqlText first.
			if (String.IsNullOrWhiteSpace(m_SQLSpleissmodul))
			{
				sSQLAnweisung = String.Format(
@"
SELECT 
  rf.ID_GUID,
  rf.STATUS,
  rf.NAME
FROM
  {0}.T_LWL_RANGIER_FELDER rf
WHERE
  rf.TYP = '2'
  AND rf.ID_KNOTEN = '{1}'
ORDER BY
  rf.NAME",
  m_BenutzerSachinfo,
  MaskiereSqlText(verteilbereich.m_ID_GUID));
			}
			else
			{
				sSQLAnweisung = m_SQLSpleissmodul.Replace("^BenutzerSachinfo", m_BenutzerSachinfo).Replace("^IdKnoten", MaskiereSqlText(verteilbereich.m_ID_GUID));
			}

			// SQLAbfrage leaves its result in the shared m_DB.Reader; on failure the reader is
			// closed if it exists so later queries on the same connection are not blocked.
			if (!m_FormHaupt.m_DB.SQLAbfrage(sSQLAnweisung))
			{
				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", sSQLAnweisung));
				}

				if (m_FormHaupt.m_DB.Reader != null)
				{
					m_FormHaupt.m_DB.Reader.Close();
				}

				return false;
			}

			// Reached only after a successful query, where the reader is used directly.
			if (m_FormHaupt.m_DB.Reader.HasRows)
			{
				fgRangierfelderVorhanden = true;

				while (m_FormHaupt.m_DB.Reader.Read())
				{
					Rangierfeld neuesRangierfeld = new Rangierfeld();

					neuesRangierfeld.m_Knoten = verteilbereich;
					neuesRangierfeld.m_ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
					neuesRangierfeld.m_STATUS = m_FormHaupt.m_DB.Reader["STATUS"].ToString();
					neuesRangierfeld.m_NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString();
					neuesRangierfeld.m_TYP = "2";
					neuesRangierfeld.m_fgVorhanden = true;

					// Fields are appended in the query's NAME order, and the slot pass below walks
					// them in that order.
					verteilbereich.m_Rangierfelder.Add(neuesRangierfeld);
				}
			}

			// The field reader has to be closed here, before the per-field slot queries below
			// reuse the same reader.
			if (m_FormHaupt.m_DB.Reader != null)
			{
				m_FormHaupt.m_DB.Reader.Close();
			}

			if (fgRangierfelderVorhanden)
			{
				foreach (Rangierfeld rangierfeld in verteilbereich.m_Rangierfelder)
				{
					string sSQLAnweisung2 = "";

					if (String.IsNullOrWhiteSpace(m_SQLSpleissmodulSteckplaetze))
					{
						sSQLAnweisung2 = String.Format(
@"
SELECT DISTINCT
  s.NUMMER,
  s.ID_GUID,
  s.NAME,
  s.ART,
  s.ID_SPLITTER,
  s.NR_KASSETTE,
  s.NR_KASSETTE_FASER,
  s.NAME_KASSETTE,
  s.ID_FASER_LINKS,
  s.ID_FASER_RECHTS,
  s.FASER_VERBUNDEN,
  s.STATUS
FROM
  {0}.T_LWL_RANGIER_STECKPLAETZE s
WHERE
  s.ID_RANGIER_FELD = '{1}'
ORDER BY
  s.NUMMER",
		m_BenutzerSachinfo,
		MaskiereSqlText(rangierfeld.m_ID_GUID));
					}
					else
					{
						sSQLAnweisung2 = m_SQLSpleissmodulSteckplaetze.Replace("^BenutzerSachinfo", m_BenutzerSachinfo).Replace("^IdRangierfeld", MaskiereSqlText(rangierfeld.m_ID_GUID));
					}

					// A single failed slot query aborts the whole load; fields and slots added so
					// far stay attached to the node.
					if (!m_FormHaupt.m_DB.SQLAbfrage(sSQLAnweisung2))
					{
						if (m_Log != null)
						{
							m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", sSQLAnweisung2));
						}

						if (m_FormHaupt.m_DB.Reader != null)
						{
							m_FormHaupt.m_DB.Reader.Close();
						}

						return false;
					}

					if (m_FormHaupt.m_DB.Reader.HasRows)
					{
						while (m_FormHaupt.m_DB.Reader.Read())
						{
							Steckplatz neuerSteckplatz = new Steckplatz(m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());

							neuerSteckplatz.m_Rangierfeld = rangierfeld;

							// A NUMMER that is null or not an integer becomes 0 instead of
							// aborting the load.
							if (!Int32.TryParse(m_FormHaupt.m_DB.Reader["NUMMER"].ToString(), out neuerSteckplatz.m_NUMMER))
							{
								neuerSteckplatz.m_NUMMER = 0;
							}

							neuerSteckplatz.m_NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString();
							neuerSteckplatz.m_ART = m_FormHaupt.m_DB.Reader["ART"].ToString();
							neuerSteckplatz.m_ID_SPLITTER = m_FormHaupt.m_DB.Reader["ID_SPLITTER"].ToString();
							neuerSteckplatz.m_ID_FASER_LINKS = m_FormHaupt.m_DB.Reader["ID_FASER_LINKS"].ToString();
							neuerSteckplatz.m_ID_FASER_RECHTS = m_FormHaupt.m_DB.Reader["ID_FASER_RECHTS"].ToString();
							neuerSteckplatz.m_FASER_VERBUNDEN = m_FormHaupt.m_DB.Reader["FASER_VERBUNDEN"].ToString();
							neuerSteckplatz.m_NR_KASSETTE = m_FormHaupt.m_DB.Reader["NR_KASSETTE"].ToString();
							neuerSteckplatz.m_NR_KASSETTE_FASER = m_FormHaupt.m_DB.Reader["NR_KASSETTE_FASER"].ToString();
							neuerSteckplatz.m_NAME_KASSETTE = m_FormHaupt.m_DB.Reader["NAME_KASSETTE"].ToString();
							neuerSteckplatz.m_STATUS = m_FormHaupt.m_DB.Reader["STATUS"].ToString();
							neuerSteckplatz.m_fgVorhanden = true;

							if (!neuerSteckplatz.ErmittleSpleisskassette())
							{
								if (m_Log != null)
								{
									m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Spleisskassetten Nummern fehlerhaft! {0}: {1}", verteilbereich.m_MasterplanArt, verteilbereich.m_MasterplanNummer));
								}

								return false;
							}

							// A non-blank left or right fiber ID marks that side as occupied; a
							// blank ID leaves the flag untouched.
							if (!String.IsNullOrWhiteSpace(neuerSteckplatz.m_ID_FASER_LINKS))
							{
								neuerSteckplatz.m_fgFaserLinksAufgelegt = true;
							}

							if (!String.IsNullOrWhiteSpace(neuerSteckplatz.m_ID_FASER_RECHTS))
							{
								neuerSteckplatz.m_fgFaserRechtsAufgelegt = true;
							}

							rangierfeld.m_Steckplaetze.Add(neuerSteckplatz);
						}
					}

					// Closed once per field so the next field's query can open the reader again.
					if (m_FormHaupt.m_DB.Reader != null)
					{
						m_FormHaupt.m_DB.Reader.Close();
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Loads the node's splitter cassettes and their outputs, then cross-links them with the
		/// slots already present in verteilbereich.m_Rangierfelder, so
		/// HoleVerteilbereichsSpleissmodule has to run first for any links to be found. A non-null
		/// m_Splitterkassetten list counts as already loaded: the method returns true at once
		/// without touching the flag, so repeated calls add no duplicates.
		/// </summary>
		private bool HoleVerteilbereichsSplitterkassetten(Knoten verteilbereich, ref bool fgSplitterkassettenVorhanden)
		{
			if (verteilbereich.m_Splitterkassetten != null)
			{
				return true;
			}

			// The list is created before the query runs, so after any call, successful or not, a
			// second call takes the early return above.
			verteilbereich.m_Splitterkassetten = new List<Splitterkassette>();

			string sSQLAnweisung = "";

			if (String.IsNullOrWhiteSpace(m_SQLSplitterkassetten))
			{
				sSQLAnweisung = String.Format(
@"
SELECT 
  sp.ID_GUID,
  sp.STATUS,
  sp.NAME
FROM
  {0}.T_LWL_SPLITTER sp
WHERE
  sp.ID_KNOTEN = '{1}'
ORDER BY
  sp.NAME",
  m_BenutzerSachinfo,
  MaskiereSqlText(verteilbereich.m_ID_GUID));
			}
			else
			{
				sSQLAnweisung = m_SQLSplitterkassetten.Replace("^BenutzerSachinfo", m_BenutzerSachinfo).Replace("^IdKnoten", MaskiereSqlText(verteilbereich.m_ID_GUID));
			}

			if (!m_FormHaupt.m_DB.SQLAbfrage(sSQLAnweisung))
			{
				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", sSQLAnweisung));
				}

				if (m_FormHaupt.m_DB.Reader != null)
				{
					m_FormHaupt.m_DB.Reader.Close();
				}

				return false;
			}

			if (m_FormHaupt.m_DB.Reader.HasRows)
			{
				fgSplitterkassettenVorhanden = true;

				while (m_FormHaupt.m_DB.Reader.Read())
				{
					Splitterkassette neueSplitterkassette = new Splitterkassette();

					neueSplitterkassette.m_Knoten = verteilbereich;
					neueSplitterkassette.m_ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
					neueSplitterkassette.m_STATUS = m_FormHaupt.m_DB.Reader["STATUS"].ToString();
					neueSplitterkassette.m_NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString();
					neueSplitterkassette.m_fgVorhanden = true;

					verteilbereich.FuegeSplitterkassetteHinzu(neueSplitterkassette);
				}
			}

			if (m_FormHaupt.m_DB.Reader != null)
			{
				m_FormHaupt.m_DB.Reader.Close();
			}

			// Output loading, linking and the warnings below run only when splitters were found or
			// the flag came in as true.
			if (fgSplitterkassettenVorhanden)
			{
				foreach (Splitterkassette splitterkassette in verteilbereich.m_Splitterkassetten)
				{
					string sSQLAnweisung2 = "";

					if (String.IsNullOrWhiteSpace(m_SQLSplitterkassettenAusgaenge))
					{
						sSQLAnweisung2 = String.Format(
@"
SELECT DISTINCT
  a.ID_GUID,
  a.NUMMER,
  a.ID_UNTERDIENST,
  a.STATUS
FROM
  {0}.T_LWL_SPLITTER_AUSGAENGE a
WHERE
  a.ID_SPLITTER = '{1}'
ORDER BY
  a.NUMMER",
		m_BenutzerSachinfo,
		MaskiereSqlText(splitterkassette.m_ID_GUID));
					}
					else
					{
						sSQLAnweisung2 = m_SQLSplitterkassettenAusgaenge.Replace("^BenutzerSachinfo", m_BenutzerSachinfo).Replace("^IdRangierfeld", MaskiereSqlText(splitterkassette.m_ID_GUID));
					}

					if (!m_FormHaupt.m_DB.SQLAbfrage(sSQLAnweisung2))
					{
						if (m_Log != null)
						{
							m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", sSQLAnweisung2));
						}

						if (m_FormHaupt.m_DB.Reader != null)
						{
							m_FormHaupt.m_DB.Reader.Close();
						}

						return false;
					}

					if (m_FormHaupt.m_DB.Reader.HasRows)
					{
						while (m_FormHaupt.m_DB.Reader.Read())
						{
							string IdGuid = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();

							Ausgang neuerAusgang = new Ausgang();

							neuerAusgang.m_Kassette = splitterkassette;
							neuerAusgang.m_ID_GUID = IdGuid;
							// Convert.ToInt32 throws for a DBNull or non-numeric NUMMER, and with
							// no try/catch in this method that exception reaches the caller.
							neuerAusgang.m_NUMMER = Convert.ToInt32(m_FormHaupt.m_DB.Reader["NUMMER"]);
							neuerAusgang.m_ID_UNTERDIENST = m_FormHaupt.m_DB.Reader["ID_UNTERDIENST"].ToString();
							neuerAusgang.m_STATUS = m_FormHaupt.m_DB.Reader["STATUS"].ToString();
							neuerAusgang.m_fgVorhanden = true;

							// An output with a non-blank ID_UNTERDIENST counts as having a
							// sub-service attached.
							if (!String.IsNullOrWhiteSpace(neuerAusgang.m_ID_UNTERDIENST))
							{
								neuerAusgang.m_fgUnterdienstAufgelegt = true;
							}

							splitterkassette.m_Ausgaenge.Add(neuerAusgang);
						}
					}

					if (m_FormHaupt.m_DB.Reader != null)
					{
						m_FormHaupt.m_DB.Reader.Close();
					}
				}

				// Cross-linking runs per splitter over every slot of every field. A slot whose
				// ID_SPLITTER equals the splitter's GUID holds the splitter, so the splitter's
				// m_Spleissmodul becomes that slot's field. Any other slot is compared with each
				// output: if its ID_FASER_LINKS equals the GUID of output 3, it gets m_Ausgang =
				// output 3 and the output points back to the slot.
				foreach (Splitterkassette splitterkassette in verteilbereich.m_Splitterkassetten)
				{
					foreach (Rangierfeld rangierfeld in verteilbereich.m_Rangierfelder)
					{
						foreach (Steckplatz steckplatz in rangierfeld.m_Steckplaetze)
						{
							if (steckplatz.m_ID_SPLITTER == splitterkassette.m_ID_GUID)
							{
								steckplatz.m_Splitterkassette = splitterkassette;
								steckplatz.m_fgSplitterkassetteEingebaut = true;
								splitterkassette.m_Spleissmodul = rangierfeld;
								splitterkassette.m_fgEingebaut = true;
							}
							else
							{
								foreach (Ausgang ausgang in splitterkassette.m_Ausgaenge)
								{
									if (steckplatz.m_ID_FASER_LINKS == ausgang.m_ID_GUID)
									{
										steckplatz.m_Ausgang = ausgang;
										ausgang.m_Steckplatz = steckplatz;
										steckplatz.m_fgFaserLinksAufgelegt = true;
									}
								}
							}
						}
					}

					// Checked after all fields were scanned for this splitter; each output without
					// a slot writes one entry at POSITIV level and raises the warning flag, but
					// loading still succeeds.
					foreach (Ausgang ausgang in splitterkassette.m_Ausgaenge)
					{
						if (ausgang.m_Steckplatz == null)
						{
							if (m_Log != null)
							{
								m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.POSITIV, String.Format("        	  Splitterkassettenausgang nicht auf Spleisskassette aufgelegt! Knoten: {0}, Splitterkassette: {1}, Ausgang: {2}", verteilbereich.m_NAME, splitterkassette.m_NAME, ausgang.m_NUMMER));
							}

							m_fgWarnungAufgetreten = true;
						}
					}

					// The same applies to a splitter whose GUID appears in no slot's ID_SPLITTER.
					if (!splitterkassette.m_fgEingebaut)
					{
						if (m_Log != null)
						{
							m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.POSITIV, String.Format("        	  Splitterkassette nicht in Spleissmodul eingebaut! Knoten: {0}, Splitterkassette: {1}", verteilbereich.m_NAME, splitterkassette.m_NAME));
						}

						m_fgWarnungAufgetreten = true;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Adds one, two or three new splice modules to the node depending on
		/// m_MasterplanVerteilerTyp, compared case-insensitively: "UNI8" or "UNI 8" gives 2,
		/// "UNI11" or "UNI 11" gives 3, anything else gives 1. Any exception, for example from a
		/// null type string, is logged and turned into false; modules added before the exception
		/// stay in the node's list.
		/// </summary>
		private bool ErzeugeVerteilerRangierfelder(Knoten verteilbereich, string Status)
		{
			try
			{
				string strAlphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

				int iAnzahlSpleissmodule = 1;

				if (verteilbereich.m_MasterplanVerteilerTyp.ToUpper() == "UNI8" ||
						verteilbereich.m_MasterplanVerteilerTyp.ToUpper() == "UNI 8" ||
						verteilbereich.m_MasterplanVerteilerTyp.ToUpper() == "UNI11" ||
						verteilbereich.m_MasterplanVerteilerTyp.ToUpper() == "UNI 11")
				{
					iAnzahlSpleissmodule++;
				}

				// UNI11 passes both checks, so its count ends at 3.
				if (verteilbereich.m_MasterplanVerteilerTyp.ToUpper() == "UNI11" ||
						verteilbereich.m_MasterplanVerteilerTyp.ToUpper() == "UNI 11")
				{
					iAnzahlSpleissmodule++;
				}

				for (int i = 1; i <= iAnzahlSpleissmodule; i++)
				{
					// Each module is sized for 864 slots, except that the last UNI11 module gets
					// 720, so UNI11 yields 864, 864 and 720.
					int iMaxAnzahlSteckplaetze = 864;

					if (verteilbereich.m_MasterplanVerteilerTyp.ToUpper() == "UNI11" ||
						verteilbereich.m_MasterplanVerteilerTyp.ToUpper() == "UNI 11")
					{
						if (i == iAnzahlSpleissmodule)
						{
							iMaxAnzahlSteckplaetze = 720;
						}
					}

					//Neues Rangierfeld erzeugen
					Rangierfeld NeuesRangierfeld = new Rangierfeld(iMaxAnzahlSteckplaetze);

					NeuesRangierfeld.m_Knoten = verteilbereich;
					// Module i gets the i-th letter as suffix, giving "Spleißmodul A", "B", "C";
					// past 26 the bare name would be used.
					NeuesRangierfeld.m_NAME = "Spleißmodul" + (i <= strAlphabet.Length ? " " + strAlphabet[i - 1].ToString() : "");
					NeuesRangierfeld.m_TYP = "2";
					NeuesRangierfeld.m_HERSTELLER = m_VerteilerSpleissmodulHersteller;
					NeuesRangierfeld.m_EIGENTUEMER = m_Eigentuemer;
					NeuesRangierfeld.m_STATUS = Status;

					// Both counters restart for every module and then walk through the new field's
					// own m_Steckplaetze list.
					int iNrKassette = 1;
					int iNrKassetteFaser = 1;

					//Generiere Steckplaetze
					for (int j = 0; j < NeuesRangierfeld.m_Steckplaetze.Count; j++)
					{
						NeuesRangierfeld.m_Steckplaetze[j].m_STATUS = Status;
						NeuesRangierfeld.m_Steckplaetze[j].m_NR_KASSETTE = iNrKassette.ToString();
						NeuesRangierfeld.m_Steckplaetze[j].m_NR_KASSETTE_FASER = iNrKassetteFaser.ToString();
						NeuesRangierfeld.m_Steckplaetze[j].m_NrKassette = iNrKassette;
						NeuesRangierfeld.m_Steckplaetze[j].m_NrKassetteFaser = iNrKassetteFaser;
						NeuesRangierfeld.m_Steckplaetze[j].m_STATUS = Status;

						// The fiber counter runs from 1 to m_SteckplaetzeProKassette before the
						// cassette number advances; with 12 per cassette, slot index 11 is
						// cassette 1 fiber 12 and index 12 is cassette 2 fiber 1.
						if (iNrKassetteFaser == m_SteckplaetzeProKassette)
						{
							iNrKassette++;
							iNrKassetteFaser = 1;
						}
						else
						{
							iNrKassetteFaser++;
						}
					}

					//LWL Bereich anfuegen
					verteilbereich.m_Rangierfelder.Add(NeuesRangierfeld);
				}
			}
			catch (Exception ausn)
			{
				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Ausnahme:\r\n\r\n{0}\r\n\r\n", ausn.ToString()));
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds one shaft splice module whose slots form an SE section followed by an SC section.
		/// With fgSplitterEinbauen it first creates m_AnzahlSESplitter splitters and seats them in
		/// the last SE cassettes. With fgAusgaengeAuflegen it wires splitter outputs onto the first
		/// fiber of successive SC cassettes. Returns false if naming fails, if the splitters need
		/// more SE cassettes than exist, or if the splitters run out while seating or wiring;
		/// exceptions are logged and turned into false.
		/// </summary>
		private bool ErzeugeSchachtRangierfelder(Knoten verteilbereich, string Status, bool fgSplitterEinbauen, bool fgAusgaengeAuflegen)
		{
			try
			{
				// Sum of the new splitters' heights, which is how many SE cassettes they occupy;
				// it stays 0 when no splitters are created, which switches off all splitter
				// seating below.
				int iAnzahlSteckplaetzeSE = 0;

				if (fgSplitterEinbauen)
				{
					if (m_Log != null)
					{
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.POSITIV, String.Format("        	  Splitter anlegen."));
					}

					//Liste der Splitterkassettennamen erhalten
					List<string> listeSplitterkassettenNamen = HoleSplitterkassettennamen(verteilbereich);

					//Generiere Splitterkassetten
					for (int j = 1; j <= m_AnzahlSESplitter; j++)
					{
						string strSplitterName = "Splitter";

						// If no name can be produced the method stops; splitters created in
						// earlier passes stay in the node.
						if (!ErzeugeNeueBezeichnung(ref strSplitterName, ref listeSplitterkassettenNamen, true))
						{
							if (m_Log != null)
							{
								m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Splittername konnte nicht erzeugt werden!"));
							}

							return false;
						}

						Splitterkassette neueSplitterkassette = new Splitterkassette(m_AnzahlSESplitterAusgaenge);

						neueSplitterkassette.m_Knoten = verteilbereich;
						neueSplitterkassette.m_NAME = strSplitterName;
						neueSplitterkassette.m_HOEHEN_EINHEITEN = m_HoeheSESplitter;
						neueSplitterkassette.m_HERSTELLER = m_VerteilerSplitterHersteller;
						neueSplitterkassette.m_STATUS = Status;

						verteilbereich.FuegeSplitterkassetteHinzu(neueSplitterkassette);

						// Example: three splitters of height 2 add up to 6 SE cassettes.
						iAnzahlSteckplaetzeSE = iAnzahlSteckplaetzeSE + neueSplitterkassette.m_HOEHEN_EINHEITEN;
					}

					// Checked only after all splitters were added, so on failure they remain in
					// the node's list.
					if (iAnzahlSteckplaetzeSE > m_AnzahlSEKassetten)
					{
						if (m_Log != null)
						{
							m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Die Anzahl der Splitterkassetten ist groesser als die Anzahl der SE Kassetten!"));
						}

						return false;
					}
				}

				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.POSITIV, String.Format("        	  Spleissmodul anlegen."));
				}

				//Liste der Spleissmodulnamen erhalten
				List<string> listeSpleissmodulnamen = HoleSpleissmodulnamen(verteilbereich);

				string strName = "Spleißmodul";
				
				// The module name is produced against the node's existing module names; if that
				// fails, the method ends before any module is added.
				if (!ErzeugeNeueBezeichnung(ref strName, ref listeSpleissmodulnamen, false))
				{
					if (m_Log != null)
					{
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Spleissmodulname konnte nicht erzeugt werden!"));
					}

					return false;
				}
				
				// Example: 12 SE cassettes of 12 slots plus 6 SC cassettes of 12 slots give 144 +
				// 72 = 216.
				int iMaxAnzahlSteckplaetze = m_SteckplaetzeProSEKassette * m_AnzahlSEKassetten + m_SteckplaetzeProSCKassette * m_AnzahlSCKassetten;

				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.POSITIV, "        	  Anzahl Steckplaetze: " + iMaxAnzahlSteckplaetze.ToString());
				}

				//Neues Rangierfeld erzeugen
				Rangierfeld NeuesRangierfeld = new Rangierfeld(iMaxAnzahlSteckplaetze);

				NeuesRangierfeld.m_Knoten = verteilbereich;
				NeuesRangierfeld.m_NAME = strName;
				NeuesRangierfeld.m_TYP = "2";
				NeuesRangierfeld.m_HERSTELLER = m_VerteilerSpleissmodulHersteller;
				NeuesRangierfeld.m_EIGENTUEMER = m_Eigentuemer;
				NeuesRangierfeld.m_STATUS = Status;

				// iNrKassetteSE is the physical cassette number running across both sections,
				// while the SE and SC counters restart at 1 for the names; the splitter index,
				// height and output counters track how far splitter seating and output wiring have
				// progressed.
				int iNrKassetteSE = 1;
				int iNrKassetteSECounter = 1;
				int iNrKassetteSCCounter = 1;
				int iNrKassetteFaserSE = 1;
				int iNrKassetteFaserSC = 1;
				int iNrKassetteSplitter = 1;
				int iNrKassetteSplitterHoehe = 1;
				int iNrKassetteSplitterAusgang = 1;
				int iAnzahlSteckplaetzeGesamtSE = m_SteckplaetzeProSEKassette * m_AnzahlSEKassetten;
				int iAnzahlSteckplaetzeGesamtSC = m_SteckplaetzeProSCKassette * m_AnzahlSCKassetten;
				
				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.POSITIV, "        	  Anzahl SE Steckplaetze: " + iAnzahlSteckplaetzeGesamtSE.ToString());
				}
				
				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.POSITIV, "        	  Anzahl SC Steckplaetze: " + iAnzahlSteckplaetzeGesamtSC.ToString());
				}
				
				//Generiere Steckplaetze
				for (int j = 0; j < NeuesRangierfeld.m_Steckplaetze.Count; j++)
				{
					NeuesRangierfeld.m_Steckplaetze[j].m_STATUS = Status;

					// The first m_SteckplaetzeProSEKassette * m_AnzahlSEKassetten slots belong to
					// SE cassettes named "SE n.f"; every later slot falls into the SC section.
					if (j + 1 <= m_SteckplaetzeProSEKassette * m_AnzahlSEKassetten)
					{
						NeuesRangierfeld.m_Steckplaetze[j].m_NR_KASSETTE = iNrKassetteSE.ToString();
						NeuesRangierfeld.m_Steckplaetze[j].m_NR_KASSETTE_FASER = iNrKassetteFaserSE.ToString();
						NeuesRangierfeld.m_Steckplaetze[j].m_NrKassette = iNrKassetteSE;
						NeuesRangierfeld.m_Steckplaetze[j].m_NrKassetteFaser = iNrKassetteFaserSE;
						NeuesRangierfeld.m_Steckplaetze[j].m_NAME_KASSETTE = "SE " + iNrKassetteSECounter.ToString();
						NeuesRangierfeld.m_Steckplaetze[j].m_NAME = "SE " + iNrKassetteSECounter.ToString() + "." + iNrKassetteFaserSE.ToString();

						if (fgSplitterEinbauen)
						{
							// A null splitter list ends the method with false at the first SE
							// slot. Otherwise splitters are seated only in the last
							// iAnzahlSteckplaetzeSE SE cassettes: with 12 SE cassettes and two
							// splitters of height 2, 12 - 4 = 8, so cassettes 9 and 10 hold
							// splitter 1 and cassettes 11 and 12 hold splitter 2, every slot of
							// those cassettes pointing to its splitter.
							if (verteilbereich.m_Splitterkassetten == null)
							{
								if (m_Log != null)
								{
									m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Keine Splitterkassetten vorhanden!"));
								}

								return false;
							}
							else if (verteilbereich.m_Splitterkassetten.Count > 0 && iNrKassetteSECounter > m_AnzahlSEKassetten - iAnzahlSteckplaetzeSE)
							{
								// Guards against the splitter index outrunning the list; the three
								// entries log the cause, the current index and the count.
								if (iNrKassetteSplitter > verteilbereich.m_Splitterkassetten.Count)
								{
									if (m_Log != null)
									{
										m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Anzahl der Splitterkassetten fehlerhaft!"));
									}

									if (m_Log != null)
									{
										m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Aktuelle Splitterkassette: {0}", iNrKassetteSplitter.ToString()));
									}

									if (m_Log != null)
									{
										m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Anzahl Splitterkassetten:  {0}", verteilbereich.m_Splitterkassetten.Count.ToString()));
									}

									return false;
								}

								NeuesRangierfeld.m_Steckplaetze[j].m_ID_SPLITTER = verteilbereich.m_Splitterkassetten[iNrKassetteSplitter - 1].m_ID_GUID;
								NeuesRangierfeld.m_Steckplaetze[j].m_Splitterkassette = verteilbereich.m_Splitterkassetten[iNrKassetteSplitter - 1];
								NeuesRangierfeld.m_Steckplaetze[j].m_fgSplitterkassetteEingebaut = true;
								verteilbereich.m_Splitterkassetten[iNrKassetteSplitter - 1].m_Spleissmodul = NeuesRangierfeld;
								verteilbereich.m_Splitterkassetten[iNrKassetteSplitter - 1].m_fgEingebaut = true;
							}
						}

						if (iNrKassetteFaserSE == m_SteckplaetzeProSEKassette)
						{
							iNrKassetteSE++;
							iNrKassetteSECounter++;
							iNrKassetteFaserSE = 1;
							// The height counter advances once per completed SE cassette inside
							// the splitter area. The code moves to the next splitter once the
							// counter reaches that splitter's m_HOEHEN_EINHEITEN.
							if (iNrKassetteSECounter - 1 > m_AnzahlSEKassetten - iAnzahlSteckplaetzeSE && verteilbereich.m_Splitterkassetten != null && verteilbereich.m_Splitterkassetten.Count > 0)
							{
								if (iNrKassetteSplitterHoehe >= verteilbereich.m_Splitterkassetten[iNrKassetteSplitter - 1].m_HOEHEN_EINHEITEN)
								{
									iNrKassetteSplitter++;
									iNrKassetteSplitterHoehe = 1;
								}
								else
								{
									iNrKassetteSplitterHoehe++;
								}
							}
						}
						else
						{
							iNrKassetteFaserSE++;
						}

						// After the last SE slot the splitter index goes back to 1, so output
						// wiring in the SC section starts again at the first splitter.
						if (j + 1 == m_SteckplaetzeProSEKassette * m_AnzahlSEKassetten)
						{
							iNrKassetteSplitter = 1;
						}
					}
					else
					{
						// SC slots carry on the physical cassette number from the SE section while
						// their names restart at "SC 1"; with 12 SE cassettes the first SC slot is
						// cassette 13, named "SC 1.1".
						NeuesRangierfeld.m_Steckplaetze[j].m_NR_KASSETTE = iNrKassetteSE.ToString();
						NeuesRangierfeld.m_Steckplaetze[j].m_NR_KASSETTE_FASER = iNrKassetteFaserSC.ToString();
						NeuesRangierfeld.m_Steckplaetze[j].m_NrKassette = iNrKassetteSE;
						NeuesRangierfeld.m_Steckplaetze[j].m_NrKassetteFaser = iNrKassetteFaserSC;
						NeuesRangierfeld.m_Steckplaetze[j].m_NAME_KASSETTE = "SC " + iNrKassetteSCCounter.ToString();
						NeuesRangierfeld.m_Steckplaetze[j].m_NAME = "SC " + iNrKassetteSCCounter.ToString() + "." + iNrKassetteFaserSC.ToString();

						// Only the first fiber of each SC cassette takes an output. Outputs are
						// used in order, m_AnzahlSESplitterAusgaenge per splitter before the next
						// splitter, so the SC cassettes must not outnumber all outputs: two
						// splitters with 4 outputs each fill SC 1 to SC 8, and a ninth SC cassette
						// pushes the index past the list, so the method returns false.
						if (fgAusgaengeAuflegen && verteilbereich.m_Splitterkassetten.Count > 0 && iNrKassetteFaserSC == 1)
						{
							if (iNrKassetteSplitter > verteilbereich.m_Splitterkassetten.Count)
							{
								if (m_Log != null)
								{
									m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Anzahl der Splitterkassetten fehlerhaft!"));
								}

								if (m_Log != null)
								{
									m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Aktuelle Splitterkassette: {0}", iNrKassetteSplitter.ToString()));
								}

								if (m_Log != null)
								{
									m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Anzahl Splitterkassetten:  {0}", verteilbereich.m_Splitterkassetten.Count.ToString()));
								}

								return false;
							}

							// The link is set in both directions: the slot's left fiber ID and
							// m_Ausgang point to the output, and the output's m_Steckplatz points
							// back to the slot.
							NeuesRangierfeld.m_Steckplaetze[j].m_ID_FASER_LINKS = verteilbereich.m_Splitterkassetten[iNrKassetteSplitter - 1].m_Ausgaenge[iNrKassetteSplitterAusgang - 1].m_ID_GUID;
							NeuesRangierfeld.m_Steckplaetze[j].m_Ausgang = verteilbereich.m_Splitterkassetten[iNrKassetteSplitter - 1].m_Ausgaenge[iNrKassetteSplitterAusgang - 1];
							verteilbereich.m_Splitterkassetten[iNrKassetteSplitter - 1].m_Ausgaenge[iNrKassetteSplitterAusgang - 1].m_Steckplatz = NeuesRangierfeld.m_Steckplaetze[j];
							NeuesRangierfeld.m_Steckplaetze[j].m_fgFaserLinksAufgelegt = true;
							iNrKassetteSplitterAusgang++;
							if (iNrKassetteSplitterAusgang > m_AnzahlSESplitterAusgaenge)
							{
								iNrKassetteSplitter++;
								iNrKassetteSplitterAusgang = 1;
							}
						}

						// Finishing an SC cassette advances both the physical cassette number and
						// the SC name counter.
						if (iNrKassetteFaserSC == m_SteckplaetzeProSCKassette)
						{
							iNrKassetteSE++;
							iNrKassetteSCCounter++;
							iNrKassetteFaserSC = 1;
						}
						else
						{
							iNrKassetteFaserSC++;
						}
					}
				}

				//LWL Bereich anfuegen
				verteilbereich.m_Rangierfelder.Add(NeuesRangierfeld);
			}
			catch (Exception ausn)
			{
				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Ausnahme:\r\n\r\n{0}\r\n\r\n", ausn.ToString()));
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Wires the node's splitter outputs onto slots of its first patch field only, taking for
		/// each output the first SC slot at fiber 1 that has no output yet. It requires at least
		/// one field and at least one splitter and returns false otherwise. If any slot of the
		/// first field or any output already has a link, the node counts as wired and it returns
		/// true without changes. An output with no free slot logs a warning and sets the warning
		/// and show-log flags, and the loop continues with the next output.
		/// </summary>
		private bool LegeSchachtSplitterausgaengeAuf(Knoten verteilbereich)
		{
			//Anzahl Rangierfelder
			if (verteilbereich.m_Rangierfelder.Count < 1)
			{
				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Kein Spleissmodul vorhanden!"));
				}

				return false;
			}

			//Anzahl Splitter
			if (verteilbereich.m_Splitterkassetten == null)
			{
				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Keine Splitter vorhanden!"));
				}
				return false;
			}
			else if (verteilbereich.m_Splitterkassetten.Count < 1)
			{
				if (m_Log != null)
				{
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, String.Format("      	  Keine Splitter vorhanden!"));
				}
				return false;
			}

			//Wurden schon Ausgaenge aufgelegt?
			foreach (Steckplatz steckplatz in verteilbereich.m_Rangierfelder[0].m_Steckplaetze)
			{
				// A single existing link in the first field is enough to skip all wiring.
				if (steckplatz.m_Ausgang != null)
				{
					if (m_Log != null)
					{
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.POSITIV, String.Format("        	  Ausgaenge wurden schon aufgelegt."));
					}

					return true;
				}
			}

			// Outputs are checked as well, since an output may already point to a slot in a field
			// other than the first.
			foreach (Splitterkassette splitterkassette in verteilbereich.m_Splitterkassetten)
			{
				foreach (Ausgang ausgang in splitterkassette.m_Ausgaenge)
				{
					if (ausgang.m_Steckplatz != null)
					{
						if (m_Log != null)
						{
							m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.POSITIV, String.Format("        	  Ausgaenge wurden schon aufgelegt."));
						}

						return true;
					}
				}
			}

			foreach (Splitterkassette splitterkassette in verteilbereich.m_Splitterkassetten)
			{
				foreach (Ausgang ausgang in splitterkassette.m_Ausgaenge)
				{
					bool fgAusgangAufgelegt = false;

					foreach (Steckplatz steckplatz in verteilbereich.m_Rangierfelder[0].m_Steckplaetze)
					{
						// A slot qualifies when its cassette name contains "SC " ignoring case, it
						// is fiber 1 of that cassette and it has no output yet; because each
						// assigned slot gets m_Ausgang set, the next output moves on to the next
						// free SC cassette.
						if (steckplatz.m_NAME_KASSETTE.ToUpper().Contains("SC ") && steckplatz.m_NrKassetteFaser == 1 && steckplatz.m_Ausgang == null)
						{
							steckplatz.m_ID_FASER_LINKS = ausgang.m_ID_GUID;
							steckplatz.m_fgFaserLinksAufgelegt = true;

							// A slot that already exists also gets m_fgUpdateFaserLinks, since its
							// left fiber ID has just changed; newly created slots don't get this
							// flag.
							if (steckplatz.m_fgVorhanden)
							{
								steckplatz.m_fgUpdateFaserLinks = true;
							}

							steckplatz.m_Ausgang = ausgang;
							ausgang.m_Steckplatz = steckplatz;

							fgAusgangAufgelegt = true;

							// Only when both the splitter and the slot have status m_StatusBestand
							// is the output marked connected and moved to m_StatusPlanung; in
							// every other case the link stays and the output keeps its status.
							if (!(splitterkassette.m_STATUS == m_StatusBestand && steckplatz.m_STATUS == m_StatusBestand))
							{
								break;
							}

							ausgang.m_fgAusgangAngeschlossen = true;
							ausgang.m_STATUS = m_StatusPlanung;

							break;
						}
					}

					// Each output without a free slot writes its own warning entry.
					if (!fgAusgangAufgelegt)
					{
						if (m_Log != null)
						{
							m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, String.Format("      	  Es konnten nicht alle Ausgaenge aufgelegt werden!"));
						}

						m_fgWarnungAufgetreten = true;
						m_fgZeigeLog = true;
					}
				}
			}

			return true;
		}
	}
}
