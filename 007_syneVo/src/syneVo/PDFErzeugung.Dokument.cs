/*
 * Builds, for one grid row, a list of labelled fields describing an object, and writes it into a
 * Word template that is saved as a PDF in the temp folder. UDVFeldbedingungenLesen loads show/hide
 * conditions for a table into m_Feldbedingungen. ErmittleInformationen creates a new m_UDVObjekt
 * and fills it with header fields taken from the object name and data fields taken from the row's
 * columns. It then resolves photo paths and counts groups, and filters the fields using those
 * conditions and the per-field hide flags. ErzeugePDF opens an invisible Word instance, loads the
 * template, fills it through AbsatzEinfuegen and FormulardatenEinfuegen, saves it as PDF, and in
 * every case closes Word and releases the COM objects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static SYVELIO.Log;
using Microsoft.Office.Interop.Word;
using System.IO;

namespace syneVo
{
	public partial class PDFErzeugung
	{
		#region ### METHODEN ###

		/// <summary>
		/// Returns false only when the configured object column is missing, the object data cannot
		/// be fetched, or the object name comes back empty. A failure to read special fields only
		/// logs a warning, so the method can still return true.
		/// </summary>
		private bool ErmittleInformationen(string Id, DataGridViewRow zeile, ObjektHerkunft herkunft)
		{
			if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "  START:\t- ERMITTLE INFORMATIONEN -");

			// A new object is created on every call so fields from the previous row are not
			// carried over; m_AnzahlKopfdaten counts only the header fields added in this call.
			m_UDVObjekt = new UDVObjekt();
			m_AnzahlKopfdaten = 0;

			string Objektname = "";
			// Header fields are built only when an object column is configured; otherwise the list
			// starts directly with the data fields.
			if (!String.IsNullOrWhiteSpace(m_TabellenInfo.App_ObjektFeld))
			{
				int Index = SpaltenIndex(m_Grid, m_TabellenInfo.App_ObjektFeld);
				if (Index == -1)
				{
					if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Fehler, String.Format("      \t  Spalte '{0}' konnte nicht gefunden werden!", m_TabellenInfo.App_ObjektFeld));
					return false;
				}
				if (m_fgDebug && m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, String.Format("        \t  ObjektFeld: {0}", m_TabellenInfo.App_ObjektFeld));

				// The cell value of the object column is the id handed to ObjektHolen, which is
				// expected to fill m_UDVObjekt.m_ObjektName, checked a few lines below.
				Objektname = zeile.Cells[Index].Value.ToString();
				if (!ObjektHolen(Objektname, herkunft))
				{
					if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Fehler, String.Format("      \t  Objektdaten konnten nicht geholt werden! ObjektId: {0}", Objektname));
					return false;
				}
				if (m_fgDebug && m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, String.Format("        \t  ObjektId: {0}", Objektname));
				if (m_fgDebug && m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, String.Format("        \t  ObjektStruktur: {0}", m_TabellenInfo.App_ObjektStruktur));
				if (m_fgDebug && m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, String.Format("        \t  ObjektTrenner: {0}", m_TabellenInfo.App_ObjektTrenner));
				if (m_fgDebug && m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, String.Format("        \t  ObjektName: {0}", m_UDVObjekt.m_ObjektName));

				if (String.IsNullOrWhiteSpace(m_UDVObjekt.m_ObjektName))
				{
					if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Fehler, String.Format("      \t  Objektname konnte nicht ermittelt werden! ObjektId: {0}", Objektname));
					return false;
				}

				//	**	KOPFDATEN	**

				//	ObjektStruktur und ObjektTrenner angegeben

				if (!String.IsNullOrWhiteSpace(m_TabellenInfo.App_ObjektStruktur) &&
						!String.IsNullOrWhiteSpace(m_TabellenInfo.App_ObjektTrenner))
				{
					// Split treats each character of the separator as its own delimiter. Example:
					// structure "Strasse-Nr" and name "Hauptweg-12" with separator "-" give two
					// header fields, alias "Strasse" with value "Hauptweg" and alias "Nr" with
					// value "12".
					string[] Struktur = m_TabellenInfo.App_ObjektStruktur.Split(m_TabellenInfo.App_ObjektTrenner.ToCharArray());
					string[] Namen = m_UDVObjekt.m_ObjektName.Split(m_TabellenInfo.App_ObjektTrenner.ToCharArray());

					// anz takes the shorter of the two lengths so neither array is read past its
					// end; 3 structure parts against 2 name parts yield 2 header fields and the
					// warning below.
					int anz = Struktur.Length;
					if (Namen.Length < anz)
					{
						anz = Namen.Length;
					}

					if (Struktur.Length != Namen.Length)
					{
						if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Warnung, String.Format("        \t  Objektname stimmt nicht mit der Objektstruktur ueberein! ObjektId: {0}", Objektname));
					}

					for (int i = 0; i < anz; i++)
					{
						UDVFeld Feld = new UDVFeld();
						Feld.m_FeldName = "";
						Feld.m_FeldAlias = Struktur[i];
						Feld.m_FeldGruppe = "";
						Feld.m_FeldWert = Namen[i];
						Feld.m_FeldArt = "Kopfdaten";
						Feld.m_UeberschriftGroesse = (int)m_SchriftGroesseKopfdaten;
						Feld.m_UeberschriftFormat = m_FormatKopfdaten;
						Feld.m_UeberschriftFarbe = m_FarbeKopfdaten;
						Feld.m_PersonenbezogeneDaten = false;
						m_UDVObjekt.m_Felder.Add(Feld);
						m_AnzahlKopfdaten++;
					}
				}

				//	nur ObjektBezeichnung

				else 
				{
					// Without both structure and separator, a single header field pairs the
					// configured object description with the whole object name.
					UDVFeld Feld = new UDVFeld();
					Feld.m_FeldName = "";
					Feld.m_FeldAlias = m_TabellenInfo.App_ObjektBezeichnung;
					Feld.m_FeldGruppe = "";
					Feld.m_FeldWert = m_UDVObjekt.m_ObjektName;
					Feld.m_FeldArt = "Kopfdaten";
					Feld.m_UeberschriftGroesse = (int)m_SchriftGroesseKopfdaten;
					Feld.m_UeberschriftFormat = m_FormatKopfdaten;
					Feld.m_UeberschriftFarbe = m_FarbeKopfdaten;
					Feld.m_PersonenbezogeneDaten = false;
					m_UDVObjekt.m_Felder.Add(Feld);
					m_AnzahlKopfdaten++;
				}
			}

			//	**	FELDBESTIMMUNGEN	**

			if (m_fgDebug && m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, String.Format("        \t  Feldwerte bestimmen"));

			// For each configured field, the first grid column with the same DataPropertyName is
			// handled and the inner loop then breaks, whether or not the field is taken. Each
			// field therefore yields at most one entry, and fields without a column are skipped.
			// The list order follows m_FeldInfoListe, after the header fields.
			for (int k = 0; k < m_FeldInfoListe.Count; k++)
			{
				for (int i = 0; i < m_Grid.Columns.Count; i++)
				{
					if (m_FeldInfoListe[k].FeldName == m_Grid.Columns[i].DataPropertyName)
					{
						// A field is taken only if it is visible in the app or in the PDF, and its
						// control type is none of the seven listed here.
						if ((m_FeldInfoListe[k].App_sichtbar ||
						 	 m_FeldInfoListe[k].App_PDF_sichtbar) &&
								(m_FeldInfoListe[k].App_Steuerelement != "Koordinaten") && 
								(m_FeldInfoListe[k].App_Steuerelement != "Zeiterfassung") &&
								(m_FeldInfoListe[k].App_Steuerelement != "Hierarchiereferenz") &&
								(m_FeldInfoListe[k].App_Steuerelement != "Bezeichnerfeld") &&
								(m_FeldInfoListe[k].App_Steuerelement != "Entfernungsbestimmung") &&
								(m_FeldInfoListe[k].App_Steuerelement != "LetztenWertHolen") &&
								(m_FeldInfoListe[k].App_Steuerelement != "DateiVerknuepfung"))
						{
							if (m_fgDebug && m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, String.Format("        \t  {0}: {1}", m_FeldInfoListe[k].FeldName, zeile.Cells[i].FormattedValue.ToString()));

							UDVFeld Feld = new UDVFeld();
							Feld.m_FeldName = m_FeldInfoListe[k].FeldName;
							// Each App_ setting overrides the general one only when it is not
							// blank.
							Feld.m_FeldAlias = !String.IsNullOrWhiteSpace(m_FeldInfoListe[k].App_FeldAlias) ? m_FeldInfoListe[k].App_FeldAlias : m_FeldInfoListe[k].FeldAlias;
							Feld.m_FeldGruppe = !String.IsNullOrWhiteSpace(m_FeldInfoListe[k].App_FeldGruppe) ? m_FeldInfoListe[k].App_FeldGruppe : m_FeldInfoListe[k].FeldGruppe;
							// A blank or whitespace-only formatted cell value is stored as an
							// empty string.
							Feld.m_FeldWert = !String.IsNullOrWhiteSpace(zeile.Cells[i].FormattedValue.ToString()) ? zeile.Cells[i].FormattedValue.ToString() : "";
							Feld.m_FeldArt = !String.IsNullOrWhiteSpace(m_FeldInfoListe[k].App_Steuerelement) ? m_FeldInfoListe[k].App_Steuerelement : m_FeldInfoListe[k].Steuerelement;
							Feld.m_FeldTyp = m_FeldInfoListe[k].FeldTyp;
							Feld.m_UeberschriftFormat = m_FeldInfoListe[k].App_UeberschriftFormat;
							// The PDF heading size wins when it is greater than 0; otherwise the
							// app heading size is used.
							Feld.m_UeberschriftGroesse = m_FeldInfoListe[k].App_UeberschriftGroessePDF > 0 ? m_FeldInfoListe[k].App_UeberschriftGroessePDF : m_FeldInfoListe[k].App_UeberschriftGroesse;
							Feld.m_UeberschriftFarbe = m_FeldInfoListe[k].App_UeberschriftFarbePDF;
							Feld.m_Zuordnung = !String.IsNullOrWhiteSpace(m_FeldInfoListe[k].App_Zuordnung) ? m_FeldInfoListe[k].App_Zuordnung : "";
							Feld.m_Leerzeichen = m_FeldInfoListe[k].App_LeerzeichenPDF;
							Feld.m_PersonenbezogeneDaten = m_FeldInfoListe[k].PersonenbezogeneDaten;
							Feld.m_Ausblenden = m_FeldInfoListe[k].App_PDF_ausblenden;
							Feld.m_NichtLeer = m_FeldInfoListe[k].App_PDF_NichtLeer;

							// Headings and labels show their description text as the alias when
							// one is set.
							if (m_FeldInfoListe[k].App_Steuerelement == "Überschriftenfeld" || m_FeldInfoListe[k].App_Steuerelement == "Labelfeld")
							{
								if (!String.IsNullOrWhiteSpace(m_FeldInfoListe[k].FeldBeschreibung))
								{
									Feld.m_FeldAlias = m_FeldInfoListe[k].FeldBeschreibung;
								}
							}
							// For Datenfeld types, the first matching entry in m_UDVObjekt.m_Daten
							// replaces the grid value; if none matches, the grid value stays.
							if (m_FeldInfoListe[k].App_Steuerelement == "Datenfeld" || m_FeldInfoListe[k].App_Steuerelement == "DatenfeldOhneÜberschrift")
							{
								foreach (UDVDaten Daten in m_UDVObjekt.m_Daten)
								{
									if (Daten.m_FeldName == Feld.m_FeldName)
									{
										Feld.m_FeldWert = Daten.m_FeldWert;
										break;
									}
								}
							}

							m_UDVObjekt.m_Felder.Add(Feld);
							break;
						}
						else
						{
							break;
						}
					}
				}
			}

			//	Spezialfelder
			if (!SpezialfelderErmitteln(Id, herkunft))
			{
				// Processing continues after this warning with whatever fields were collected so
				// far.
				if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Warnung, String.Format("        \t  Spezialfelder konnten nicht ermittelt werden"));
			}

			//	AnzahlGruppen bestimmen
			List<UDVFeld> tempListe = new List<UDVFeld>();
			// This single pass counts groups, resolves picture paths, and rebuilds the list
			// without empty picture and virtual fields. A group is counted at each change of group
			// name between neighbours, plus one if the first field has a group. Example: groups
			// "", "A", "A", "B", "" give 3.
			for (int i = 0; i < m_UDVObjekt.m_Felder.Count; i++)
			{
				if (i == 0)
				{
					if (!String.IsNullOrWhiteSpace(m_UDVObjekt.m_Felder[i].m_FeldGruppe))
					{
						m_UDVObjekt.m_AnzahlGruppen += 1;
					}
				}
				else if (m_UDVObjekt.m_Felder[i].m_FeldGruppe != m_UDVObjekt.m_Felder[i - 1].m_FeldGruppe)
				{
					m_UDVObjekt.m_AnzahlGruppen += 1;
				}

				//	Fotos
				if (m_UDVObjekt.m_Felder[i].m_FeldArt == "Fotofeld" ||
						m_UDVObjekt.m_Felder[i].m_FeldArt == "FotofeldOhneMediathek" ||
						m_UDVObjekt.m_Felder[i].m_FeldArt == "FotoUndSkizze" ||
						m_UDVObjekt.m_Felder[i].m_FeldArt == "Unterschriftfeld")
				{
					// A mapping that is not an existing file is tried three more ways, in order:
					// relative to the folder of m_MDBParaPfad; with ^Feldname$ placeholders
					// replaced by field values; and with both applied. If none exists, m_Zuordnung
					// stays unchanged. Example: "^Nr$.jpg" with field Nr = "12" becomes "12.jpg".
					if (!String.IsNullOrWhiteSpace(m_UDVObjekt.m_Felder[i].m_Zuordnung) && !File.Exists(m_UDVObjekt.m_Felder[i].m_Zuordnung))
					{
						string vollerPfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_UDVObjekt.m_Felder[i].m_Zuordnung);
						if (File.Exists(vollerPfad))
						{
							m_UDVObjekt.m_Felder[i].m_Zuordnung = vollerPfad;
						}
						else if (m_UDVObjekt.m_Felder[i].m_Zuordnung.Contains("^") && m_UDVObjekt.m_Felder[i].m_Zuordnung.Contains("$"))
						{
							vollerPfad = m_UDVObjekt.m_Felder[i].m_Zuordnung;
							// Placeholders are filled from every field in the current list,
							// including fields this pass later drops.
							foreach (UDVFeld Feld in m_UDVObjekt.m_Felder)
							{
								if (vollerPfad.Contains("^" + Feld.m_FeldName + "$"))
								{
									vollerPfad = vollerPfad.Replace("^" + Feld.m_FeldName + "$", Feld.m_FeldWert);
								}
							}
							if (File.Exists(vollerPfad))
							{
								m_UDVObjekt.m_Felder[i].m_Zuordnung = vollerPfad;
							}
							else
							{
								vollerPfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_UDVObjekt.m_Felder[i].m_Zuordnung);
								foreach (UDVFeld Feld in m_UDVObjekt.m_Felder)
								{
									if (vollerPfad.Contains("^" + Feld.m_FeldName + "$"))
									{
										vollerPfad = vollerPfad.Replace("^" + Feld.m_FeldName + "$", Feld.m_FeldWert);
									}
								}
								if (File.Exists(vollerPfad))
								{
									m_UDVObjekt.m_Felder[i].m_Zuordnung = vollerPfad;
								}
							}
						}
					}

					// A picture or signature field is kept and counted in m_AnzahlFotos if it has
					// a value or its mapping points to an existing file; otherwise it is dropped.
					if (!String.IsNullOrWhiteSpace(m_UDVObjekt.m_Felder[i].m_FeldWert))
					{
						tempListe.Add(m_UDVObjekt.m_Felder[i]);
						m_UDVObjekt.m_AnzahlFotos += 1;
					}
					else if (!String.IsNullOrWhiteSpace(m_UDVObjekt.m_Felder[i].m_Zuordnung) && File.Exists(m_UDVObjekt.m_Felder[i].m_Zuordnung))
					{
						tempListe.Add(m_UDVObjekt.m_Felder[i]);
						m_UDVObjekt.m_AnzahlFotos += 1;
					}
				}
				else if (m_UDVObjekt.m_Felder[i].m_FeldArt == "Virtuell")
				{
					if (!String.IsNullOrWhiteSpace(m_UDVObjekt.m_Felder[i].m_FeldWert))
					{
						// Virtual fields are kept only with a value; all other field types are
						// always kept.
						tempListe.Add(m_UDVObjekt.m_Felder[i]);
					}
				}
				else
				{
					tempListe.Add(m_UDVObjekt.m_Felder[i]);
				}
			}
			// Replacing the list here means the conditions below see only the fields that remain.
			m_UDVObjekt.m_Felder = tempListe;


			//	**	WENN AKTIV: PDF-FELDBEDINGUNGEN AUSWERTEN	**

			if (m_TabellenInfo.App_PDFFeldbedingungenAktiv  && m_Feldbedingungen.Count > 0)
			{
				if (m_fgDebug && m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, String.Format("        \t  Feldbedingungen auswerten"));

				// Each field starts visible. Every condition aimed at it may reassign fgAnzeigen,
				// so the last condition that assigns a value wins. Conditions run in the query's
				// order: table, target, source, type, index.
				List<UDVFeld> Felder = new List<UDVFeld>();

				foreach (UDVFeld Feld in m_UDVObjekt.m_Felder)
				{
					bool fgAnzeigen = true;

					foreach (AppExport.UDVFeldbedingung bedingung in m_Feldbedingungen)
					{
						if (Feld.m_FeldName == bedingung.m_Zielfeld)
						{
							//	Einblenden

							if (bedingung.m_BedingungArt == "Einblenden")
							{
								foreach (UDVFeld FeldAuswertung in m_UDVObjekt.m_Felder)
								{
									if (FeldAuswertung.m_FeldName == bedingung.m_Quellenfeld)
									{
										// Once the source field is found, an Einblenden condition
										// hides the target unless one of the text tests below
										// matches. If the source field is absent, the target keeps
										// its current state. For a WertArt other than "Text", the
										// target stays hidden.
										fgAnzeigen = false;

										if (bedingung.m_WertArt == "Text")
										{
											// Einschliessen "FALSE" means an exact match and
											// "TRUE" means containment of a non-blank bound.
											// Example: with WertOben "Ja", the value "Ja, bedingt"
											// matches only under TRUE.
											if (bedingung.m_WertObenEinschliessen.ToUpper() == "FALSE" && bedingung.m_WertOben == FeldAuswertung.m_FeldWert)
											{
												fgAnzeigen = true;
											}
											else if (bedingung.m_WertObenEinschliessen.ToUpper() == "TRUE" && FeldAuswertung.m_FeldWert.Contains(bedingung.m_WertOben) && !String.IsNullOrWhiteSpace(bedingung.m_WertOben))
											{
												fgAnzeigen = true;
											}
											else if (bedingung.m_WertUntenEinschliessen.ToUpper() == "FALSE" && bedingung.m_WertUnten == FeldAuswertung.m_FeldWert)
											{
												fgAnzeigen = true;
											}
											else if (bedingung.m_WertUntenEinschliessen.ToUpper() == "TRUE" && FeldAuswertung.m_FeldWert.Contains(bedingung.m_WertUnten) && !String.IsNullOrWhiteSpace(bedingung.m_WertUnten))
											{
												fgAnzeigen = true;
											}
										}
									}
								}
							}

							//	Ausblenden

							if (bedingung.m_BedingungArt == "Ausblenden")
							{
								foreach (UDVFeld FeldAuswertung in m_UDVObjekt.m_Felder)
								{
									// Ausblenden is the mirror case: a matching test hides the
									// target, and no match leaves its current state untouched.
									if (FeldAuswertung.m_FeldName == bedingung.m_Quellenfeld)
									{
										if (bedingung.m_WertArt == "Text")
										{
											if (bedingung.m_WertObenEinschliessen.ToUpper() == "FALSE" && bedingung.m_WertOben == FeldAuswertung.m_FeldWert)
											{
												fgAnzeigen = false;
											}
											else if (bedingung.m_WertObenEinschliessen.ToUpper() == "TRUE" && FeldAuswertung.m_FeldWert.Contains(bedingung.m_WertOben) && !String.IsNullOrWhiteSpace(bedingung.m_WertOben))
											{
												fgAnzeigen = false;
											}
											else if (bedingung.m_WertUntenEinschliessen.ToUpper() == "FALSE" && bedingung.m_WertUnten == FeldAuswertung.m_FeldWert)
											{
												fgAnzeigen = false;
											}
											else if (bedingung.m_WertUntenEinschliessen.ToUpper() == "TRUE" && FeldAuswertung.m_FeldWert.Contains(bedingung.m_WertUnten) && !String.IsNullOrWhiteSpace(bedingung.m_WertUnten))
											{
												fgAnzeigen = false;
											}
										}
									}
								}
							}
						}
					}

					if (fgAnzeigen)
					{
						Felder.Add(Feld);
					}
				}
				m_UDVObjekt.m_Felder = Felder;
			}

			//	Ausblenden auswerten

			List<UDVFeld> AuswertungFelder = new List<UDVFeld>();

			// The final filter drops fields flagged m_Ausblenden, as well as fields flagged
			// m_NichtLeer whose value is blank.
			foreach(UDVFeld Feld in m_UDVObjekt.m_Felder)
			{
				if(Feld.m_Ausblenden == false)
				{
					if (Feld.m_NichtLeer == false || (Feld.m_NichtLeer == true && !string.IsNullOrWhiteSpace(Feld.m_FeldWert)))
					{
						AuswertungFelder.Add(Feld);
					}
				}
			}

			m_UDVObjekt.m_Felder = AuswertungFelder;

			if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "  ENDE: \t- ERMITTLE INFORMATIONEN -");
			return true;
		}

		/// <summary>
		/// The list is cleared or created first, so conditions from an earlier table never remain.
		/// It returns true with an empty list when there are no rows, and false when the query
		/// fails or reading throws.
		/// </summary>
		private bool UDVFeldbedingungenLesen(string TabId)
		{
			if (m_Feldbedingungen != null)
			{
				m_Feldbedingungen.Clear();
			}
			else
			{
				m_Feldbedingungen = new List<AppExport.UDVFeldbedingung>();
			}

			// The query joins each assignment to its condition, its source field, that field's
			// table, and its target field, and filters by the source field's table id. Single
			// quotes in the id are doubled so it stays inside the literal.
			string s = @"
SELECT
  t.Id as TabellenId,
  fz.FeldName as Zielfeld,
  fq.FeldName as Quellenfeld,
  b.Art as BedingungArt,
  a.SortierIndex,
  a.WertArt,
  a.WertUnten,
  a.WertUntenEinschliessen,
  a.WertOben,
  a.WertObenEinschliessen,
  a.Farbe
FROM
  (((T_Vwg_App_Feldbedingungen_Zuordnung b
  LEFT JOIN T_Vwg_App_Feldbedingungen a ON a.BedingungId = b.BedingungId)
  LEFT JOIN T_Sachdaten_Felder fq ON fq.Id = b.FeldId)
  LEFT JOIN T_Sachdaten_Tabellen t ON t.Id = fq.TabellenId)
  LEFT JOIN T_Sachdaten_Felder fz ON fz.Id = b.ZielFeldId
WHERE
  t.Id = '" + (TabId ?? "").Replace("'", "''") + @"'
ORDER BY
  1,
  2,
  3,
  4,
  5";

			try
			{
				if (!m_DBPara.SQLAbfrage(s))
				{
					return false;
				}
				if (!m_DBPara.Reader.HasRows)
				{
					m_DBPara.Reader.Close();
					return true;
				}

				while (m_DBPara.Reader.Read())
				{
					AppExport.UDVFeldbedingung AppUDVFeldbedingung = new AppExport.UDVFeldbedingung();
					AppUDVFeldbedingung.m_TabellenId = m_DBPara.Reader["TabellenId"].ToString().Trim();
					AppUDVFeldbedingung.m_Zielfeld = m_DBPara.Reader["Zielfeld"].ToString().Trim();
					AppUDVFeldbedingung.m_Quellenfeld = m_DBPara.Reader["Quellenfeld"].ToString().Trim();
					AppUDVFeldbedingung.m_BedingungArt = m_DBPara.Reader["BedingungArt"].ToString().Trim();
					// A null SortierIndex becomes "" and Convert.ToInt32 throws a FormatException,
					// which the catch below turns into a false result.
					AppUDVFeldbedingung.m_Index = Convert.ToInt32(m_DBPara.Reader["SortierIndex"].ToString().Trim());
					AppUDVFeldbedingung.m_WertArt = m_DBPara.Reader["WertArt"].ToString().Trim();
					AppUDVFeldbedingung.m_WertUnten = m_DBPara.Reader["WertUnten"].ToString().Trim();
					AppUDVFeldbedingung.m_WertUntenEinschliessen = m_DBPara.Reader["WertUntenEinschliessen"].ToString().Trim();
					AppUDVFeldbedingung.m_WertOben = m_DBPara.Reader["WertOben"].ToString().Trim();
					AppUDVFeldbedingung.m_WertObenEinschliessen = m_DBPara.Reader["WertObenEinschliessen"].ToString().Trim();
					AppUDVFeldbedingung.m_Farbe = m_DBPara.Reader["Farbe"].ToString().Trim();
					m_Feldbedingungen.Add(AppUDVFeldbedingung);
				}
				m_DBPara.Reader.Close();
			}
			catch (Exception ex)
			{
				// The reader is closed on the error path as well, just as on both normal paths
				// above.
				if (m_DBPara.Reader != null)
				{
					m_DBPara.Reader.Close();
				}

				if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Lesen der Feldbedingungen! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns false if the template cannot be opened, filling fails or saving throws. On
		/// success it sets m_PDFTempPfad to the saved file.
		/// </summary>
		private bool ErzeugePDF(string Id, bool fgPersonenbezogeneDaten)
		{
			if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "  START:\t- ERZEUGE PDF -");

			//	**	Tempoäre Dateien löschen	**

			FileInfo vorlage = new FileInfo(m_Vorlagendatei);
			// basis is the template name without its extension, e.g. "Bericht.dotx" becomes
			// "Bericht".
			String basis = vorlage.Name.Replace(vorlage.Extension, "");

			// Old files in the temp folder matching basis + ".*" are removed; a file that cannot
			// be deleted only produces a warning.
			string[] files = Directory.GetFiles(Path.GetTempPath(), basis + ".*");
			foreach (string file in files)
			{
				try
				{
					System.IO.File.Delete(file);
				}
				catch (Exception ex)
				{
					if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Warnung, String.Format("        \t  Dokument {0} konnte nicht geloescht werden! Ausnahme:\r\n\r\n{1}\r\n", file, ex.ToString().Trim()));
				}
			}
			//	**	Neues Zieldokument	**

			String fileName;
			if (fgPersonenbezogeneDaten)
			{
				// Example: basis "Bericht" and Id "42" give "Bericht_ID_42_opD.pdf" in the temp
				// folder when personal data is included, and "Bericht_ID_42.pdf" otherwise.
				// GetTempPath ends with a separator, so plain concatenation works.
				fileName = String.Format("{0}{1}_ID_{2}_opD.pdf", Path.GetTempPath(), basis, Id);
			}
			else
			{
				fileName = String.Format("{0}{1}_ID_{2}.pdf", Path.GetTempPath(), basis, Id);
			}

			try
			{
				//	Wordanwendung
				if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "        \t  Word Applikation oeffnen");
				// A new invisible Word instance is created for every call and is closed in the
				// finally block.
				m_WordApplikation = new ApplicationClass();
				m_WordApplikation.Visible = false;

				//	Vorlage
				m_objTemplateFile = m_Vorlagendatei;

				try
				{
					if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "        \t  Vorlage ueber absoluten Pfad laden");
					// The template path is first used as given. If Add throws, it is combined with
					// the folder of m_MDBParaPfad; Path.Combine returns the second part unchanged
					// when that part is absolute.
					m_WordDokument = m_WordApplikation.Documents.Add(ref m_objTemplateFile, ref m_objMissing, ref m_objMissing, ref m_objMissing);
				}
				catch (Exception)
				{
					String pdfVorlageOrig = m_Vorlagendatei;
					FileInfo mdiPara = new FileInfo(m_MDBParaPfad);
					// m_Vorlagendatei is overwritten with the combined path, so the change
					// persists beyond this call.
					m_Vorlagendatei = Path.Combine(mdiPara.DirectoryName, pdfVorlageOrig);
					m_objTemplateFile = m_Vorlagendatei;

					try
					{
						if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "        \t  Vorlage ueber relativen Pfad laden");
						m_WordDokument = m_WordApplikation.Documents.Add(ref m_objTemplateFile, ref m_objMissing, ref m_objMissing, ref m_objMissing);
					}
					catch (Exception ex)
					{
						if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Oeffnen der Vorlagendatei! Datei: '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}\r\n", m_Vorlagendatei, ex.ToString().Trim()));
						// m_fgZeigeLog marks that the log should be shown. The return still passes
						// through the finally block, so Word is closed.
						m_fgZeigeLog = true;
						return false;
					}
				}

				//	Felder einfügen
				if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "        \t  Dokument fuellen");
				// The paragraph is inserted before the form data; if either step fails, nothing is
				// saved.
				if (!AbsatzEinfuegen())
				{
					if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Einfuegen des Absatzes!"));
					return false;
				}

				if (!FormulardatenEinfuegen(fgPersonenbezogeneDaten))
				{
					if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Einfuegen der Formulardaten!"));
					return false;
				}

				//	Dokument als PDF speichern
				m_objSaveAsFile = fileName;
				// Saving with wdFormatPDF exports the filled document to fileName as a PDF.
				m_objFileFormat = WdSaveFormat.wdFormatPDF;
				if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "        \t  Dokument speichern");
				m_WordDokument.SaveAs(ref m_objSaveAsFile, ref m_objFileFormat, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing);
			}
			catch (Exception ex)
			{
				if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Erstellen des PDFs! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString().Trim()));
				m_fgZeigeLog = true;
				return false;
			}
			finally
			{
				if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "        \t  Dokument schließen");
				// Passing m_objFalse as the SaveChanges argument closes the document without
				// saving changes to it. Word is then quit, and the COM objects are released from
				// the narrowest up to the application.
				if (m_WordDokument != null) m_WordDokument.Close(ref m_objFalse, ref m_objMissing, ref m_objMissing);

				if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "        \t  Anwendung beenden");
				if (m_WordApplikation != null) m_WordApplikation.Quit(ref m_objMissing, ref m_objMissing, ref m_objMissing);

				//	Objekte freigeben
				if (m_WordParagraph != null) SYVELIO.Allgemein.ComObjektFreigeben(m_WordParagraph);
				if (m_WordTabelle != null) SYVELIO.Allgemein.ComObjektFreigeben(m_WordTabelle);
				if (m_WordRangePara != null) SYVELIO.Allgemein.ComObjektFreigeben(m_WordRangePara);
				if (m_WordRange != null) SYVELIO.Allgemein.ComObjektFreigeben(m_WordRange);
				if (m_WordDokument != null) SYVELIO.Allgemein.ComObjektFreigeben(m_WordDokument);
				if (m_WordApplikation != null) SYVELIO.Allgemein.ComObjektFreigeben(m_WordApplikation);
			}

			// m_objSaveAsFile still holds fileName here, since this line is reached only after a
			// successful save.
			m_PDFTempPfad = m_objSaveAsFile.ToString();

			if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Information, "  ENDE: \t- ERZEUGE PDF -");
			return true;
		}
        #endregion
    }
}
