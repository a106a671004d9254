/*
 * Runs SQL statements inside database transactions, parses numeric strings with sentinel defaults,
 * draws a bordered flat combo box and defines plain data holders for projects, rights groups,
 * views, theme paths, annotation groups and users. Each execution helper begins a transaction and
 * runs one statement, or every entry of m_SQLs in order. On the first failure it rolls back and
 * returns false, except in the tolerant batch variant; otherwise it commits and returns true.
 * Several variants switch the database's error-message output for the duration of the call. The
 * nested classes only carry public fields; some Sicht and Themenpfad constructors generate a new
 * GUID string as their identifier.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
    public partial class RechteVwg
	{
		#region SQL ausführen

		#region SQLs

		#region Transaktion


		/// <summary>
		/// SQLs im Bestand ausführen 
		/// </summary>
		private bool SQLsAusfuehren()	
		{
			// All statements of m_SQLs share one transaction: either every one is committed, or
			// once one fails the whole batch is rolled back and the remaining statements are not
			// run.
			m_DB.TransaktionBeginnen();

			foreach (string s in m_SQLs)
			{
				if (!m_DB.SQLAktion(s))
				{
					m_DB.TransaktionAbbrechen();
					return false;
				}
			}
			m_DB.TransaktionBeenden();
			return true;
		}

		/// <summary>
		/// Same batch logic as the parameterless overload, but against the supplied DBFactory
		/// instead of m_DB; m_SQLs is only read here.
		/// </summary>
		private bool SQLsAusfuehren(SYVELIO.DBFactory db)
		{
			db.TransaktionBeginnen();

			foreach (string s in m_SQLs)
			{
				if (!db.SQLAktion(s))
				{
					db.TransaktionAbbrechen();
					return false;
				}
			}
			db.TransaktionBeenden();
			return true;
		}		

		/// <summary>
		/// Tolerant batch: with fgFehler false, error messages are switched off, failing statements
		/// are skipped, the rest is still committed and the result is true. With fgFehler true it
		/// behaves like the parameterless overload.
		/// </summary>
		private bool SQLsAusfuehren(bool fgFehler)
		{
			m_DB.FehlerMeldungAusgeben = fgFehler;
			m_DB.TransaktionBeginnen();
			foreach (string s in m_SQLs)
			{
				if (!m_DB.SQLAktion(s) )
				{
					// Only a failure with fgFehler set aborts; since fgFehler is then true, the
					// message flag already stands at true and needs no reset before returning.
					if (fgFehler)
					{
						m_DB.TransaktionAbbrechen();
						return false;
					}
				}
			}
			m_DB.TransaktionBeenden();
			// Restores the message output after a tolerant run that switched it off.
			m_DB.FehlerMeldungAusgeben = true;
			return true;
		}

		/// <summary>
		/// Single statement in its own transaction on m_DB, rolled back on failure and committed on
		/// success.
		/// </summary>
		private bool SQLAusfuehren(string sql)
		{
			m_DB.TransaktionBeginnen();
			if (!m_DB.SQLAktion(sql))
			{
				m_DB.TransaktionAbbrechen();
				return false;
			}
			m_DB.TransaktionBeenden();
			return true;
		}
		/// <summary>
		/// Same single-statement logic for a DB instance; the next overload does the same for a
		/// DBFactory.
		/// </summary>
		private bool SQLAusfuehren(SYVELIO.DB db, string sql)
		{
			db.TransaktionBeginnen();
			if (!db.SQLAktion(sql))
			{
				db.TransaktionAbbrechen();
				return false;
			}
			db.TransaktionBeenden();
			return true;
		}

		private bool SQLAusfuehren(SYVELIO.DBFactory db, string sql)
		{
			db.TransaktionBeginnen();
			if (!db.SQLAktion(sql))
			{
				db.TransaktionAbbrechen();
				return false;
			}
			db.TransaktionBeenden();
			return true;
		}

		/// <summary>
		/// Message output follows fgFehler only for this statement and is reset to true on both the
		/// failure and the success path, so later calls on the same db report errors again.
		/// </summary>
		private bool SQLAusfuehren(SYVELIO.DBFactory db, string sql, bool fgFehler)
		{
			db.FehlerMeldungAusgeben = fgFehler;
			db.TransaktionBeginnen();
			if (!db.SQLAktion(sql))
			{
				db.TransaktionAbbrechen();
				db.FehlerMeldungAusgeben = true;
				return false;
			}
			db.TransaktionBeenden();
			db.FehlerMeldungAusgeben = true;
			return true;
		}


		/// <summary>
		/// m_DB counterpart of the DBFactory overload above: error output follows fgFehlerMeldung
		/// during the call and is set back to true afterwards either way.
		/// </summary>
		private bool SQLAusfuehren(string sql, bool fgFehlerMeldung)
		{
			m_DB.FehlerMeldungAusgeben = fgFehlerMeldung;
			m_DB.TransaktionBeginnen();
			if (!m_DB.SQLAktion(sql))
			{
				m_DB.TransaktionAbbrechen();
				m_DB.FehlerMeldungAusgeben = true;
				return false;
			}
			m_DB.TransaktionBeenden();
			m_DB.FehlerMeldungAusgeben = true;
			return true;
		}

		#endregion 

		#region Funktionen

		/// <summary>
		/// Parses s with long.MinValue as the marker for blank input: "  " gives long.MinValue, "
		/// 42 " gives 42. Non-blank text that fails to parse gives 0, because TryParse writes 0 to
		/// l on failure. s must not be null, since Trim is called on it.
		/// </summary>
		private long LongAusString(string s)
		{
			long l = long.MinValue;
			if (!string.IsNullOrEmpty(s.Trim()))
			{
				long.TryParse(s, out l);
			}
			return l;
		}
		/// <summary>
		/// Like the one-argument version but returns Referenz for blank input; unparseable text
		/// still yields 0, e.g. ("", 5) gives 5 and ("x", 5) gives 0.
		/// </summary>
		private long LongAusString(string s, long Referenz)
		{
			long l = Referenz;
			if (!string.IsNullOrEmpty(s.Trim()))
			{
				long.TryParse(s, out l);
			}
			return l;
		}
		/// <summary>
		/// Int counterpart: blank gives int.MinValue, unparseable text gives 0, and a value outside
		/// the int range such as "3000000000" also gives 0.
		/// </summary>
		private int IntAusString(string s)
		{
			int i = int.MinValue;
			if (!string.IsNullOrEmpty(s.Trim()))
			{
				int.TryParse(s, out i);
			}
			return i;
		}

		#endregion

		#endregion

		#endregion

		#region Klassen

		#region CustomComboBox

		/// <summary>
		/// Flat white combo box whose outline is drawn by hand after each paint message.
		/// </summary>
		public class CustomComboBox : ComboBox
		{
			/// <summary>
			/// Win32 message number for WM_PAINT.
			/// </summary>
			private const int WM_PAINT = 0x000F;
			private int buttonWidth = SystemInformation.HorizontalScrollBarArrowWidth;
			public CustomComboBox()
			{
				this.FlatStyle = FlatStyle.Flat;
				this.BackColor = Color.White;
			}

			protected override void WndProc(ref Message m)
			{
				// The base handler paints first, so the border drawn afterwards lies on top of the
				// default flat look instead of being painted over.
				base.WndProc(ref m);
				if (m.Msg == WM_PAINT)
				{
					using (Graphics g = Graphics.FromHwnd(this.Handle))
					{
						using (Pen pen = new Pen(Color.DarkGray))
						{
							// Width - 1 and Height - 1 because DrawRectangle covers one pixel more
							// than the given size, so the full sizes would put the right and
							// bottom edges outside the control.
							g.DrawRectangle(pen, 0, 0,
								this.Width - 1,
								this.Height - 1);
						}
					}
				}
			}
		}

		#endregion

		#region allgemeine Parameter

		public class AllgemeinerParameter
		{
			public string m_Id;
			public string m_Wert;
			public string m_Beschreibung;

			public AllgemeinerParameter(string Id, string Wert, string Beschreibung)
			{
				m_Id = Id;
				m_Wert = Wert;
				m_Beschreibung = Beschreibung;
			}
		}

		#endregion

		#region allgemeine Rechte

		/// <summary>
		/// Both constructors leave no field null; the identifier and group name start empty.
		/// </summary>
		public class AllgemeinesRecht
		{
			public string m_RechteId;
			public string m_RechteName;
			public string m_Bemerkung;
			public string m_GruppenName;

			public AllgemeinesRecht()
			{
				m_RechteName = "";
				m_Bemerkung = "";
				m_RechteId = "";
				m_GruppenName = "";
			}            

			public AllgemeinesRecht(string RechteName, string Bemerkung)
			{
				m_RechteName = RechteName;
				m_Bemerkung = Bemerkung;
				m_RechteId = "";
				m_GruppenName = "";
			}
		}

		#endregion

		#region Projekt

		/// <summary>
		/// Both constructors create the rights group and view lists empty, so items can be added
		/// right away.
		/// </summary>
		public class Projekt
		{
			public string m_ProjektId;
			public string m_ProjektName;
			public string m_Verzeichnis;
			public string m_Beschreibung;
			public string m_Bemerkung;
			public List<Rechtegruppe> m_RechteGruppen;
			public List<Sicht> m_Sichten;

			public Projekt()
			{
				m_ProjektId = "";
				m_ProjektName = "";
				m_Verzeichnis = "";
				m_Beschreibung = "";
				m_Bemerkung = "";
				m_RechteGruppen = new List<Rechtegruppe>();
				m_Sichten = new List<Sicht>();
			}

			public Projekt(string GruppenId, string ProjektName, string Bemerkung, string ProjektId)
			{
				m_ProjektId = ProjektId;
				m_ProjektName = ProjektName;
				m_Verzeichnis = "";
				m_Beschreibung = "";
				m_Bemerkung = Bemerkung;
				m_RechteGruppen = new List<Rechtegruppe>();
				m_Sichten = new List<Sicht>();
			}
		}

		#endregion
		
		/// <summary>
		/// Records which parts of a linked project are included, as separate flags for Sachdaten,
		/// Themen and Sichten.
		/// </summary>
		public class ProjektVerknuepfung
		{
			public string m_ProjektName;
			public string m_ProjektId;
			public bool m_fgSachdatenEingebunden;
			public bool m_fgThemenEingebunden;
			public bool m_fgSichtenEingebunden;	

			public ProjektVerknuepfung(string ProjektName, string ProjektId, bool fgSachdatenEingebunden, bool fgThemenEingebunden, bool fgSichtenEingebunden)
			{
				m_ProjektName = ProjektName;
				m_ProjektId = ProjektId;
				m_fgSachdatenEingebunden = fgSachdatenEingebunden;
				m_fgThemenEingebunden = fgThemenEingebunden;
				m_fgSichtenEingebunden = fgSichtenEingebunden;
			}
		}

		#region Projektparameter

		/// <summary>
		/// No constructor, so all fields start null until assigned.
		/// </summary>
		public class ProjektParameter
		{
			public string m_Id;
			public string m_ParameterId;
			public string m_ProjektId;
			public string m_Wert;
			public string m_Beschreibung;
		}

		#endregion

		#region ProjektBenutzer

		/// <summary>
		/// No constructor, so the string fields start null and m_IstStandartprojekt false.
		/// </summary>
		public class ProjektBenutzer
		{
			public string m_ProjektBenutzerId;
			public string m_ProjektId;
			public string m_BenutzerId;
			public string m_GruppenId;
			public string m_SichtId;
			public bool m_IstStandartprojekt;
			public string m_SichtName;
		}

		#endregion

		#region RechteGruppe

		/// <summary>
		/// Rights group tied to one project through m_ProjektId, with its own view list created
		/// empty.
		/// </summary>
		public class Rechtegruppe
		{
			public string m_GruppenId;
			public string m_GruppenName;
			public string m_Bemerkung;
			public string m_ProjektId;
			public List<Sicht> m_Sichten;

			public Rechtegruppe()
			{
				m_GruppenId = "";
				m_GruppenName = "";
				m_Bemerkung = "";
				m_ProjektId = "";
				m_Sichten = new List<Sicht>();
			}

			public Rechtegruppe(string GruppenId, string GruppenName, string Bemerkung, string ProjektId)
			{
				m_GruppenId = GruppenId;
				m_GruppenName = GruppenName;
				m_Bemerkung = Bemerkung;
				m_ProjektId = ProjektId;
				m_Sichten = new List<Sicht>();
			}

		}

		#endregion

		#region RechtegruppenRechte

		/// <summary>
		/// Links a group to one right by kind, identifier and value; m_ProjektId starts empty in
		/// both constructors.
		/// </summary>
		public class RechtegruppenRecht
		{
			public string m_GruppenId;
			public string m_RechteArt;
			public string m_RechteId;
			public string m_Wert;
			public string m_ProjektId;
			public string m_Recht;

			public RechtegruppenRecht()
			{
				m_GruppenId = "";
				m_RechteArt = "";
				m_RechteId = "";
				m_Wert = "";
				m_ProjektId = "";
			}

			public RechtegruppenRecht(string GruppenId, string RechteArt, string RechteId, string Wert)
			{
				m_GruppenId = GruppenId;
				m_RechteArt = RechteArt;
				m_RechteId = RechteId;
				m_Wert = Wert;
				m_ProjektId = "";
			}

		}

		#endregion

		#region Anmerkungsgruppe

		public class Anmerkungsgruppe
		{
			public string m_GruppenId;
			public string m_GruppenName;
			public string m_Beschreibung;

			public Anmerkungsgruppe()
			{
				m_GruppenId = "";
				m_GruppenName = "";
				m_Beschreibung = "";
			}
		}

		#endregion

		#region Anmerkungsgruppenzuweisung

		/// <summary>
		/// Assigns an annotation group to an object; the constructor taking GruppenId and ObjektId
		/// leaves the assignment id and m_Ebene empty.
		/// </summary>
		public class AnmerkungsgruppenZuweisung
		{
			public string m_ZuweisungId;
			public string m_GruppenId;
			public string m_ObjektId;
			public string m_Ebene;
			public string m_ProjektId;

			public AnmerkungsgruppenZuweisung()
			{
				m_ZuweisungId = "";
				m_GruppenId = "";
				m_ObjektId = "";
				m_Ebene = "";
			}

			public AnmerkungsgruppenZuweisung(string GruppenId, string ObjektId)
			{
				m_ZuweisungId = "";
				m_GruppenId = GruppenId;
				m_ObjektId = ObjektId;
				m_Ebene = "";
			}

		}

		#endregion

		#region Sicht

		/// <summary>
		/// The default constructor leaves m_SichtId empty; the other two create a fresh GUID
		/// string, so each call yields a distinct identifier.
		/// </summary>
		public class Sicht
		{
			public string m_ProjektId;
			public string m_SichtId;
			public string m_SichtName;
			public string m_Pfad;
			public List<Themenpfad> m_Pfade;

			public Sicht()
			{
				m_ProjektId = "";
				m_SichtId = "";
				m_SichtName = "";
				m_Pfad = "";
				m_Pfade = new List<Themenpfad>();
			}

			public Sicht(string SichtName, string ProjektId)
			{
				m_SichtName = SichtName;
				m_ProjektId = ProjektId;
				m_Pfad = "";
				m_SichtId = Guid.NewGuid().ToString();
				m_Pfade = new List<Themenpfad>();
			}

			public Sicht(string SichtName, string ProjektId, string Pfad)
			{
				m_SichtName = SichtName;
				m_ProjektId = ProjektId;
				m_Pfad = Pfad;
				m_SichtId = Guid.NewGuid().ToString();
				m_Pfade = new List<Themenpfad>();
			}

		}

		#endregion

		#region Themenpfad

		/// <summary>
		/// Theme path attached to a view through m_SichtId; constructors given a view identifier
		/// create a new GUID for m_PfadId while m_ProjektId starts empty.
		/// </summary>
		public class Themenpfad
		{
			public string m_SichtId;
			public string m_PfadId;
			public string m_Pfad;
			public string m_ProjektId;

			public Themenpfad()
			{
				m_SichtId = "";
				m_PfadId = "";
				m_Pfad = "";
				m_ProjektId = "";
			}

			public Themenpfad(string SichtId)
			{
				m_SichtId = SichtId;
				m_PfadId = Guid.NewGuid().ToString();
				m_Pfad = "";
				m_ProjektId = "";
			}

			public Themenpfad(string SichtId, string Pfad)
			{
				m_SichtId = SichtId;
				m_PfadId = Guid.NewGuid().ToString();
				m_Pfad = Pfad;
				m_ProjektId = "";
				
			}
		}

		#endregion

		#region Themenstrukur

		/// <summary>
		/// Describes one theme tree entry; the folder and visibility flags are kept as strings, not
		/// bool.
		/// </summary>
		public class Themenstuktur
		{
			public string m_Struktur;
			public string m_Pfad;
			public string m_Name;
			public string m_IstOrdner;
			public string m_IstSichtbar;
			public string m_ProjektId;
			
			public Themenstuktur()
			{
				m_Struktur = "";
				m_Pfad = "";
				m_Name = "";
				m_IstOrdner = "";
				m_IstSichtbar = "";
				m_ProjektId = "";
			}

			public Themenstuktur(string Struktur, string Pfad, string Name, string IstOrdner, string IstSichtbar, string ProjektId)
			{
				m_Struktur = Struktur;
				m_Pfad = Pfad;
				m_Name = Name;
				m_IstOrdner = IstOrdner;
				m_IstSichtbar = IstSichtbar;
				m_ProjektId = ProjektId;
			}

		}

		#endregion

		#region Themenrecht

		/// <summary>
		/// Assigns one right to a group within a project.
		/// </summary>
		public class Themenrecht
		{
			public string m_ProjektId;
			public string m_GruppenId;
			public string m_RechteId;

			public Themenrecht(string ProjektId, string GruppenId, string RechteId)
			{
				m_ProjektId = ProjektId;
				m_GruppenId = GruppenId;
				m_RechteId = RechteId;
			}
		}
        #endregion

        #region Benutzer

        /// <summary>
        /// User record that also holds references to WinForms controls; the empty constructor
        /// leaves every field at its default, so the controls are null until assigned.
        /// </summary>
        public class Benutzer
		{
			public string m_BenutzerId;
			public string m_BenutzerName;
			public string m_PasswortTemp;
			public string m_Passwort;
			public string m_Nachname;
			public string m_Vorname;
			public DateTime m_Geburtsdatum;
			public string m_Firma;
			public string m_Sachbearbeiter;
			public string m_Abteilung;
			public string m_RechtegruppenId;
			public string m_Sicht;
			public string m_EMail;
			public DateTime m_AngelegtAm;
			public CheckBox m_Uebernehmen;
			public ComboBox m_cbRechteGruppe;
			public ComboBox m_cbSicht;
			public CheckBox m_chkStandardprojekt;

			public Benutzer()
			{

			}
		}

		#endregion

		#endregion



		#region Sichten

		#region ViewPfad

		/// <summary>
		/// Pairs a view name and project with a path and a string array for its structure; no
		/// constructor, so all fields start null.
		/// </summary>
		public class ViewPfad
		{
			public string m_View;
			public string m_ProjektId;
			public string m_Pfad;
			public string[] m_Pfadstruktur;
		}
		#endregion
		#region ExpressEbene
		/// <summary>
		/// Project-scoped pair of identifier and name; fields start null.
		/// </summary>
		public class ExpressEbene
		{
			public string m_ProjektId;
			public string m_EbeneId;
			public string m_EbeneName;
		}
        #endregion

		#endregion
    }
}
