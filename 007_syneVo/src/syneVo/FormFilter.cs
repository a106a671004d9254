/*
 * Builds a list of filter conditions for the table the main form is showing and saves it back into
 * the main form's filter map. On load, captions are translated, a reverse map from translated
 * operator text to internal operator keys is built, the stored filter for the current table id is
 * shown as list rows, and the field combo is filled recursively from field metadata and its
 * sub-tables. Choosing a field reloads the operators for its type, choosing an operator enables or
 * disables the value box, and the add and union buttons append rows. When the form closes with any
 * result other than Cancel, FilterDefAufbauen turns the rows back into a FilterDefinition. The
 * main form must be passed to the constructor, and the m_Vorwahl fields must be set before the
 * form loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Data.Common;

using SYVELIO;
using cvBRIDETEC;

namespace syneVo
{
	/// <summary>
	/// Formular zum Erstellen einer Filterdefinition
	/// </summary>
	public partial class FormFilter: Form
	{
		/// <summary>
		/// Source of the translator, the parameter databases, the current table info and the filter
		/// map. It must be non-null when the constructor runs, because SetzeSchriftgroessen reads
		/// its Font right away.
		/// </summary>
		public FormHaupt m_FormHaupt;

		/// <summary>
		/// Set to true only in FormClosing, when the list is empty and the result is not Cancel. In
		/// that case the filter map is left unchanged, so the caller has to read this flag to know
		/// the filter should be turned off.
		/// </summary>
		public bool m_FilterDeaktivieren;

		/// <summary>
		/// Preselections are applied at the end of Load. The alias is compared with
		/// FilterFeldInfo.FeldAlias, the operator with the displayed (translated) operator text,
		/// and the value is copied as given. An empty string means no preselection.
		/// </summary>
		public string m_VorwahlFeldAlias = "";
		public string m_VorwahlOperator = "";
		public string m_VorwahlWert = "";

		/// <summary>
		/// Copied from the main form in Load. TabFelderErmitteln and GibFeldInfo run their metadata
		/// queries through it and read its shared Reader.
		/// </summary>
		DB m_DBPara;
		Dolmetscher m_Dol;

		/// <summary>
		/// Text of the header rows in the field combo. These rows are created without IstOrdner =
		/// false, so the selection handler skips them.
		/// </summary>
		private string m_Trenner = "--------------------------------------------------------------------";
		/// <summary>
		/// Added to cbOperator with one to five trailing spaces, so each separator is a different
		/// item string. cbOperator_SelectedIndexChanged trims the text and compares it with this
		/// value to skip separators.
		/// </summary>
		private string m_TrennerOperatoren = "----------------------------------";

		/// <summary>
		/// Maps translated display text back to the internal German operator key, for example the
		/// translation of "gleich" to "gleich". Text that is not in the map is used unchanged. If
		/// two keys translate to the same text, the later assignment overwrites the earlier one.
		/// </summary>
		Dictionary<string, string> m_Ueb = new Dictionary<string, string>();

		public FormFilter(FormHaupt formHaupt)
		{
			// initialisiere Komponenten
			InitializeComponent();
			m_FormHaupt = formHaupt;
			// Must run after InitializeComponent, because it writes to the combo controls that
			// method creates.
			SetzeSchriftgroessen();
		}


		/// <summary>
		/// The DevExpress combos keep a separate appearance font for their drop-down lists, so both
		/// the editor font and the drop-down font are set to the main form's font.
		/// </summary>
		void SetzeSchriftgroessen()
		{
			Font = m_FormHaupt.Font;
			cbFeldname.Font = Font;
			cbFeldname.Properties.AppearanceDropDown.Font = Font;
			cbOperator.Font = Font;
			cbOperator.Properties.AppearanceDropDown.Font = Font;
		}

		/// <summary>
		/// Eventhandler Formularaufbau
		/// </summary>
		void FormFilter_Load(object sender, EventArgs e)
		{
			pictureBox1.Visible = false;

			m_Dol = m_FormHaupt.m_Dol;
			// The designer text of each caption is passed to Ueb as the text to translate.
			// Translation therefore happens once, each time the form loads.
			Text = m_Dol.Ueb("UDV", Text);
			groupBox1.Text = m_Dol.Ueb("UDV", groupBox1.Text);
			lblFeldName.Text = m_Dol.Ueb("UDV", lblFeldName.Text);
			lblOperator.Text = m_Dol.Ueb("UDV", lblOperator.Text);
			lblWert.Text = m_Dol.Ueb("UDV", lblWert.Text);
			bnAbbrechen.Text = m_FormHaupt.m_Dol.Ueb("UDV", bnAbbrechen.Text);
			foreach (ColumnHeader c in listView1.Columns)
			{
				c.Text = m_Dol.Ueb("UDV", c.Text);
			}

			// Uebersetzungdictionary aufbauen
			m_Ueb[m_Dol.Ueb("UDV", "beginnt mit")] = "beginnt mit";
			m_Ueb[m_Dol.Ueb("UDV", "beginnt nicht mit")] = "beginnt nicht mit";
			m_Ueb[m_Dol.Ueb("UDV", "endet mit")] = "endet mit";
			m_Ueb[m_Dol.Ueb("UDV", "endet nicht mit")] = "endet nicht mit";
			m_Ueb[m_Dol.Ueb("UDV", "enthält")] = "enthält";
			m_Ueb[m_Dol.Ueb("UDV", "enthält nicht")] = "enthält nicht";
			m_Ueb[m_Dol.Ueb("UDV", "enthalten in")] = "enthalten in";
			m_Ueb[m_Dol.Ueb("UDV", "nicht enthalten in")] = "nicht enthalten in";
			m_Ueb[m_Dol.Ueb("UDV", "gleich")] = "gleich";
			m_Ueb[m_Dol.Ueb("UDV", "ungleich")] = "ungleich";
			m_Ueb[m_Dol.Ueb("UDV", "kleiner")] = "kleiner";
			m_Ueb[m_Dol.Ueb("UDV", "größer")] = "größer";
			m_Ueb[m_Dol.Ueb("UDV", "kleiner gleich")] = "kleiner gleich";
			m_Ueb[m_Dol.Ueb("UDV", "größer gleich")] = "größer gleich";
			m_Ueb[m_Dol.Ueb("UDV", "ist leer")] = "ist leer";
			m_Ueb[m_Dol.Ueb("UDV", "ist nicht leer")] = "ist nicht leer";
			// The union operator is shown wrapped in "* … *", both in rows loaded here and in rows
			// added by bnVereinigen_Click. This key is built the same way, so those rows map back
			// to "vereinigen".
			m_Ueb["* " + m_Dol.Ueb("UDV", "vereinigen") + " *"] = "vereinigen";
			m_Ueb[m_Dol.Ueb("UDV", "wie regulärer Ausdruck")] = "wie regulärer Ausdruck";
			m_Ueb[m_Dol.Ueb("UDV", "nicht wie regulärer Ausdruck")] = "nicht wie regulärer Ausdruck";
			// The date-range entries are operators that take no value.
			// cbOperator_SelectedIndexChanged and bnHinzu_Click check for them by name.
			m_Ueb[m_Dol.Ueb("UDV", "Morgen")] = "Morgen";
			m_Ueb[m_Dol.Ueb("UDV", "Heute")] = "Heute";
			m_Ueb[m_Dol.Ueb("UDV", "Gestern")] = "Gestern";
			m_Ueb[m_Dol.Ueb("UDV", "Nächste Woche")] = "Nächste Woche";
			m_Ueb[m_Dol.Ueb("UDV", "Diese Woche")] = "Diese Woche";
			m_Ueb[m_Dol.Ueb("UDV", "Letzte Woche")] = "Letzte Woche";
			m_Ueb[m_Dol.Ueb("UDV", "Nächsten Monat")] = "Nächsten Monat";
			m_Ueb[m_Dol.Ueb("UDV", "Diesen Monat")] = "Diesen Monat";
			m_Ueb[m_Dol.Ueb("UDV", "Letzten Monat")] = "Letzten Monat";
			m_Ueb[m_Dol.Ueb("UDV", "Nächstes Quartal")] = "Nächstes Quartal";
			m_Ueb[m_Dol.Ueb("UDV", "Dieses Quartal")] = "Dieses Quartal";
			m_Ueb[m_Dol.Ueb("UDV", "Letztes Quartal")] = "Letztes Quartal";
			m_Ueb[m_Dol.Ueb("UDV", "Nächstes Jahr")] = "Nächstes Jahr";
			m_Ueb[m_Dol.Ueb("UDV", "Dieses Jahr")] = "Dieses Jahr";
			m_Ueb[m_Dol.Ueb("UDV", "Letztes Jahr")] = "Letztes Jahr";


			// Restores the stored window position. FormClosing writes it back unless the form was
			// cancelled.
			DiensteAllgemein.FormPositionLesen(this, m_FormHaupt.m_DBParaKunde);

			m_DBPara = m_FormHaupt.m_DBPara;

			listView1.Items.Clear();

			//***
			// Filterbedingungen anzeigen
			if(m_FormHaupt.m_MapFilterDefinitionen.ContainsKey(m_FormHaupt.m_TabellenInfo.Id))
			{
				// Looked up by the current table id. The value is cast because the map holds
				// untyped values.
				FilterDefinition aktFilter = (FilterDefinition)m_FormHaupt.m_MapFilterDefinitionen[m_FormHaupt.m_TabellenInfo.Id];

				// A predefined filter is shown as a row with image index 1. FilterDefAufbauen
				// recognizes it by that index and reads the predefined id back from the Tag as a
				// string.
				if (aktFilter!=null && aktFilter.m_FilterVordefId != "")
				{
					string fvBez = "";
					string fvInfo = "";
					// FilterVordefInfo fills the description through the ref parameters. Only
					// fvBez is shown, as the row's value.
					m_FormHaupt.FilterVordefInfo(aktFilter.m_FilterVordefId, ref fvBez, ref fvInfo);

					ListViewItem listViewItem = new ListViewItem();
					listViewItem.Tag = aktFilter.m_FilterVordefId;
					listViewItem.ImageIndex = 1;
					listViewItem.Text = m_Dol.Ueb("UDV", "vordefinierter Filter");
					listViewItem.SubItems.Add(m_Dol.Ueb("UDV", "gleich"));
					listViewItem.SubItems.Add(fvBez);
					listView1.Items.Add(listViewItem);
				}

				foreach (FilterBedingung fb in aktFilter.m_FilterBedingungen)
				{
					ListViewItem listViewItem = new ListViewItem();
					listViewItem.ImageIndex = 0;
					listViewItem.Text = fb.FeldName;
					// FilterDefAufbauen later casts this Tag back to FeldInfo.
					listViewItem.Tag = fb.FI;
					// A stored operator that contains "vereinigen" (case-insensitive) marks a
					// union separator. It is shown with the star-wrapped translated text and image
					// 2. Any other operator is translated with the one-argument Ueb and gets image
					// 0.
					bool istTrenner = Regex.IsMatch(fb.Operator, "vereinigen", RegexOptions.IgnoreCase);
					listViewItem.SubItems.Add(istTrenner ? "* " + m_Dol.Ueb("UDV", "vereinigen") + " *" : m_Dol.Ueb(fb.Operator));
					listViewItem.SubItems.Add(fb.WertBereinigt);
					if (istTrenner)
					{
						listViewItem.ImageIndex = 2;
					}
					else
					{
						listViewItem.ImageIndex = 0;
					}
					listView1.Items.Add(listViewItem);
				}
				// Columns are sized to their content after all rows are added, so the resize runs
				// only once.
				listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
			}

			//*** Feldnamen auslesen und in Feldnamenliste aufnehmen
			cbFeldname.SelectedIndexChanged -= new EventHandler(cbFeldname_SelectedIndexChanged);
			// The handler is detached while the combo is filled and reattached before the
			// preselection. Setting SelectedItem below then fires it, which loads the operators
			// for the chosen field. The call uses Stufe 1 with no parent path and no prefix, which
			// marks the top table.
			TabFelderErmitteln(m_FormHaupt.m_TabellenInfo.Id, "", "", 1);
			cbFeldname.SelectedIndexChanged += new EventHandler(cbFeldname_SelectedIndexChanged);

			// Einstellungen setzen
			if(m_VorwahlFeldAlias != "")
			{
				// The first field whose alias matches is selected. If none matches, the combo
				// keeps whatever selection it had.
				foreach (FilterFeldInfo fi in cbFeldname.Properties.Items)
				{
					if(fi.FeldAlias == m_VorwahlFeldAlias)
					{
						cbFeldname.SelectedItem = fi;
						break;
					}
				}
			}
			else
			{
				// Without a preselection, the first real field is chosen, skipping header, blank
				// and group rows.
				foreach (FilterFeldInfo fi in cbFeldname.Properties.Items)
				{
					if(fi.IstOrdner == false)
					{
						cbFeldname.SelectedItem = fi;
						break;
					}
				}
			}

			if(m_VorwahlOperator != "")
			{
				// The index is counted by hand because Items is enumerated as plain strings. This
				// step runs after the field selection, because the field handler rebuilds the
				// operator list and selects index 0.
				int cnt = -1;
				foreach (string s in cbOperator.Properties.Items)
				{
					cnt ++;
					if(s == m_VorwahlOperator)
					{
						cbOperator.SelectedIndex = cnt;
						break;
					}
				}
			}

			if(m_VorwahlWert != "")
			{
				// The value is set last, because both the field handler and the no-value operators
				// clear tbWert.
				tbWert.Text = m_VorwahlWert;
			}

			// A new ToolTip instance is created for each button, and each one shows as a balloon.
			ToolTip tt = new ToolTip();
			tt.IsBalloon = true;
			tt.SetToolTip(bnAuswahl, m_Dol.Ueb("UDV", "vorhandene Werte aus Datenbank wählen"));

			tt = new ToolTip();
			tt.IsBalloon = true;
			tt.SetToolTip(bnHinZu, m_Dol.Ueb("UDV", "Bedingung der Liste hinzufügen (Alt+Pfeil runter)"));

			tt = new ToolTip();
			tt.IsBalloon = true;
			tt.SetToolTip(bnVereinigen, m_Dol.Ueb("UDV", "Oder-Bedingung hinzufügen"));

			tt = new ToolTip();
			tt.IsBalloon = true;
			tt.SetToolTip(bnLoeschen, m_Dol.Ueb("UDV", "selektierte Bedingungen aus Liste löschen (Entf)"));
		}

		/// <summary>
		/// Appends one block to the field combo for the given table: an optional blank row, a
		/// header of separator, table path and separator, a heading for each field group, then an
		/// entry for each visible field. It then finds the table's sub-tables and calls itself for
		/// each with Stufe + 1. For example, a top table named Kunden gets the header " Kunden",
		/// and its child Auftraege gets "  Kunden &gt; Auftraege".
		/// </summary>
		void TabFelderErmitteln(string TabIdEin, string TabBezMutter, string BezEin, int Stufe)
		{
			List<string> tabIds = new List<string>();
			List<string> tabBez = new List<string>();
			string tabBezMutter = "";
			// Single quotes are doubled because the id is placed inside SQL string literals.
			string tabIdSql = (TabIdEin ?? "").Replace("'", "''");

			var sql = $"SELECT t.Id as TabId, t.titel, t.Bezeichner, f.id, f.FeldGruppe, f.FeldAlias, f.FeldName FROM T_Sachdaten_Felder f, T_Sachdaten_Tabellen t WHERE t.Id = f.TabellenId AND f.TabellenId = '{tabIdSql}' AND f.sichtbar = true ORDER BY f.FeldGruppe, f.FeldIndex";
			// In the basic version, fields flagged UnsichtbarBasisversion are left out as well.
			if (m_FormHaupt.m_fgBasisVersion)
				sql = $"SELECT t.Id as TabId, t.titel, t.Bezeichner, f.id, f.FeldGruppe, f.FeldAlias, f.FeldName FROM T_Sachdaten_Felder f, T_Sachdaten_Tabellen t WHERE t.Id = f.TabellenId AND f.TabellenId = '{tabIdSql}' AND f.sichtbar = true AND NOT f.UnsichtbarBasisversion = true ORDER BY f.FeldGruppe, f.FeldIndex";
			// If the query fails, the method returns before looking for sub-tables, so no deeper
			// levels are added.
			if (!m_DBPara.SQLAbfrage(sql))
				return;

			// Rows come sorted by FeldGruppe, so recording each group the first time it appears
			// yields exactly one heading per group, placed above its first field.
			Dictionary<string, bool> dicFeldGruppen = new Dictionary<string, bool>();

			// Felder aus Tabelle lesen
			bool fgErsterTab = false;
			FilterFeldInfo fi = null;
			while (m_DBPara.Reader.Read())
			{
				// Values are trimmed because the combo text and the alias comparisons use exact
				// string equality.
				string tabId = m_DBPara.Reader["TabId"].ToString().Trim();
				string tabBezEigen = m_DBPara.Reader["Bezeichner"].ToString().Trim();
				string feldGruppe = m_DBPara.Reader["FeldGruppe"].ToString().Trim();
				string feldAlias = m_DBPara.Reader["FeldAlias"].ToString().Trim();
				string feldName = m_DBPara.Reader["FeldName"].ToString().Trim();
				string feldId = m_DBPara.Reader["Id"].ToString();

				// An empty alias falls back to the field name, so each entry has display text.
				if (feldAlias == "")
					feldAlias = feldName;

				// Muttertabelle in erste Zeile ausgeben
				if (fgErsterTab == false)
				{
					// vor den erweiterten Tabellen leerzeile ausgeben
					if (Stufe != 1)
					{
						fi = new FilterFeldInfo("");
						cbFeldname.Properties.Items.Add(fi);
					}
					// Zeilen mit Ordnernamen
					fi = new FilterFeldInfo(m_Trenner);
					cbFeldname.Properties.Items.Add(fi);

					// The path is built only when the first field row is read. If a table has no
					// visible fields, tabBezMutter stays "", and its sub-tables show only their
					// own name in the header.
					if (TabBezMutter == "")
						tabBezMutter = " " + tabBezEigen;
					else
						tabBezMutter = " " + TabBezMutter + " > " + tabBezEigen;

					fi = new FilterFeldInfo(tabBezMutter);
					cbFeldname.Properties.Items.Add(fi);

					fi = new FilterFeldInfo(m_Trenner);
					cbFeldname.Properties.Items.Add(fi);
					fgErsterTab = true;
				}



				// Feldgruppen-Überschrift
				
				if (!dicFeldGruppen.ContainsKey(feldGruppe))
				{
					dicFeldGruppen[feldGruppe] = true;
					
					// leerzeile vor Feldgruppenzeile
					if (dicFeldGruppen.Count != 1)
					{
						fi = new FilterFeldInfo("");
						cbFeldname.Properties.Items.Add(fi);
					}
					// A leading two-digit prefix with a dash is replaced by two spaces. For
					// example, "03-Adresse" becomes "  Adresse".
					feldGruppe = Regex.Replace(feldGruppe, @"^\d\d-", "  ");
					fi = new FilterFeldInfo(feldGruppe);
					cbFeldname.Properties.Items.Add(fi);
				}

				// Feldnamen ausgeben
				string s = BezEin + " > " + feldAlias;
				if (feldAlias == "")
					s = BezEin + " > " + feldName;

				// bestimmen, um wieviel tiefe Mutterdadei eingerueckt werden soll
				string einrueck = "";
				// The marker gets Stufe − 1 '>' characters. For example, at Stufe 3 with BezEin
				// "Positionen" and alias "Menge", "Positionen > Menge" becomes "Positionen >>
				// Menge". Top-level fields (BezEin "") show only the alias.
				for (int i = 1; i < Stufe; i++)
					einrueck += ">";
				s = s.Replace(" > ", " " + einrueck + " ");

				if (BezEin == "")
				{
					s = feldAlias;
					if (s == "")
						s = feldName;
				}

				// FeldBez is the text later used for list rows and for the double-click lookup.
				// FeldId is what GibFeldInfo queries. TabId is used by bnAuswahl_Click. IstOrdner
				// = false marks the entry as selectable.
				FilterFeldInfo fie = new FilterFeldInfo(s);
				fie.FeldTitel= "    - "+ feldAlias;
				fie.FeldAlias= feldAlias;
				fie.FeldBez = s;
				fie.FeldId= Convert.ToInt32(feldId);
				fie.TabId = tabId;
				fie.TabStufe = Stufe;
				fie.IstOrdner = false;
				cbFeldname.Properties.Items.Add(fie);
			}

			// The reader is closed before the sub-table query reuses m_DBPara.
			m_DBPara.Reader.Close();

			//***
			// bestimme die IDs der Untertabellen der gewählten Tabelle
			// in 1. Tabellenstufe werden die zu erweiternden Tabellen aus der Tabelle T_Sachdaten_Tabellen ermittelt
			// bei Untertabellen (erweiterte Tabellen (also: beim Aufruf der Prozedur innerhalb der Prozedur selbst si 2.+x-ter Ebene)), 
			// werden die Untertabellen aus der Tabelle T_Untertabellen_Referenzen ermittelt
			// hat die aktuelle Tabelle irgendwelche erweiterten Tabellen ?
			sql = $@"SELECT Id, Bezeichner FROM T_Sachdaten_Tabellen WHERE MutterId = '{tabIdSql}' UNION ALL 
SELECT  
 t.Id, t.Bezeichner 
FROM 
`T_Sachdaten_Tabellen` t, 
T_Untertabellen_Referenzen ur 
WHERE  
ur.id_MutterTabelle = '{tabIdSql}'   
AND ur.id_Untertabelle = t.id 
ORDER BY 1";
			// Combines direct child tables (MutterId) with tables linked through
			// T_Untertabellen_Referenzen. The result is ordered by Id.
			if (!m_DBPara.SQLAbfrage(sql))
				return;

			// List und nicht Array, da keine von vorneherein begrenzte Anzahl von Tabellen zu erweitern sind
			while (m_DBPara.Reader.Read())
			{
				string tabId = m_DBPara.Reader["Id"].ToString();
				string tabBezEigen = m_DBPara.Reader["Bezeichner"].ToString();

				// All ids are collected and the reader is closed before recursing, because each
				// recursive call runs its own queries on the same m_DBPara reader.
				tabIds.Add(tabId);
				tabBez.Add(tabBezEigen);

			}
			m_DBPara.Reader.Close();
			for (int i = 0; i < tabIds.Count; i++)
			{
				string tabId = tabIds[i];
				string tabBezEigen = tabBez[i];
				// tabBezMutter passes this table's full path down, so headers show the whole chain
				// of tables.
				TabFelderErmitteln(tabId, tabBezMutter, tabBezEigen, Stufe + 1);
			}
		}

		/// <summary>
		/// Eventhandler Feldliste geändert
		/// setzt Operatoren
		/// </summary>
		void cbFeldname_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Reloads the operator list for the chosen field and clears the value.
			FilterFeldInfo fi = cbFeldname.SelectedItem as FilterFeldInfo;
			//** nur Felder auswählen
			if (fi == null || fi.IstOrdner) {
				// Selecting a header or group row moves on to the next index. That fires this
				// handler again, so runs of header rows are skipped until a field is reached. On
				// the last item, or with no selection, the operators are cleared and adding is
				// disabled.
				if (fi != null && cbFeldname.SelectedIndex < cbFeldname.Properties.Items.Count - 1)
				{
					cbFeldname.SelectedIndex += 1;
					return;
				}
				cbOperator.Properties.Items.Clear();
				bnHinZu.Enabled = false;
				return;
			}

			cbOperator.Properties.Items.Clear();
			tbWert.Text = "";

			// Field metadata is read fresh from the database on each selection, and the field type
			// is taken from it.
			FeldInfo feldInfo = GibFeldInfo(fi.FeldId.ToString());
			if (feldInfo == null)
			{
				bnHinZu.Enabled = false;
				return;
			}

			bnHinZu.Enabled = true;

			if (feldInfo.Referenz_SQL != "")
			{
				// Operatoren von FeldTyp 'Object' werden bei Referenzfeldern verwendet
				feldInfo.FeldTyp = "String";
			}

			// Operatoren eintragen
			switch (feldInfo.FeldTyp)
			{
				// Operators are chosen by FeldTyp. Types not matched here fall into the default
				// branch, which accepts numeric types only.
				case "Boolean":
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "gleich"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ist leer"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ist nicht leer"));
					break;
				case "String":
				case "Object":
				case "Uri":
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "beginnt mit"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "beginnt nicht mit"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "endet mit"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "endet nicht mit"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "enthält"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "enthält nicht"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "enthalten in"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "nicht enthalten in"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "gleich"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ungleich"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "kleiner"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "größer"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "kleiner gleich"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "größer gleich"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ist leer"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ist nicht leer"));
					// The regular-expression operators are offered only for MySQL and SQLite
					// connections.
					if(m_FormHaupt.m_DBMS == DBMS.MySQL || m_FormHaupt.m_DBMS == DBMS.SQLite)
					{
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "wie regulärer Ausdruck"));
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "nicht wie regulärer Ausdruck"));
					}
					break;
				case "DateTime":
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "gleich"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ungleich"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "kleiner"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "größer"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "kleiner gleich"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "größer gleich"));
					cbOperator.Properties.Items.Add("enthalten in");
					cbOperator.Properties.Items.Add("nicht enthalten in");
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ist leer"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ist nicht leer"));

					// Trennzeile
					cbOperator.Properties.Items.Add(m_TrennerOperatoren + " ");
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Morgen"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Heute"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Gestern"));

					// Trennzeile
					cbOperator.Properties.Items.Add(m_TrennerOperatoren + "  ");
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Nächste Woche"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Diese Woche"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Letzte Woche"));

					// Trennzeile
					cbOperator.Properties.Items.Add(m_TrennerOperatoren + "   ");
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Nächsten Monat"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Diesen Monat"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Letzten Monat"));

					// Trennzeile
					cbOperator.Properties.Items.Add(m_TrennerOperatoren + "    ");
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Nächstes Quartal"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Dieses Quartal"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Letztes Quartal"));

					// Trennzeile
					cbOperator.Properties.Items.Add(m_TrennerOperatoren + "     ");
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Nächstes Jahr"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Dieses Jahr"));
					cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "Letztes Jahr"));
					break;
				default:
					// Allgemein.IstTypZahl decides whether the numeric operator set applies. For
					// any other type, a message is shown and the operator list stays empty.
					if (Allgemein.IstTypZahl(feldInfo.FeldTyp))
					{
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "gleich"));
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ungleich"));
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "kleiner"));
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "größer"));
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "kleiner gleich"));
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "größer gleich"));
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "enthalten in"));
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "nicht enthalten in"));
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ist leer"));
						cbOperator.Properties.Items.Add(m_Dol.Ueb("UDV", "ist nicht leer"));
					}
					else
					{
						MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Feldtyp: {0} unbekannt!"), feldInfo.FeldTyp));
						return;
					}
					break;
			}
			// Selecting index 0 fires cbOperator_SelectedIndexChanged, which sets the value box
			// state for that first operator.
			if(cbOperator.Properties.Items.Count > 0)
			{
				cbOperator.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// aktiviert / deaktiviert Wert-Feld
		/// </summary>
		void cbOperator_SelectedIndexChanged(object sender, EventArgs e)
		{
			//** nur Operatoren auswählen
			if(cbOperator.Text.Trim() == m_TrennerOperatoren) {
				// A separator row moves the selection down by one, which fires this handler again.
				// The rest of this call then checks the new text. A separator in the last position
				// is left selected.
				if (cbOperator.SelectedIndex< cbOperator.Properties.Items.Count-1) cbOperator.SelectedIndex ++;
			}

			// Operators that take no value are "ist leer", "ist nicht leer" and the date ranges,
			// compared in both raw and translated form. For these, the value is cleared and the
			// value box and value picker are disabled.
			if(Regex.IsMatch(cbOperator.Text, @"ist leer|ist nicht leer" +
				"|" + m_Dol.Ueb("UDV", "ist leer") + "|" + m_Dol.Ueb("UDV", "ist nicht leer")) ||
				cbOperator.Text == "Morgen" || cbOperator.Text == m_Dol.Ueb("UDV", "Morgen") ||
				cbOperator.Text == "Heute" || cbOperator.Text == m_Dol.Ueb("UDV", "Heute") ||
				cbOperator.Text == "Gestern" || cbOperator.Text == m_Dol.Ueb("UDV", "Gestern") ||

				cbOperator.Text == "Nächste Woche" || cbOperator.Text == m_Dol.Ueb("UDV", "Nächste Woche") ||
				cbOperator.Text == "Diese Woche" || cbOperator.Text == m_Dol.Ueb("UDV", "Diese Woche") ||
				cbOperator.Text == "Letzte Woche" || cbOperator.Text == m_Dol.Ueb("UDV", "Letzte Woche") ||

				cbOperator.Text == "Nächsten Monat" || cbOperator.Text == m_Dol.Ueb("UDV", "Nächsten Monat") ||
				cbOperator.Text == "Diesen Monat" || cbOperator.Text == m_Dol.Ueb("UDV", "Diesen Monat") ||
				cbOperator.Text == "Letzten Monat" || cbOperator.Text == m_Dol.Ueb("UDV", "Letzten Monat") ||

				cbOperator.Text == "Nächstes Quartal" || cbOperator.Text == m_Dol.Ueb("UDV", "Nächstes Quartal") ||
				cbOperator.Text == "Dieses Quartal" || cbOperator.Text == m_Dol.Ueb("UDV", "Dieses Quartal") ||
				cbOperator.Text == "Letztes Quartal" || cbOperator.Text == m_Dol.Ueb("UDV", "Letztes Quartal") ||

				cbOperator.Text == "Nächstes Jahr" || cbOperator.Text == m_Dol.Ueb("UDV", "Nächstes Jahr") ||
				cbOperator.Text == "Dieses Jahr" || cbOperator.Text == m_Dol.Ueb("UDV", "Dieses Jahr") ||
				cbOperator.Text == "Letztes Jahr" || cbOperator.Text == m_Dol.Ueb("UDV", "Letztes Jahr")
				)
			{

				tbWert.Text = "";
				tbWert.Enabled = false;
				bnAuswahl.Enabled = false;
			}
			else
			{
				tbWert.Enabled = true;
				bnAuswahl.Enabled = true;
			}
		}

		/// <summary>
		/// Eventhandler "Feldbedingung hinzufügen" Button
		/// Aufnahme in Bedingungsliste
		/// </summary>
		void bnHinzu_Click(object sender, EventArgs e)
		{
			// The displayed operator is mapped back to its internal key. A value is required
			// unless the key contains "leer" or is one of the date ranges.
			string zeigeOp = cbOperator.Text;
			string op = m_Ueb.ContainsKey(zeigeOp) ? m_Ueb[zeigeOp] : zeigeOp;
			if (tbWert.Text.Trim() == "" && 
				op.IndexOf("leer") < 0 &&
				op != "Morgen" &&
				op != "Heute" &&
				op != "Gestern" &&

				op != "Nächste Woche" &&
				op != "Diese Woche" &&
				op != "Letzte Woche" &&

				op != "Nächsten Monat" &&
				op != "Diesen Monat" &&
				op != "Letzten Monat" &&

				op != "Nächstes Quartal" &&
				op != "Dieses Quartal" &&
				op != "Letztes Quartal" &&

				op != "Nächstes Jahr" &&
				op != "Dieses Jahr" &&
				op != "Letztes Jahr" 
				)
			{
				MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Geben Sie einen Wert ein!"));
				return;
			}

			// Only a real field entry can be added. Header rows return silently.
			FilterFeldInfo fi = cbFeldname.SelectedItem as FilterFeldInfo;
			//* nur Felder auswählen
			if (fi == null || fi.IstOrdner)
				return;

			FeldInfo feldInfo = GibFeldInfo(fi.FeldId.ToString());

			if (feldInfo.Referenz_SQL != "")
			{
				// Operatoren von FeldTyp 'Object' werden bei Referenzfeldern verwendet
				feldInfo.FeldTyp = "String";
			}

			// Validiert jeden Wert im Wert-Textfeld ("31.07.1872,28.03.1795" wird zu "31.07.1872" und "28.03.1795")
			string[] werteAusGeteilt = null;
			bool valide = true;

			// For the two "contained in" operators, the value is split only at single commas. For
			// example, "a,,b,c" gives "a,,b" and "c", because doubled commas are not split points.
			if(Regex.IsMatch(op, @"enthalten in|nicht enthalten in"))
				werteAusGeteilt = Regex.Split(tbWert.Text, @"(?<!,),(?!,)");

			if (werteAusGeteilt == null)
				werteAusGeteilt = new String[] { tbWert.Text };

			// Each part is checked against the field type. Types not listed, such as String, stay
			// valid. The first invalid part aborts with an error, and no row is added.
			foreach (string wert in werteAusGeteilt)
			{
				switch (feldInfo.FeldTyp)
				{
					case "Int16":
						valide = TypPruefen.IstInt16(wert, true);
						break;
					case "Int32":
						valide = TypPruefen.IstInt32(wert, true);
						break;
					case "Int64":
						valide = TypPruefen.IstInt64(wert, true);
						break;
					case "Double":
					case "Decimal":
						valide = TypPruefen.IstDouble(wert, true);
						break;
					case "DateTime":
						valide = TypPruefen.IstDatum(wert, true);
						break;
					case "Boolean":
						// For Boolean, an empty value or any text that bool.TryParse accepts
						// ("True"/"False", in any case) is valid.
						valide = wert.Trim() == "" || bool.TryParse(wert, out bool isTrue);
						break;
				}

				if (!valide)
				{
					MessageBox.Show(string.Format(m_Dol.Ueb("UDV", "Eingabe unzulässig!\nEs wird ein Wert des Typs '{0}' erwartet"), feldInfo.FeldTyp),
								m_Dol.Ueb("UDV", "Fehler"),
								MessageBoxButtons.OK,
								MessageBoxIcon.Error);
					return;
				}
			}

			
			// The row stores the FeldInfo in its Tag for FilterDefAufbauen. The displayed operator
			// text is stored as shown, and FilterDefAufbauen maps it back through m_Ueb.
			ListViewItem listViewItem = new ListViewItem();
			listViewItem.ImageIndex = 0;
			listViewItem.Text = fi.FeldBez;
			listViewItem.Tag = feldInfo;

            // The tooltip shows the field's display text and the id of its table.
            listViewItem.ToolTipText = string.Format(m_Dol.Ueb("UDV", "Feld") + ": {0}\n" + m_Dol.Ueb("UDV", "Tabelle") + ": {1}",
													listViewItem.Text, feldInfo.TabellenId);
			listViewItem.SubItems.Add(cbOperator.Text);
			listViewItem.SubItems.Add(tbWert.Text);
			listView1.Items.Add(listViewItem);
			listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
		}

		/// <summary>
		/// "Oder" Blocktrennung hinzufügen
		/// </summary>
		void bnVereinigen_Click(object sender, EventArgs e)
		{
			// The separator text must match the m_Ueb key built in Load and the check below.
			string strTrenn = "* " + m_Dol.Ueb("UDV", "vereinigen") + " *";

			ListViewItem listViewItem = new ListViewItem();
			listViewItem.ImageIndex = 2;
			listViewItem.Text = "";
			listViewItem.SubItems.Add(strTrenn);
			listViewItem.SubItems.Add("");
			// A union row is added only after at least one row, and never directly after another
			// union row. This prevents a leading union and two unions in a row. The row's Tag is
			// null and its field text is empty.
			if(listView1.Items.Count > 0)
			{
				// nur einfuegen wenn nicht als letzte Bedingung "oder" in Liste steht
				if(listView1.Items[listView1.Items.Count-1].SubItems[1].Text != strTrenn)
				{
					listView1.Items.Add(listViewItem);
					listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
				}
			}
		}

		/// <summary>
		/// Eventhandler "Bedingung(en) löschen" Button
		/// löscht selektierte Listenelemente
		/// </summary>
		void bnLoeschen_Click(object sender, EventArgs e)
		{
			// Removes every selected row, including predefined and union rows.
			if(listView1.SelectedItems.Count > 0)
			{
				foreach(ListViewItem lvi in listView1.SelectedItems)
				{
					listView1.Items.Remove(lvi);
				}
			}
		}

		/// <summary>
		/// Eventhandler Selektionsachtänderung der Biedingungenliste
		/// aktiviert "Löschen"-Button
		/// </summary>
		void listView1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The delete button is enabled only while at least one row is selected.
			if(listView1.SelectedItems.Count>0)
			{
				bnLoeschen.Enabled = true;
			}
			else
			{
				bnLoeschen.Enabled = false;
			}
		}

		/// <summary>
		/// "Auswahl aus Datenbank" Button wurde gedrückt
		/// Ermittelt alle Werte des ausgewählten Datenfeldes
		/// und baut diese in die Hilfe-Werteliste ein
		/// </summary>
		void bnAuswahl_Click(object sender, EventArgs e)
		{
			// Reads the distinct values of the selected field together with their counts, lets the
			// user pick from them in FormWerteAuswahl, and writes the pick into tbWert.
			string sql = string.Empty;
			DbDataReader rdr;
			// htWerteListe maps each display value to its count, kept sorted. nvcSchluessel maps
			// reference keys to their display text.
			SortedList htWerteListe = new SortedList();
			SortedList nvcSchluessel = new SortedList();

			string strOp = cbOperator.Text;

			// Feldtypen holen
			FilterFeldInfo fi = cbFeldname.SelectedItem as FilterFeldInfo;
			//* nur Felder auswählen
			if (fi == null || fi.IstOrdner)
				return;

			FeldInfo fieinf = GibFeldInfo(fi.FeldId.ToString());

			// Loads the info for the field's own table. Its SQL is the value source when the field
			// belongs to another table.
			TabellenInfo ti = new TabellenInfo();
			m_FormHaupt.TabellenInfoLesen(fi.TabId, ref ti);

			// For reference fields, Referenz_SQL is run with its placeholders removed to build the
			// key-to-text map. A different data source is bound temporarily and then rebound on
			// both the failure path and the success path.
			if (fieinf.Referenz_SQL != "")
			{
				// Referenzschluessel und Werte auslesen
				string ds = m_FormHaupt.m_TabellenInfo.DatenQuelle;	// aktuelle Verbindung
																	// Wenn eine abweichende Datenquelle verwendet wird: diese binden
				if (!string.IsNullOrWhiteSpace(fieinf.AbweichendeDatenquelle))
					m_FormHaupt.DatenQuelleVerbinden(fieinf.AbweichendeDatenquelle);

				if(!m_FormHaupt.m_DB.SQLAbfrage(fieinf.Referenz_SQL.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", "")))
				{
					if (!String.IsNullOrWhiteSpace(fieinf.AbweichendeDatenquelle))
						m_FormHaupt.DatenQuelleVerbinden(ds);
					return;
				}
				rdr = m_FormHaupt.m_DB.Reader;

				while (rdr.Read())
				{
					string key = rdr["Schluessel"].ToString().Trim();
					string val = rdr["Wert"].ToString().Trim();
					nvcSchluessel[key] = val;
				}
				rdr.Close();
				// zurueck zur ursprünglichen Datenquelle
				if (!String.IsNullOrWhiteSpace(fieinf.AbweichendeDatenquelle))
					m_FormHaupt.DatenQuelleVerbinden(ds);
			}

			//*** Werte auslesen
			bool fgHaupttabelle = true;
			// For fields of the current table, the values are limited to rows that match the
			// conditions already in the list. This is done by wrapping the grid SQL in a WHERE
			// clause. fgHaupttabelle stays true only for fields of other tables.
			if (fieinf.TabellenId == m_FormHaupt.m_TabellenInfo.Id)
			{
				fgHaupttabelle = false;
				FilterDefinition fd = FilterDefAufbauen();
				if (fd != null)
				{
					int anzBed = fd.m_FilterBedingungen.ToArray().Length;
					string op = "gleich";

					// letzte Bedingung in Liste
					if (anzBed > 0)
					{
						// Only the last condition's operator is checked. If it is "vereinigen",
						// the WHERE becomes "1 = 1", because a trailing union would otherwise
						// leave the filter SQL incomplete for this query.
						op = ((FilterBedingung)fd.m_FilterBedingungen[anzBed - 1]).Operator;
					}
					string tabBed = fd.GibSQL(m_FormHaupt);
					sql = $"SELECT * FROM ( { m_FormHaupt.m_SQLDataGrid } ) {m_FormHaupt.m_SubSQLAlias} WHERE {((op == "vereinigen") ? "1 = 1" : tabBed)}";
				}
			}
			using (new WarteMausZeiger(this))
			{
				try
				{
					// Datenfelder mit Sonderzeichen
					Console.WriteLine(m_FormHaupt.m_DB.Provider);
					// The field name is wrapped in double quotes unless the provider name contains
					// "OLEDB", in which case no quote character is used.
					string OdbcZeichen = m_FormHaupt.m_DB.Provider.ToUpper().Contains("OLEDB")?"":"\"";

					// The source is chosen in this order: the filtered query built above;
					// otherwise ti.SQL for another table's field; otherwise the unfiltered grid
					// SQL, which is used when the list is empty and FilterDefAufbauen returned
					// null.
					sql = $"SELECT {OdbcZeichen}{fieinf.FeldName}{OdbcZeichen} as Wert, count(*) as Anzahl FROM ( {((string.IsNullOrEmpty(sql)) ? ((fgHaupttabelle) ? ti.SQL : m_FormHaupt.m_SQLDataGrid) : sql)} ) { m_FormHaupt.m_SubSQLAlias } GROUP BY { OdbcZeichen }{ fieinf.FeldName }{ OdbcZeichen } ORDER BY { OdbcZeichen }{ fieinf.FeldName }{ OdbcZeichen } ";
					sql = sql.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", "");
					if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
					{
						return;
					}

					// Comparison ignores case, so for example "TRUE" also maps to bool.TrueString.
					Dictionary<string, string> dicWerteUebersetzen = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

					// 'Boolean' behandeln, da in einer Anfrage zB LibreOffice '1' oder '-1' und bei Access 'True' retourniert wird
					if (fieinf.FeldTyp == "Boolean")
					{
						dicWerteUebersetzen.Add("1", bool.TrueString);
						dicWerteUebersetzen.Add("-1", bool.TrueString);
						dicWerteUebersetzen.Add("True", bool.TrueString);
						dicWerteUebersetzen.Add("0", bool.FalseString);
						dicWerteUebersetzen.Add("False", bool.FalseString);
					}

					rdr = m_FormHaupt.m_DB.Reader;
					while (rdr.Read())
					{
						// Real numbers get a dot in place of a comma. DateTime values longer than
						// 10 characters are cut to the first 10, for example "31.07.1872 00:00:00"
						// becomes "31.07.1872".
						string wert = rdr["Wert"].ToString().Trim();
						string typBD = rdr["Wert"].GetType().ToString();
						if (Allgemein.IstTypReelleZahl(typBD))
							wert = wert.Replace(",", ".");
						else if (typBD == "System.DateTime" && wert.Length > 10)
							wert = wert.Substring(0, 10);

						int anzahl = Convert.ToInt32(rdr["Anzahl"].ToString());

						// For reference fields, each raw key is replaced by its text. A key with
						// no match gives null from the SortedList, which is then turned into "".
						// If several values map to the same text, the later count overwrites the
						// earlier one.
						if (fieinf.Referenz_SQL != "")
							wert = (string)nvcSchluessel[wert];
						else if (dicWerteUebersetzen.ContainsKey(wert))
							wert = dicWerteUebersetzen[wert];

						if (wert == null)
							wert = "";
						htWerteListe[wert] = anzahl;
					}
					rdr.Close();
				}
				catch (Exception ex)
				{
					// Any failure while querying or reading is shown to the user, and the picker
					// is not opened.
					MeldungsFenster.Zeigen(ex);
					return;
				}
			}

			// Auswahlform anzeigen
			FormWerteAuswahl frmWa = new FormWerteAuswahl(m_FormHaupt);
			frmWa.m_LeereElementeAnzeigen = true;
			frmWa.m_WerteListe = htWerteListe;
			frmWa.Text = string.Format(m_Dol.Ueb("UDV", "Inhalt Feld '{0}'"), fi.FeldAlias);
			// The "contained in" operators, raw or translated, allow picking several values. They
			// also set the comma flag; bnHinzu_Click splits such values only at single commas.
			if(Regex.IsMatch(strOp, @"enthalten in|nicht enthalten in" +
					"|" + m_Dol.Ueb("UDV", "enthalten in") + "|" + m_Dol.Ueb("UDV", "nicht enthalten in")))
			{
				frmWa.m_MultiSelect = true;
				frmWa.m_fgKommaVerdoppeln = true;
			}
			else
				frmWa.m_MultiSelect = false;

			if(frmWa.ShowDialog() == DialogResult.OK)
			{
				// The selection replaces the whole value; it is not appended.
				tbWert.Text = frmWa.m_WerteAus;
			}
		}

		/// <summary>
		/// Eventhandler Formular wird geschlossen
		/// FilterDefinition wird erstellt
		/// </summary>
		void FormFilter_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancel leaves everything unchanged, including the stored window position.
			if(this.DialogResult == DialogResult.Cancel) return;

			using (new WarteMausZeiger(this))
			{
				// Position schreiben
				DiensteAllgemein.FormPositionSchreiben(this, m_FormHaupt.m_DBParaKunde);
				// An empty list sets the deactivate flag and does not touch the filter map.
				if(listView1.Items.Count==0) 
				{
					m_FilterDeaktivieren = true;
					return;
				}

				FilterDefinition fd = FilterDefAufbauen();
				// The rebuilt definition replaces any earlier filter stored for this table id.
				m_FormHaupt.m_MapFilterDefinitionen[m_FormHaupt.m_TabellenInfo.Id] = fd;
			}
		}
		
		/// <summary>
		/// Filterbedingungen zu einer Filterdefinition zusammensetzen
		/// </summary>
		/// <returns></returns>
		FilterDefinition FilterDefAufbauen()
		{
			// Returns null for an empty list. bnAuswahl_Click relies on this to fall back to
			// unfiltered values.
			if(listView1.Items.Count==0) 
				return null;

			string feldBez;
			string op;
			string wert;

			FilterDefinition filterDef = new FilterDefinition();

			// Bedingungen einfuegen
			foreach (ListViewItem lvi in listView1.Items)
			{
				try
				{
					feldBez = lvi.Text;
					op = lvi.SubItems[1].Text;
					// The displayed operator is mapped back to its internal key. Text not found in
					// m_Ueb is stored as shown.
					if(m_Ueb.ContainsKey(lvi.SubItems[1].Text))
					{
						op = m_Ueb[lvi.SubItems[1].Text];
					}
					wert = lvi.SubItems[2].Text;
				}
				catch(Exception ex)
				{
					MeldungsFenster.Zeigen(ex);
					return null;
				}

				// Image index 1 marks the predefined filter row, which contributes only its id. If
				// there are several such rows, the last one wins.
				if(lvi.ImageIndex == 1)
				{
					// vordef-Filter
					filterDef.m_FilterVordefId = (string)lvi.Tag;
				}
				else
				{
					FilterBedingung filterBed = new FilterBedingung();
					filterBed.FeldName = feldBez;
					filterBed.Operator = op;
					filterBed.Wert = wert;
					// For union rows the Tag is null, so the cast yields null and FI is left
					// unset.
					FeldInfo fie = (FeldInfo)lvi.Tag;
					// Wenn Feld zu MutterTabelle gehört dann referenziere FI wird nicht benötigt - Filter wird schneller bei großen Datenmengen
					if (fie != null && fie.TabellenId != m_FormHaupt.m_TabellenInfo.Id)
						filterBed.FI = (FeldInfo)lvi.Tag;
					filterDef.m_FilterBedingungen.Add(filterBed);
				}
			}

			// The definition is always marked active. Callers that want no filter use
			// m_FilterDeaktivieren instead.
			filterDef.m_aktiv = true;
			return filterDef;
		}

		/// <summary>
		/// Eventhandler Eintrag in ListView wird doppelt geklickt
		/// lädt Eintrag in Bearbeitungsmaske zurück
		/// </summary>
		void listView1_DoubleClick(object sender, EventArgs e)
		{
			// Exactly one row must be selected. It is removed from the list and loaded back into
			// the editors for changing.
			if(listView1.SelectedItems.Count == 1)
			{
				ListViewItem lvi = (ListViewItem) listView1.SelectedItems[0];
				listView1.Items.RemoveAt(lvi.Index);
				for(int i=0; i<cbFeldname.Properties.Items.Count;i++)
				{
					// Selecting the field by its display text fires the field handler, which
					// rebuilds the operators and clears the value. That is why the operator and
					// then the value are set afterwards. Union and predefined rows match no field,
					// so the current field selection stays.
					if((cbFeldname.Properties.Items[i] as FilterFeldInfo).FeldBez == lvi.SubItems[0].Text)
					{
						cbFeldname.SelectedIndex = i;
						break;
					}
				}
				for(int i=0; i<cbOperator.Properties.Items.Count;i++)
				{
					// The operator is matched by its displayed text, which is the form stored in
					// the row.
					if(cbOperator.Properties.Items[i].ToString() == lvi.SubItems[1].Text)
					{
						cbOperator.SelectedIndex = i;
						break;
					}
				}
				// The value is set last, because the field and operator handlers may clear it.
				tbWert.Text = lvi.SubItems[2].Text;
			}
		}

		/// <summary>
		/// Ermittelt die Infos zu einem Feld
		/// </summary>
		FeldInfo GibFeldInfo(string FeldIdEin)
		{
			// Reads one field row by numeric id and copies its type and reference SQL into a new
			// FeldInfo. Returns null when the query fails or no row is found.
			string sql;
			FeldInfo feldInfo = new FeldInfo();

			// The id is placed in the SQL without quotes. Callers pass FilterFeldInfo.FeldId,
			// which is an int, as a string.
			sql = $"SELECT * FROM T_Sachdaten_Felder WHERE Id = {FeldIdEin}";
			if (!m_DBPara.SQLAbfrage(sql))
				return null;

			if (m_DBPara.Reader.Read())
			{
				feldInfo.TabellenId = m_DBPara.Reader["TabellenId"].ToString().Trim();
				feldInfo.Id = Convert.ToInt32(m_DBPara.Reader["Id"]);
				feldInfo.FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
				feldInfo.FeldAlias = m_DBPara.Reader["FeldAlias"].ToString().Trim();
				feldInfo.FeldTyp = m_DBPara.Reader["FeldTyp"].ToString().Trim();
				//**
				// DBMS Muster alternativ ? ja-> nimm alternatives Referenzsql-Statment nein-> nimm normales Referenzsql (Statement) 
				var feldname = m_FormHaupt.m_fgDBMSAlternativ ? "Referenz_SQL_Alternativ" : "Referenz_SQL";
				feldInfo.Referenz_SQL = m_DBPara.Reader[feldname].ToString().Trim();
				m_DBPara.Reader.Close();
				return feldInfo;
			}

			return null;
		}

		// Delete-Taste löscht Bedingungen in Liste
		void FormFilter_KeyDown(object sender, KeyEventArgs e)
		{
			// The form has KeyPreview set, so it sees keys first. Delete removes rows only while
			// the list has focus, so Delete in the value box still edits text.
			if (e.KeyCode == Keys.Delete && listView1.Focused)
				bnLoeschen_Click(null, null);

			// Alt+Down adds the current condition. Marking the key as handled keeps the focused
			// control from processing it too.
			if (e.KeyCode == Keys.Down && e.Alt)
			{
				bnHinzu_Click(null, null);
				e.Handled = true;
			}
		}
	}
}
