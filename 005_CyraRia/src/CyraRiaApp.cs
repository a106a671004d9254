/*
 * Connects drawing elements to the records shown in a single shared FormHaupt table window. Each
 * AutoCAD command prompts the user, looks up the link rules in T_UDV_Verweise through a
 * short-lived CyraRiaAPI, and starts or reuses the form through UDVStarten. It then filters or
 * selects grid rows, marks matching drawing elements, or hands the work on to other AutoCAD
 * commands through SendStringToExecute or temporary text files. Commands share state through the
 * static FormUDV and the static CyraRiaAPI.Sparte and CyraRiaAPI.Fachschale. cvMgdSparteSetzen has
 * to run before the form is first built, because UDVStarten copies Fachschale onto the form only
 * when it creates it.
 */
using System;
using System.Collections ;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Data;
using System.Data.OleDb ;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using ADB = Autodesk.AutoCAD.DatabaseServices;
using AGEditorInput = Autodesk.AutoCAD.EditorInput;
using AGLM = Autodesk.AutoCAD.LayerManager;
using AGWindows = Autodesk.AutoCAD.Windows;
using AGG = Autodesk.AutoCAD.Geometry;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcGe = Autodesk.AutoCAD.Geometry;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;

using  SYVELIO;
using  SYVELIO.CheckBoxTreeView;
using  syneVo;

namespace  CyraRia
{
	/// <summary>
	/// Holds no instance data of its own: the window and folder paths are static, so every command
	/// method works on the same form for the whole AutoCAD session.
	/// </summary>
	public class CyraRiaApp
	{
		//der Vegaordner für das aktuell im ACAD geladene SYVELIO-System
		private static string CyraRiaOrdner { get; set; }

		//der Pfad der UDV für das aktuell im ACAD geladene SYVELIO-System
		static string UDVBinOrdner { get; set; }

		//die UDV(FormHaupt) für das aktuell im ACAD geladene SYVELIO-System
		static FormHaupt FormUDV { get; set; }

		/// <summary>
		/// Sets both static paths when an instance is built. UDVStarten replaces UDVBinOrdner with
		/// the executing assembly's location before it uses the path, so the value set here never
		/// reaches the database lookup.
		/// </summary>
		public CyraRiaApp()
		{
			CyraRiaOrdner = Environment.CurrentDirectory;
			UDVBinOrdner = System.Reflection.Assembly.GetCallingAssembly().Location ;
		}
		/// <summary>
		/// startet die UDV
		/// </summary>
		/// <param name="TabIdVorwahl">erste Tabelle der UDV</param>
		/// <returns></returns>
		public static bool UDVStarten(string TabIdVorwahl)
		{
			// A form counts as not started when it is missing or its m_cvFachschale is empty. In
			// both cases a new form is built. Otherwise the open form is reused unchanged, and
			// TabIdVorwahl is ignored.
			if (FormUDV == null || FormUDV.m_cvFachschale == "")
			{
				// The default database is cvUDV.mdb in the folder of this assembly. For example,
				// an assembly in C:\x\bin gives C:\x\bin\cvUDV.mdb.
				UDVBinOrdner = System.Reflection.Assembly.GetExecutingAssembly().Location ;
				string UDVDB = Path.GetDirectoryName(UDVBinOrdner) + "\\cvUDV.mdb";

				// m_AktDir holds the working directory captured when the class was first loaded. A
				// cvUdv\cvUdv.mdb found below it replaces the default database next to the
				// assembly.
				string AHoehleUDV = Path.Combine(m_AktDir, "cvUdv\\cvUdv.mdb");
				if (File.Exists(AHoehleUDV))
				{
					UDVDB = AHoehleUDV;
				}

				FormUDV = new FormHaupt(UDVDB, false, "", false, "", "", false);
				// Fachschale is copied only here, at creation. A later change of Sparte does not
				// reach a form that is already running with a non-empty Fachschale.
				FormUDV.m_cvFachschale = CyraRiaAPI.Fachschale;
				if (TabIdVorwahl != "")
				{
					// Command-line input may arrive quoted. Trimming double quotes and spaces
					// turns "\"Mast \"" into Mast before the form gets it as its first table.
					FormUDV.m_TabIdVorwahl = TabIdVorwahl.Trim(new char[] {'\"', ' '});
				}

				FormUDV.Show();
			}
			// Reaching this check, FormUDV was either already set or was just assigned above. The
			// test therefore only separates a null form from a constructed one.
			if (FormUDV == null)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// ermittelt den Wert einer Spalte in einer Zeile der UDV
		/// </summary>
		/// <param name="RowIndex"></param>
		/// <param name="UDVFeldName"> z.B. "Name" oder "Mast_ENum" oder "DBO_Id"</param>
		/// <param name="UDVFeldWert">z.B. 0756 oder 2212</param>
		/// <returns></returns>
		private static bool UDVSpaltenWertErmitteln(int RowIndex, string UDVFeldName, ref string UDVFeldWert)
		{
			// Reads a cell without starting the form. Without a usable form the caller simply gets
			// false and no message.
			if (FormUDV == null || FormUDV.m_cvFachschale == "")
			{
				return false;
			}
			
			// UDVFeldName is a key in the form's field map. The grid is searched by the mapped
			// display name fi.Name, because grid columns are identified by HeaderText and not by
			// the field key.
			FeldInfo fi = (FeldInfo)FormUDV.m_MapFeldInfo[UDVFeldName];
			if (fi == null)
			{
				MeldungsFenster.Zeigen(String.Format("Feld '{0}' nicht in UDV definiert", UDVFeldName));
				return false;
			}
			string FeldName = fi.Name;
			int SpaltenIndex = -1;
			// The first column whose header equals the display name wins. A renamed header makes
			// the lookup fail, and the method then reports the missing column.
			foreach (DataGridViewColumn GridCol in FormUDV.m_DataGrid.Columns)
			{
				if (GridCol.HeaderText == FeldName)
				{
					SpaltenIndex = GridCol.Index;
					break;
				}
			}
			if (SpaltenIndex < 0)
			{
				MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht in UDV finden", FeldName));
				return false;
			}
			// Only the upper bound is checked. A row index at or past Rows.Count yields false
			// without a message, and UDVFeldWert keeps its previous value.
			if (RowIndex < FormUDV.m_DataGrid.Rows.Count)
			{
				// The cell value is turned into text with ToString. Callers compare it as a
				// string, for example "0756" and not the number 756.
				UDVFeldWert = FormUDV.m_DataGrid.Rows[RowIndex].Cells[SpaltenIndex].Value.ToString();
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// nimmt Deskriptorenwerte vom selektierten AcaObjekt -> sucht Eintrag in UDV
		/// </summary>
		/// <param name="ObjId"></param>
		/// <param name="fgFlrMdg"></param>
		/// <returns></returns>
		private static bool UDVDatensatzWaehlen(ADB.ObjectId ObjId, bool fgFlrMdg)
		{
			// Selects the grid row that belongs to one drawing element. It reads the element's
			// descriptors, finds a descriptor linked to a table, opens the form, filters to the
			// record and then marks only that element in the drawing.
			string TxtAuswahl = "";
			string DeskNameAuswahl = "";
			string Error;
			Dictionary<string, string> DeskInfo = new Dictionary<string, string>();
			// DeskErmitteln fills DeskInfo with descriptor name to value pairs. A false result
			// means the element carries no descriptors, and the message is shown only when
			// fgFlrMdg is set.
			bool result = CyraRiaAPI.DeskErmitteln(ObjId, ref DeskInfo);
			if (!result)
			{
				if (fgFlrMdg)
				{
					MeldungsFenster.Zeigen("Element besitzt keine Deskriptoren!");
				}
				return false;
			}

			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				if (!cva.Init())
				{
					return false;
				}

				String UDVTabId="";
				String UDVFeldName="";
				bool fgVerweisGefunden = false;
				// Descriptors are tried in dictionary order, and the first one with a row in
				// T_UDV_Verweise decides the table and field. If none matches, DeskNameAuswahl
				// holds the last name tried, and that name appears in the message.
				foreach (KeyValuePair<string, string> DeskI in DeskInfo)
				{
					DeskNameAuswahl = DeskI.Key;
					TxtAuswahl = DeskI.Value;
					if (cva.UDVVerweisErmitteln(DeskNameAuswahl, ref UDVTabId, ref UDVFeldName))
					{
						fgVerweisGefunden = true;
						break;
					}
				}
				if (!fgVerweisGefunden)
				{
					Error = String.Format("keine Definition für Deskriptor: {0} in T_UDV_Verweise gefunden", DeskNameAuswahl);
					if (fgFlrMdg)
					{
						MeldungsFenster.Zeigen(Error);
					}
					return false;
				}
				Error = String.Format("Deskriptor: {0}  Wert: {1}", UDVTabId, TxtAuswahl);

				// The form is started only after a link was found, so an element without a link
				// never opens the window.
				if (!UDVStarten(""))
				{
					return false;
				}
				// An empty m_Error after a failed filter means the search ran but found no record.
				// A non-empty m_Error carries the form's own error text instead.
				if (!FormUDV.DatensatzSelektierenFiltern(UDVTabId, UDVFeldName, TxtAuswahl, false))
				{
					if (FormUDV.m_Error == "")
					{
						if (fgFlrMdg)
						{
							MeldungsFenster.Zeigen("keinen Datensatz in der UDV gefunden!");
						}
					}
					else
					{
						if (fgFlrMdg)
						{
							MeldungsFenster.Zeigen(FormUDV.m_Error);
						}
					}
					return false;
				}

				// Existing markings are cleared first, so exactly the chosen element stays
				// highlighted after the record is selected.
				cva.ElementeMarkierenAus();
				cva.ElementMarkierenEin(ObjId);

				AcadDienste.FokusAufAutoCAD();
			}

			return true;
		}
		/// <summary>
		/// sucht in der UDV einen Datensatz zu DeskName, DeskWert -> selektiert ihn 
		/// </summary>
		/// <param name="DeskName"></param>
		/// <param name="DeskWert"></param>
		/// <param name="fgFlrMdg"></param>
		/// <returns></returns>
		private static bool UDVDatensatzWaehlen(String DeskName, String DeskWert, bool fgFlrMdg)
		{
			// Does the same as the ObjectId overload, but starts from a known descriptor name and
			// value. cvMgdUDVLoeschen calls it with fgFlrMdg false to jump back to the first
			// record silently after a cancelled delete.
			string Error;

			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				if (!cva.Init())
				{
					return false;
				}

				String UDVTabId="";
				String UDVFeldName="";
				if (!cva.UDVVerweisErmitteln(DeskName, ref UDVTabId, ref UDVFeldName))
				{
					Error = String.Format("keine Definition für Deskriptor: {0} in T_UDV_Verweise gefunden", DeskName);
					if (fgFlrMdg)
					{
						MeldungsFenster.Zeigen(Error);
					}
					return false;
				}

				if (!UDVStarten(""))
				{
					return false;
				}

				if (!FormUDV.DatensatzSelektierenFiltern(UDVTabId, UDVFeldName, DeskWert, false))
				{
					if (FormUDV.m_Error == "")
					{
						if (fgFlrMdg)
						{
							MeldungsFenster.Zeigen("keinen Datensatz in der UDV gefunden!");
						}
					}
					else
					{
						if (fgFlrMdg)
						{
							MeldungsFenster.Zeigen(FormUDV.m_Error);
						}
					}
					return false;
				}
			}

			return true;
		}

//************************************	
//Autocad-Schnittstelle
//************************************	

//SYVELIO Allgemein - Starten	
		[CommandMethod("cvMgdSparteSetzen")]
		public static void cvMgdSparteSetzen()
		{
			// Sets the division and derives the Fachschale that UDVStarten stamps on a newly built
			// form.
			Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			PromptStringOptions opts = new PromptStringOptions("\nSparte: ");
			opts.AllowSpaces = false;
			PromptResult res = doc.Editor.GetString(opts);
			// The entered text is stored before the lookup. If no T_Sparten row matches, Sparte
			// changes while Fachschale keeps its previous value.
			CyraRiaAPI.Sparte = res.StringResult;


			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				if (!cva.Init())
				{
					return;
				}
				// Single quotes are doubled so that a value such as O'Neil stays one SQL string
				// literal: 'O''Neil'.
				string SQL = String.Format("SELECT Name_Fachschale FROM T_Sparten WHERE Sparte = '{0}'", CyraRiaAPI.Sparte.Replace("'", "''"));
				bool IstOK = cva.m_DBPara.SQLAbfrage(SQL);
				if (!IstOK)
				{
					return;
				}

				// Only the first matching row is used. Its Name_Fachschale is trimmed before it
				// becomes the shared Fachschale.
				if (cva.m_DBPara.Reader.Read())
				{
					CyraRiaAPI.Fachschale = cva.m_DBPara.Reader["Name_Fachschale"].ToString().Trim();
					cva.m_DBPara.Reader.Close();
				}

			}

		}

		//UDV - Starten
		[CommandMethod("cvMgdUDVStarten")]
		public static void cvMgdUDVStarten()
		{
			// Opens or reuses the form without choosing a first table.
			UDVStarten("");
		}
		[CommandMethod("cvMgdUDVStartenTabVorwahl")]
		public static void cvMgdUDVStartenTabVorwahl()
		{
			Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			ADB.Database acCurDb = acDoc.Database;

			PromptStringOptions opts = new PromptStringOptions("\nTabellenId: ");
			// Spaces are allowed because a table id may contain them. The id only takes effect
			// when UDVStarten has to build a new form.
			opts.AllowSpaces = true;
			PromptResult res = acDoc.Editor.GetString(opts);
			if (res.Status != PromptStatus.OK)
			{
				return;
			}

			String UDVTabId = res.StringResult;

			UDVStarten(UDVTabId);
		}

		[CommandMethod("cvMgdUDVAuswaehlen")]
		public static void cvMgdUDVAuswaehlen()
		{
			// Lets the user pick one element and selects its record in the form. If the element
			// belongs to a master, the record of the first master is looked up instead.
			AGEditorInput.Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

			//wähle ein Objekt
			AGEditorInput.PromptEntityOptions opt2 = new AGEditorInput.PromptEntityOptions("Wählen Sie ein CyraRia-Element: ");
			opt2.Message = "Wählen Sie ein CyraRia-Element";
			AGEditorInput.PromptEntityResult res = null;
			try
			{
				res = ed.GetEntity(opt2);
			}
			catch
			{
				MeldungsFenster.Zeigen("kein gültiges Element!");
			}

			if (res.Status != PromptStatus.OK)
			{
				return;
			}

			ADB.ObjectId ObjId = res.ObjectId;
			List<ADB.ObjectId> DatabankMasterIds = new List<ADB.ObjectId>();
			// MasterErmitteln fills DatabankMasterIds. When it succeeds, the first id in the list
			// replaces the picked object for both the lookup and the marking.
			if (CyraRiaAPI.MasterErmitteln(res.ObjectId, ref DatabankMasterIds))
			{
				ObjId = DatabankMasterIds[0];	
			}

			UDVDatensatzWaehlen(ObjId, true);

		}
	
		//filtern nach gemeinsamem Wert der gewählten Elemente in der UDV
		[CommandMethod("cvMgdUDVFiltern")]
		public static void cvMgdUDVFiltern()
		{
			bool result;

			string DeskName = "";
			string DeskWert = "";
			string UDVTabId = "";
			string UDVFeldName = "";
			// DeskTabIdDict caches each descriptor name's table id, with "" meaning no link, so
			// UDVVerweisErmitteln is queried once per name. AUswahl collects the comma-joined
			// values per table. UDVTabIdDict records which table each selected object belongs to.
			Dictionary<String, string> DeskTabIdDict = new Dictionary<String, string>();
			Dictionary<String, string> AUswahl = new Dictionary<String, string>();
			Dictionary<ADB.ObjectId, string> UDVTabIdDict = new Dictionary<ADB.ObjectId, string>();

			Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

			ADB.Database db = doc.Database;

			//sorge dafür, daß mindestens 1 Element mit Deskriptoren gewählt wird
			ADB.TypedValue[] filterlist = new ADB.TypedValue[1];
			// Group code 1001 filters on the extended data application name, so only entities
			// carrying CV-DESK data can be selected.
			filterlist[0] = new ADB.TypedValue(1001, "CV-DESK");
			AGEditorInput.SelectionFilter filter = new AGEditorInput.SelectionFilter(filterlist);
			AGEditorInput.PromptSelectionResult pSelRes = doc.Editor.GetSelection(filter);
			if (pSelRes.Status != PromptStatus.OK)
			{
				return;
			}
			AGEditorInput.SelectionSet SSet1 = pSelRes.Value;

			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				if (!cva.Init())
				{
					return;
				}
				Dictionary<String, string> Deskriptoren;
				foreach (AGEditorInput.SelectedObject SSObj in SSet1)
				{
					if (SSObj != null)
					{
						ADB.ObjectId objId = SSObj.ObjectId;
						Deskriptoren = new Dictionary<String, string>();
						result = CyraRiaAPI.DeskErmitteln(objId, ref Deskriptoren);
						if (result)
						{
							foreach (KeyValuePair<string, string> DeskI in Deskriptoren)
							{
								DeskName = DeskI.Key;
								DeskWert = DeskI.Value;
								if (!DeskTabIdDict.ContainsKey(DeskName))
								{
									if (cva.UDVVerweisErmitteln(DeskName, ref UDVTabId, ref UDVFeldName))
									{
										DeskTabIdDict[DeskName] = UDVTabId;
									}
									else
									{
										DeskTabIdDict[DeskName] = "";
									}
								}
								// The cached table id is read back for every occurrence, so a
								// descriptor name without a link is skipped each time it appears.
								UDVTabId = DeskTabIdDict[DeskName];
								if (UDVTabId == "")
								{
									continue;
								}
								// An object with several linked descriptors ends up with the table
								// of the last one processed.
								UDVTabIdDict[objId] = UDVTabId;

								if (!AUswahl.ContainsKey(UDVTabId))
								{
									AUswahl[UDVTabId] = DeskWert;
									continue ;
								}

								// Values are appended in selection order and are not
								// de-duplicated. Three elements with values 12, 15 and 12 for one
								// table give "12,15,12".
								string AlterAuswahl = AUswahl[UDVTabId] + "," + DeskWert ;
								AUswahl.Remove(UDVTabId);
								AUswahl[UDVTabId] = AlterAuswahl;
							}
						}
					}
				}

				if (AUswahl.Count == 0)
				{
					MeldungsFenster.Zeigen("keine Elemente mit UDV-Verweisen gefunden!");
					return;
				}

				// When the selection spans several tables, the user picks one in FormUDVVerweise.
				// AUswahl is then cut down to that single entry, and cancelling ends the command.
				if (AUswahl.Count > 1)
				{
					FormUDVVerweise FuV = new FormUDVVerweise();
					foreach (KeyValuePair<string, string> ausw in AUswahl)
					{
						FuV.m_EinUDVTabIds.Add(ausw.Key);
					}
					if (FuV.ShowDialog() == DialogResult.OK)
					{
						string Auswahl = AUswahl[FuV.ObjektTypGewaehlt];
						AUswahl.Clear();
						AUswahl[FuV.ObjektTypGewaehlt] = Auswahl;
					}
					else
					{
						return;
					}
				}

				// At this point AUswahl holds exactly one table, so the loop just takes its key
				// and value.
				string AuswahlAllg = "";
				foreach (KeyValuePair<string, string> ausw in AUswahl)
				{
					UDVTabId = ausw.Key;
					AuswahlAllg = ausw.Value;
					break ;
				}
				// UDVFeldName still holds whatever the last lookup returned. The first descriptor
				// mapped to the chosen table is found here, and the link is queried again so that
				// the field name belongs to that table.
				foreach (KeyValuePair<string, string> DeskI in DeskTabIdDict)
				{
					if (DeskI.Value == UDVTabId)
					{
						DeskName = DeskI.Key;
						break; 
					}
				}
				cva.UDVVerweisErmitteln(DeskName, ref UDVTabId, ref UDVFeldName);

				if (!UDVStarten(""))
				{
					return;
				}

				// The full comma list is passed, so the form filters to all records of the
				// selected elements at once, not just one record.
				if (!FormUDV.DatensatzSelektierenFiltern(UDVTabId, UDVFeldName, AuswahlAllg, true))
				{
					if (FormUDV.m_Error == "")
					{
						MeldungsFenster.Zeigen("keinen Datensatz in der UDV gefunden!");
					}
					else
					{
						MeldungsFenster.Zeigen(FormUDV.m_Error);
					}
					return ;
				}
				// Only objects whose recorded table equals the chosen one are marked. Elements of
				// the discarded tables stay unmarked.
				List<ADB.ObjectId> EinObjIds = new List<ADB.ObjectId>(UDVTabIdDict.Count);
				foreach (KeyValuePair<ADB.ObjectId, string> ausw in UDVTabIdDict)
				{
					if (ausw.Value == UDVTabId)
					{
						EinObjIds.Add(ausw.Key);
					}
				}
				cva.ElementeMarkierenEin(EinObjIds);

				AcadDienste.FokusAufAutoCAD();
			}
		}
		
		//zeige die Elemente der gewählten Tabelle einfärben
		[CommandMethod("cvMgdUDVGrafikMarkieren")]
		public static void cvMgdUDVGrafikMarkieren()
		{
			// Marks in the drawing every element whose descriptor value matches the selected grid
			// rows of the active table.
			bool result;

			string DeskName = "";
			string UDVFeldName = "";
			string UDVFeldENum = "";

			//Tabelle aktiv ??
			if (FormUDV == null || FormUDV.m_cvFachschale == "")
			{
				MeldungsFenster.Zeigen("bitte starten Sie zunächst die UDV!");
				return;
			}
			if (FormUDV.m_DataGrid.SelectedCells.Count == 0)
			{
				MeldungsFenster.Zeigen("keine Datensätze in der UDV selektiert!");
				return;
			}

			// The active table's id decides, through UDVDeskriptorErmitteln, which descriptor name
			// and which field link the grid to the drawing.
			string TabId = FormUDV.m_TabellenInfo.Id;

			//UDV-Verweis zur Tabelle ermitteln
			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				if (!cva.Init())
				{
					return;
				}
				result = cva.UDVDeskriptorErmitteln(TabId, ref DeskName, ref UDVFeldName, ref UDVFeldENum);
				if (!result)
				{
					MeldungsFenster.Zeigen("kann UDV-Verweis nicht ermitteln!");
					return;
				}

				FeldInfo fi = (FeldInfo)FormUDV.m_MapFeldInfo[UDVFeldName];
				string FeldName = fi.Name;
				int SpaltenIndex = -1;
				foreach (DataGridViewColumn GridCol in FormUDV.m_DataGrid.Columns)
				{
					if (GridCol.HeaderText == FeldName)
					{
						SpaltenIndex = GridCol.Index;
						break;
					}
				}
				if (SpaltenIndex < 0)
				{
					MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht in UDV finden",FeldName));
					return;
				}


				Dictionary<String, bool> UDVFeldNameDict = new Dictionary<String, bool>(FormUDV.m_DataGrid.SelectedRows.Count); 
				List<int> selRows = new List<int>(FormUDV.m_DataGrid.Rows.Count+1);
				// With zero or one selected cell, every grid row is used. With more, the rows of
				// the selected cells are used, and several cells in one row add that row several
				// times, which the value dictionary below absorbs.
				if (FormUDV.m_DataGrid.SelectedCells.Count <= 1 ) 
				{
					foreach (DataGridViewRow r in FormUDV.m_DataGrid.Rows)
					{
						selRows.Add(r.Index) ; 
					}
				}
				else
				{
					foreach (DataGridViewCell c in FormUDV.m_DataGrid.SelectedCells)
					{
						selRows.Add(c.RowIndex) ;
					}
				}		

				foreach (int zeile in selRows)
				{
					DataGridViewCell MyCell = FormUDV.m_DataGrid.Rows[zeile].Cells[SpaltenIndex];
					// The formatted text of the cell is compared as a string with the descriptor
					// values. Only the distinct values are kept, so two rows holding 0756 give one
					// entry.
					string DesName = MyCell.FormattedValue.ToString();
					if (!UDVFeldNameDict.ContainsKey(DesName)) 
					{
						UDVFeldNameDict[DesName] = true;
					}
				}
				//   selektiere alle Cad-Elemente die CV_Desk besitzen
				Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
				ADB.Database db;
				db = doc.Database;
				ADB.TypedValue[] filterlist = new ADB.TypedValue[1];
				filterlist[0] = new ADB.TypedValue(1001, "CV-DESK");
				AGEditorInput.SelectionFilter filter = new AGEditorInput.SelectionFilter(filterlist);
				// SelectAll takes every entity carrying CV-DESK data, whatever the current
				// selection is. Each one's descriptors are then tested against the value set.
				AGEditorInput.PromptSelectionResult pSelRes = doc.Editor.SelectAll(filter);
				if (pSelRes.Status != PromptStatus.OK)
				{
					return;
				}
				AGEditorInput.SelectionSet SSet1 = pSelRes.Value;

				//   frage den UDV-Verweis jedes CAD-Elements ab

				Dictionary<String, string> Deskriptoren;

				List<ADB.ObjectId> FarbigeRohrIds = new List<ADB.ObjectId>(SSet1.Count + 1);
				foreach (AGEditorInput.SelectedObject SSObj in SSet1)
				{
					if (SSObj != null)
					{
						ADB.ObjectId ObjId = SSObj.ObjectId;
						Deskriptoren = new Dictionary<String, string>();
						result = CyraRiaAPI.DeskErmitteln(ObjId, ref Deskriptoren);
						if (result)
						{
							// Only the descriptor named by the table link is looked at. Other
							// descriptors on the same element are ignored.
							if (Deskriptoren.ContainsKey(DeskName))
							{
								string DesWert = Deskriptoren[DeskName] ;
								if (UDVFeldNameDict.ContainsKey(DesWert)) 
								{
									FarbigeRohrIds.Add(ObjId);
								}
							}
						}
					}
				}
				cva.ElementeMarkierenEin(FarbigeRohrIds);

				AcadDienste.FokusAufAutoCAD();
				// The first number reported is the count of distinct values, not of grid rows. For
				// example, five selected rows with three distinct values report 3.
				System.Windows.Forms.MessageBox.Show(String.Format("{0} Datensätze in UDV selektiert\n{1} Objekte in Grafik markiert", UDVFeldNameDict.Count, FarbigeRohrIds.Count), "Information", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
		}

		//lies Datensätze der gewählten Tabelle als cad-Elemente auf einen Layer einlesen 
		[CommandMethod("cvMgdUDVGrafikDBLesen")]
		public static void cvMgdUDVGrafikDBLesen()
		{
			// Writes the selected records' element numbers and target layer names to a temporary
			// file and then queues the cvDBLesenUDV command. Before that it clears the layers
			// built by an earlier run for the same table and grouping.
			string LayerZusatz;

			string DeskName = "";
			string UDVFeldName = "";
			string UDVFeldENum = "";

			//Tabelle aktiv ??
			if (FormUDV == null || FormUDV.m_cvFachschale == "")
			{
				MeldungsFenster.Zeigen("bitte starten Sie zunächst die UDV!");
				return;
			}
			if (FormUDV.m_DataGrid.SelectedCells.Count == 0)
			{
				MeldungsFenster.Zeigen("keine Datensätze in der UDV selektiert!");
				return;
			}

			string TabId = FormUDV.m_TabellenInfo.Id;
			string TabBez = FormUDV.m_TabellenInfo.Bezeichner;

			//UDV-Verweis zur Tabelle ermitteln
			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				if (!cva.Init())
				{
					return;
				}
				bool result = cva.UDVDeskriptorErmitteln(TabId, ref DeskName, ref UDVFeldName, ref UDVFeldENum);
				if (!result)
				{
					MeldungsFenster.Zeigen("kann UDV-Verweis nicht ermitteln!");
					return;
				}


				// The name column has to exist in the grid, otherwise the command stops here
				// before anything is written.
				FeldInfo fi = (FeldInfo)FormUDV.m_MapFeldInfo[UDVFeldName];
				if (fi == null)
				{
					MeldungsFenster.Zeigen(String.Format("Feld '{0}' nicht in UDV definiert", UDVFeldName));
					return;
				}
				string FeldName = fi.Name;
				int SpaltenIndex = -1;
				foreach (DataGridViewColumn GridCol in FormUDV.m_DataGrid.Columns)
				{
					if (GridCol.HeaderText == FeldName)
					{
						SpaltenIndex = GridCol.Index;
						break;
					}
				}
				if (SpaltenIndex < 0)
				{
					MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht in UDV finden", FeldName));
					return;
				}

				// The element-number column is located in the same way. Its values become the
				// first field of every line in the file.
				fi = (FeldInfo)FormUDV.m_MapFeldInfo[UDVFeldENum];
				if (fi == null)
				{
					MeldungsFenster.Zeigen(String.Format("Feld '{0}' nicht in UDV definiert", UDVFeldENum));
					return;
				}
				string ENumFeldName = fi.Name;
				int ENumSpaltenIndex = -1;
				foreach (DataGridViewColumn GridCol in FormUDV.m_DataGrid.Columns)
				{
					if (GridCol.HeaderText == ENumFeldName)
					{
						ENumSpaltenIndex = GridCol.Index;
						break;
					}
				}
				if (ENumSpaltenIndex < 0)
				{
					MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht in UDV finden", ENumFeldName));
					return;
				}

				//Gruppdefinition
				int GruppenSpaltenIndex = -1;
				FormUDVGruppieren UDVGruppieren = new FormUDVGruppieren();
				// Only fields marked gruppierbar are offered. The chosen display name is matched
				// against the grid headers, and an empty choice means no grouping.
				foreach (DictionaryEntry Eintrag in FormUDV.m_MapFeldInfo)
				{
					fi = (FeldInfo)Eintrag.Value;
					if (fi.gruppierbar)
					{
						UDVGruppieren.m_EinGruppenNamen.Add(fi.Name);
					}
				}
				if (UDVGruppieren.ShowDialog() == DialogResult.OK)
				{
					if (UDVGruppieren.GruppenName != "")
					{
						foreach (DataGridViewColumn GridCol in FormUDV.m_DataGrid.Columns)
						{
							if (GridCol.HeaderText == UDVGruppieren.GruppenName)
							{
								GruppenSpaltenIndex = GridCol.Index;
								break;
							}
						}
						if (GruppenSpaltenIndex < 0)
						{
							MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht in UDV finden", UDVGruppieren.GruppenName));
							return;
						}
						LayerZusatz = UDVGruppieren.GruppenName;
					}
					else
					{
						LayerZusatz = "";
					}
				}
				else
				{
					// Cancelling the grouping dialog ends the command before any layer is deleted.
					return ;
				}

				// The trailing * makes this a layer pattern. For TabBez Masten grouped by Typ it
				// is _(UDV)_(Masten)_(Typ)*, which covers _(UDV)_(Masten)_(Typ)_(A),
				// _(UDV)_(Masten)_(Typ)_(B) and so on.
				string LayerBasis = String.Format("_(UDV)_({0})_({1})*", TabBez, LayerZusatz);

				//bereinige Layer
				AcadDienste.ElementeLoeschenNachLayer(LayerBasis, false);
				AcadDienste.LayerBereinigen(LayerBasis);

				string ObjTyp = "";
				string LayerName = "";
				Dictionary<String, bool> UDVFeldNameDict = new Dictionary<String, bool>(FormUDV.m_DataGrid.SelectedCells.Count);			
				// The file has a fixed name in the temp folder and is replaced on every run, so
				// only the latest request is kept.
				string PfadTemp = System.IO.Path.GetTempPath() + "cvUDV_Gruppierung.txt";
				if (File.Exists(PfadTemp))
				{
					File.Delete(PfadTemp);
				}
				using (StreamWriter sw = new StreamWriter(PfadTemp, false, Encoding.Default))
				{
					// The first line holds the table id. Each further line has the form
					// ENum;LayerName.
					sw.WriteLine("{0}", FormUDV.m_TabellenInfo.Id);
					var selRows = new List<int>(FormUDV.m_DataGrid.Rows.Count + 1);
					// The rows are chosen the same way as in cvMgdUDVGrafikMarkieren: zero or one
					// selected cell means every row, more cells mean the rows of those cells.
					if (FormUDV.m_DataGrid.SelectedCells.Count <= 1)
					{
						foreach (DataGridViewRow r in FormUDV.m_DataGrid.Rows)
						{
							selRows.Add(r.Index) ; 
						}
					}
					else
					{
						foreach (DataGridViewCell c in FormUDV.m_DataGrid.SelectedCells)
						{
							selRows.Add(c.RowIndex) ;
						}
					}		

					foreach (int zeile in selRows)
					{
						DataGridViewCell MyCell = FormUDV.m_DataGrid.Rows[zeile].Cells[ENumSpaltenIndex];
						ObjTyp = MyCell.FormattedValue.ToString().Trim();
						// Empty element numbers are skipped. Each number is written once, and its
						// layer comes from the group value of the first row that holds it.
						if ((ObjTyp != "") && !UDVFeldNameDict.ContainsKey(ObjTyp))
						{
							UDVFeldNameDict[ObjTyp] = true;
							if (LayerZusatz != "")
							{
								string GruppWert = FormUDV.m_DataGrid.Rows[zeile].Cells[GruppenSpaltenIndex].FormattedValue.ToString().Trim();
								LayerName = String.Format("_(UDV)_({0})_({1})_({2})", TabBez, LayerZusatz, GruppWert);
							}
							else
							{
								LayerName = String.Format("_(UDV)_({0})_({1})", TabBez, LayerZusatz);
							}
							// ';' separates the two fields in a line, so any semicolon inside the
							// layer name becomes ','. A group value A;B therefore yields
							// _(UDV)_(Masten)_(Typ)_(A,B).
							LayerName = LayerName.Replace(";", ",");
							sw.WriteLine("{0};{1}", ObjTyp, LayerName);
						}
					}
				}

				//rufe Funktion !!
				Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
				// The file is closed before this point. The queued command runs only after this
				// managed command has returned.
				doc.SendStringToExecute("cvDBLesenUDV ", true, false,false);
			}

		}

		[CommandMethod("cvMgdUDVLayerEigSichern")]
		public static void cvMgdUDVLayerEigSichern()
		{
			// Stores the colour and line weight of every _(UDV)_ layer in T_UDV_Gruppen_Farben,
			// replacing any row that already exists for the layer.
			Dictionary<String, bool> UDVLayerEigenschaften = new Dictionary<String, bool>(1000);
			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				if (!cva.Init())
				{
					return;
				}

				string SQL = "SELECT LayerName FROM T_UDV_Gruppen_Farben";
				bool IstOK = cva.m_DBPara.SQLAbfrage(SQL);
				if (!IstOK)
				{
					return;
				}

				OleDbDataReader dr = cva.m_DBPara.Reader;
				String Layer;
				while (dr.Read())
				{
					// Names are kept in upper case, so the membership test below ignores case. The
					// DELETE uses the layer's actual name.
					Layer = dr["LayerName"].ToString().ToUpper().Trim();
					if (!UDVLayerEigenschaften.ContainsKey(Layer))
					{
						UDVLayerEigenschaften[Layer] = true;
					}
				}
				dr.Close();

				Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
				ADB.Database db = doc.Database;

				using (ADB.Transaction Txn = db.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					ADB.LayerTable acLyrTbl;
					acLyrTbl = Txn.GetObject(db.LayerTableId, ADB.OpenMode.ForRead) as ADB.LayerTable;

					foreach (ADB.ObjectId LayerId in acLyrTbl)
					{
						ADB.LayerTableRecord AcLayerLiner;
						AcLayerLiner = Txn.GetObject(LayerId, ADB.OpenMode.ForRead) as ADB.LayerTableRecord;
						// Only layers whose names match the _(UDV)_* pattern are saved. Other
						// layers are not written to the table.
						if (AcadDienste.acutWcMatchEx(AcLayerLiner.Name, "_(UDV)_*", true))
						{
							Layer = AcLayerLiner.Name.ToUpper();
							// An existing row is deleted before the insert, so each layer keeps a
							// single row. Any failed SQL statement ends the command and leaves the
							// rows processed so far as they are.
							if (UDVLayerEigenschaften.ContainsKey(Layer))
							{
								SQL = String.Format("DELETE FROM T_UDV_Gruppen_Farben WHERE LayerName = '{0}'", AcLayerLiner.Name.Replace("'", "''"));
								IstOK = cva.m_DBPara.SQLAktion(SQL);
								if (!IstOK)
								{
									return;
								}
							}
							// The colour is stored as R,G,B text, for example 255,0,0. The decimal
							// comma of the numeric line weight is turned into a point, so 0,35
							// becomes 0.35 in the SQL.
							SQL = String.Format("INSERT INTO T_UDV_Gruppen_Farben (LayerName, Farbe, LinienStaerke ) VALUES( '{0}', '{1},{2},{3}', {4} )", AcLayerLiner.Name.Replace("'", "''"), AcLayerLiner.Color.ColorValue.R, AcLayerLiner.Color.ColorValue.G, AcLayerLiner.Color.ColorValue.B, AcadDienste.LinienStaerkeNummerisch(AcLayerLiner.LineWeight).ToString().Replace(",", "."));
							IstOK = cva.m_DBPara.SQLAktion(SQL);
							if (!IstOK)
							{
								return;
							}	
						}

					}
					// The layers were opened only for reading. Committing here just closes the
					// transaction.
					Txn.Commit();	
				}
			}
		}
		
		//markiere einzelnen Datensatz in CAd und in der UDV - Symbol blinkt
		[CommandMethod("cvMgdUDVSymbol")]
		public static void cvMgdUDVSymbol()
		{
			// Links the single selected grid record to a block symbol. It checks that the record
			// is not linked yet and that the drawing has no element with that number, then queues
			// cvSymbolNummer with the block name, descriptor name and value.
			bool result;

			string SQL = "";
			string IDFNum = "";
			string IDFName = "";
			string CadNum = "";
			string UDVFeldWert = "";
			string UDVTabId = "";
			string DeskName = "";

			Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			ADB.Database db = doc.Database;

			PromptStringOptions opts = new PromptStringOptions("\nBlockname: ");
			opts.AllowSpaces = false;
			PromptResult res = doc.Editor.GetString(opts);
			if (res.Status != PromptStatus.OK)
			{
				return;
			}
			string CADName = res.StringResult ;
		

			result = UDVStarten("");

			if (!result)
			{
				return;
			}

			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				if (!cva.Init())
				{
					return;
				}
				bool fgVerweis = false;
				// All link rows are scanned, and the first one whose BlockMuster wildcard matches
				// the entered block name supplies the element-number field, name field, table and
				// descriptor.
				SQL = String.Format("SELECT * FROM T_UDV_Verweise");
				result = cva.m_DBPara.SQLAbfrage(SQL);
				if (!result)
				{
					return;
				}
				while (cva.m_DBPara.Reader.Read())
				{
					string BlockMuster = cva.m_DBPara.Reader["BlockMuster"].ToString().Trim();
					if (AcadDienste.acutWcMatchEx(CADName, BlockMuster, true))
					{
						IDFNum = cva.m_DBPara.Reader["UDVFeldENum"].ToString().Trim() ;
						IDFName = cva.m_DBPara.Reader["UDVFeldName"].ToString().Trim() ;
						UDVTabId = cva.m_DBPara.Reader["UDVTabId"].ToString().Trim() ;
						DeskName = cva.m_DBPara.Reader["DeskriptorName"].ToString().Trim() ;
						fgVerweis = true;
						break;
					}
				}
				cva.m_DBPara.Reader.Close();
				if (!fgVerweis)
				{
					String FehlerAusgabe = string.Format("Symbol '{0}' nicht in T_UDV_Verweise definiert!", CADName);
					MeldungsFenster.Zeigen(FehlerAusgabe);
					return ;
				}
			

				//UDV-Felder: ENum, ID
				if (FormUDV.m_TabellenInfo.Id != UDVTabId)
				{
					String FehlerAusgabe = string.Format("Tabelle '{0}' nicht in UDV aktiv!", UDVTabId);
					MeldungsFenster.Zeigen(FehlerAusgabe);
					return;
				}
				if (FormUDV.m_DataGrid.SelectedRows.Count != 1)
				{
					MeldungsFenster.Zeigen("in der UDV muß genau ein Datensatz markiert sein!");
					return;
				}
				int UDVRecNum;
				// The index of the one selected row is used for both reads below.
				UDVRecNum = FormUDV.m_DataGrid.SelectedRows[0].Index;

				result = UDVSpaltenWertErmitteln(UDVRecNum, IDFNum, ref CadNum);
				if (!result)
				{
					return;
				}
				// A non-empty element number counts as a link unless CyraRiaAPI.IstENumGeloescht
				// reports it. Only an empty or deleted number lets the command go on.
				if ((CadNum != "") && !CyraRiaAPI.IstENumGeloescht(CadNum))
				{
					MeldungsFenster.Zeigen("markierter Datensatz in UDV bereits mit graphischem Objekt verknüpft!");
					return;
				}

				result = UDVSpaltenWertErmitteln(UDVRecNum, IDFName, ref UDVFeldWert);
				if (!result)
				{
					return;
				}

				//prüfe ob Fld_REF schon vorhanden
				bool AnlegeAktionMoeglich = false;
				Dictionary<String, string> Deskriptoren = new Dictionary<string, string>();
				ADB.TypedValue[] filterlist = new ADB.TypedValue[1];
				// DxfCode.BlockName restricts SelectAll to references of the entered block, so
				// only those are checked for a duplicate number.
				filterlist[0] = new ADB.TypedValue((int)AcDb.DxfCode.BlockName, CADName);
				AGEditorInput.SelectionFilter filter = new AGEditorInput.SelectionFilter(filterlist);
				AGEditorInput.PromptSelectionResult pSelRes = doc.Editor.SelectAll(filter);
				if (pSelRes.Status == PromptStatus.OK)
				{
					AGEditorInput.SelectionSet SSet1 = pSelRes.Value;
					ADB.TransactionManager myTM = db.TransactionManager;
					using (ADB.Transaction xt = myTM.StartTransaction())
					{
						foreach (AGEditorInput.SelectedObject SSObj in SSet1)
						{
							if (SSObj != null)
							{
								try
								{
									result = CyraRiaAPI.DeskErmitteln(SSObj.ObjectId, ref Deskriptoren);
									if (result)
									{
										foreach (KeyValuePair<string, string> DeskI in Deskriptoren)
										{
											string AktDeskNameE = DeskI.Key.ToString();
											string AktDeskWertE = DeskI.Value.ToString();
											// The descriptor name is matched as a wildcard
											// pattern, and so is the value taken from the record.
											// A record value 0756 therefore matches an element
											// whose descriptor value is 0756.
											if (AcadDienste.acutWcMatchEx(AktDeskNameE, DeskName, true))
											{
												if (AcadDienste.acutWcMatchEx(AktDeskWertE, UDVFeldWert, true))
												{
													AnlegeAktionMoeglich = true;
													// The break leaves only the descriptor loop. The
													// remaining objects are still read, but the flag
													// cannot return to false.
													break;
												}
											}
										}
									}
								}
								catch (System.Exception Ex)
								{
									// A failure on one object is shown, and the loop goes on with
									// the next object.
									MeldungsFenster.Zeigen(Ex);
								}
							}
						}
						xt.Commit();
					}
					if (AnlegeAktionMoeglich)
					{
						MeldungsFenster.Zeigen("Nummer bereits in Zeichnung vorhanden!");
						return;
					}
				}
				{
					// Each argument is wrapped in double quotes so that values with spaces stay
					// single arguments. The trailing space ends the command input.
					string	SKommand = String.Format("cvSymbolNummer \"{0}\" \"{1}\" \"{2}\" ", CADName, DeskName, UDVFeldWert);
					doc.SendStringToExecute(SKommand, true, false, false);
				}
			}
		}

		[CommandMethod("cvMgdUDVLtgNum")]
		public static void cvMgdUDVLtgNum()
		{
			// Links the selected grid record to one picked line element. The command checks the
			// element's layer against LayerMuster from the link row and then queues
			// cvUDVLeitungNummer with the element's handle.
			bool result;
			string SQL = "";
			string UDVNum = "";
			string UDVName = "";
			string UDVFeldWert = "";
			string CadNum = "";
			string UDVTabId = "";
			string DeskName = "";
			string LayerMuster = "";
			string ObIdLeit = "";
			string myLayer="";
			Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			ADB.Database db = doc.Database;

			PromptStringOptions opts = new PromptStringOptions("\nDeskriptorname: ");
			opts.AllowSpaces = false;
			PromptResult res = doc.Editor.GetString(opts);
			if (res.Status != PromptStatus.OK)
			{
				return;
			}
			DeskName = res.StringResult;

		
			AGEditorInput.Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
			AGEditorInput.PromptEntityOptions opt2 = new AGEditorInput.PromptEntityOptions("\nWählen Sie die zu verknüpfende Leitung: ");
			opt2.Message = "\nWählen Sie die zu verknüpfende Leitung: ";
			AGEditorInput.PromptEntityResult res2 = null;
			try
			{
				res2 = ed.GetEntity(opt2);
			}
			catch
			{
				MeldungsFenster.Zeigen("ungültiges Element gewählt!");
				return;
			}
			// Only a successful pick is read here. If the pick is cancelled, ObIdLeit and myLayer
			// stay empty, and the layer pattern check below decides.
			if (res2.Status == PromptStatus.OK)
			{
				ADB.ObjectId objId = res2.ObjectId;
				ADB.TransactionManager myTM = db.TransactionManager;
				using (ADB.Transaction tr = myTM.StartTransaction())
				{
					ADB.Entity ent1;
					// The entity is opened with openErased set to true. Its handle and layer are
					// read while the transaction is open.
					ent1 = (ADB.Entity)myTM.GetObject(objId, ADB.OpenMode.ForRead, true);
					ObIdLeit = ent1.Handle.ToString();
					myLayer = ent1.Layer;

					tr.Commit();
				}

			}

			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				if (!cva.Init())
				{
					return;
				}
				SQL = String.Format("SELECT * FROM T_UDV_Verweise WHERE DeskriptorName = '{0}'", DeskName.Replace("'", "''"));
				result = cva.m_DBPara.SQLAbfrage(SQL);
				if (!result)
				{
					return;
				}
				if (cva.m_DBPara.Reader.Read())
				{
					LayerMuster = cva.m_DBPara.Reader["LayerMuster"].ToString().Trim() ;
					UDVNum = cva.m_DBPara.Reader["UDVFeldENum"].ToString().Trim() ;
					UDVName = cva.m_DBPara.Reader["UDVFeldName"].ToString().Trim() ;
					UDVTabId = cva.m_DBPara.Reader["UDVTabId"].ToString().Trim() ;
					// DeskName is replaced by the spelling stored in the link row, so the later
					// wildcard match and the queued command use the stored name.
					DeskName = cva.m_DBPara.Reader["DeskriptorName"].ToString().Trim() ;
					cva.m_DBPara.Reader.Close();

				}
				else
				{
					string FehlerAusgabe = String.Format("Deskriptor '{0}' nicht in T_UDV_Verweise definiert!", DeskName);
					MeldungsFenster.Zeigen(FehlerAusgabe);
					return ;
				}

				// The picked element's layer has to match the pattern of the link row. For
				// example, layer W_LTG_01 passes the pattern W_LTG*.
				if (!AcadDienste.acutWcMatchEx(myLayer, LayerMuster, true))
				{
					MeldungsFenster.Zeigen(String.Format("Element auf Layer: {0} entspricht nicht dem Muster aus T_UDV_Verweise: {1}",myLayer, LayerMuster));
					return;
				}		
			}

			// The linked table is passed as the preselection. It only takes effect when the form
			// has to be built.
			result = UDVStarten(UDVTabId);
			if (!result)
			{
				return;
			}

			using (CyraRiaAPI cvaUDV = new CyraRiaAPI())
			{
				if (!cvaUDV.Init())
				{
					return;
				}

				//UDV-Felder: ENum, ID
				if (FormUDV.m_TabellenInfo.Id != UDVTabId)
				{
					String FehlerAusgabe = String.Format("Tabelle '{0}' nicht in UDV aktiv!", UDVTabId);
					MeldungsFenster.Zeigen(FehlerAusgabe);
					return;
				}
				if (FormUDV.m_DataGrid.SelectedRows.Count != 1)
				{
					MeldungsFenster.Zeigen("in der UDV muß genau ein Datensatz markiert sein!");
					return;
				}
				int UDVRecNum;
				UDVRecNum = FormUDV.m_DataGrid.SelectedRows[0].Index;
				result = UDVSpaltenWertErmitteln(UDVRecNum, UDVNum, ref CadNum);
				if (!result)
				{
					return;
				}
				if ((CadNum != "") && !CyraRiaAPI.IstENumGeloescht(CadNum))
				{
					MeldungsFenster.Zeigen("markierter Datensatz in UDV bereits mit graphischem Objekt verknüpft!");
					return;
				}

				result = UDVSpaltenWertErmitteln(UDVRecNum, UDVName, ref UDVFeldWert);
				if (!result)
				{
					return;
				}

				//prüfe ob Fld_REF schon vorhanden
				bool AnlegeAktionMoeglich = false;
				Dictionary<String, string> Deskriptoren = new Dictionary<String, string>();
				ADB.TypedValue[] filterlist = new ADB.TypedValue[1];
				// DxfCode.LayerName accepts wildcards, so SelectAll finds every entity on any
				// layer that matches the link's layer pattern.
				filterlist[0] = new ADB.TypedValue((int)AcDb.DxfCode.LayerName, LayerMuster);
				AGEditorInput.SelectionFilter filter = new AGEditorInput.SelectionFilter(filterlist);
				AGEditorInput.PromptSelectionResult pSelRes = doc.Editor.SelectAll(filter);
				if (pSelRes.Status == PromptStatus.OK)
				{
					AGEditorInput.SelectionSet SSet1 = pSelRes.Value;
					ADB.TransactionManager myTM = db.TransactionManager;
					using (ADB.Transaction xt = myTM.StartTransaction())
					{
						foreach (AGEditorInput.SelectedObject SSObj in SSet1)
						{
							if (SSObj != null)
							{
								try
								{
									result = CyraRiaAPI.DeskErmitteln(SSObj.ObjectId, ref Deskriptoren);
									if (result)
									{
										foreach (KeyValuePair<string, string> DeskI in Deskriptoren)
										{
											string AktDeskNameE = DeskI.Key.ToString();
											string AktDeskWertE = DeskI.Value.ToString();
											if (AcadDienste.acutWcMatchEx(AktDeskNameE, DeskName, true))
											{
												if (AcadDienste.acutWcMatchEx(AktDeskWertE, UDVFeldWert, true))
												{
													AnlegeAktionMoeglich = true;
													break;
												}
											}
										}
									}

								}
								catch (System.Exception Ex)
								{
									MeldungsFenster.Zeigen(Ex);
								}
							}
						}
						xt.Commit();
					}

					if (AnlegeAktionMoeglich)
					{
						MeldungsFenster.Zeigen("Nummer bereits in Zeichnung vorhanden!");
						return;
					}

				}
				{
					// The element is passed by its handle string, because an ObjectId does not
					// survive as command-line text.
					string	SKommand = String.Format("cvUDVLeitungNummer \"{0}\" \"{1}\" \"{2}\" ", ObIdLeit, DeskName, UDVFeldWert);
					doc.SendStringToExecute(SKommand, true, false, false);
				}
			}
		}

		[CommandMethod("cvMgdUDVFlaeche")]
		public static void cvMgdUDVFlaeche()
		{
			// Links the selected grid record to an area. It takes a layer pattern, a descriptor
			// name and an area kind from the prompt, and then queues one of two numbering
			// commands.
			bool result;
			string SQL = "";
			string UDVNum = "";
			string UDVName = "";
			string UDVFeldWert = "";
			string CadNum = "";
			string UDVTabId = "";
			string DeskName = "";
			Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			ADB.Database db = doc.Database;

			PromptStringOptions opts = new PromptStringOptions("\nLayername: ");
			opts.AllowSpaces = false;
			PromptResult res = doc.Editor.GetString(opts);
			if (res.Status != PromptStatus.OK)
			{
				return;
			}
			String LayerMuster = res.StringResult ;

			opts = new PromptStringOptions("\nDeskriptorname: ");
			opts.AllowSpaces = false;
			res = doc.Editor.GetString(opts);
			if (res.Status != PromptStatus.OK)
			{
				return;
			}
			DeskName = res.StringResult ;

			opts = new PromptStringOptions("\nArt der Fläche: ");
			opts.AllowSpaces = false;
			res = doc.Editor.GetString(opts);
			if (res.Status != PromptStatus.OK)
			{
				return;
			}
			string Flaechenart = res.StringResult ;


			result = UDVStarten("");

			if (!result)
			{
				return;
			}

			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				if (!cva.Init())
				{
					return;
				}
				// Unlike cvMgdUDVLtgNum, the entered DeskName is kept as typed, and the link row
				// only supplies the field names and the table.
				SQL = String.Format("SELECT * FROM T_UDV_Verweise WHERE Deskriptorname = '{0}'", DeskName.Replace("'", "''"));
				result = cva.m_DBPara.SQLAbfrage(SQL);
				if (!result)
				{
					return;
				}
				if (cva.m_DBPara.Reader.Read())
				{
					UDVNum = cva.m_DBPara.Reader["UDVFeldENum"].ToString().Trim() ;
					UDVName = cva.m_DBPara.Reader["UDVFeldName"].ToString().Trim() ;
					UDVTabId = cva.m_DBPara.Reader["UDVTabId"].ToString().Trim() ;
					cva.m_DBPara.Reader.Close();
				}
				else
				{
					string FehlerAusgabe = String.Format("Deskriptor '{0}' nicht in T_UDV_Verweise definiert!", DeskName);
					MeldungsFenster.Zeigen(FehlerAusgabe);
					return ;
				}

				//UDV-Felder: ENum, ID
				if (FormUDV.m_TabellenInfo.Id != UDVTabId)
				{
					String FehlerAusgabe = String.Format("Tabelle '{0}' nicht in UDV aktiv!", UDVTabId);
					MeldungsFenster.Zeigen(FehlerAusgabe);
					return;
				}
				if (FormUDV.m_DataGrid.SelectedRows.Count != 1)
				{
					MeldungsFenster.Zeigen("in der UDV muß genau ein Datensatz markiert sein!");
					return;
				}
				int UDVRecNum;
				UDVRecNum = FormUDV.m_DataGrid.SelectedRows[0].Index;
				result = UDVSpaltenWertErmitteln(UDVRecNum, UDVNum, ref CadNum);
				if (!result)
				{
					return;
				}
				if ((CadNum != "") && !CyraRiaAPI.IstENumGeloescht(CadNum))	
				{
					MeldungsFenster.Zeigen("markierter Datensatz in UDV bereits mit graphischem Objekt verknüpft!");
					return;
				}

				result = UDVSpaltenWertErmitteln(UDVRecNum, UDVName, ref UDVFeldWert);
				if (!result)
				{
					return;
				}

				//prüfe ob Fld_REF schon vorhanden
				bool AnlegeAktionMoeglich = false;
				Dictionary<String, string> Deskriptoren = new Dictionary<String, string>();
				ADB.TypedValue[] filterlist = new ADB.TypedValue[1];
				// The duplicate check covers every entity carrying CV-DESK data, not only those on
				// the entered layer.
				filterlist[0] = new ADB.TypedValue((int)AcDb.DxfCode.ExtendedDataRegAppName, "CV-DESK");
				AGEditorInput.SelectionFilter filter = new AGEditorInput.SelectionFilter(filterlist);
				AGEditorInput.PromptSelectionResult pSelRes = doc.Editor.SelectAll(filter);
				if (pSelRes.Status == PromptStatus.OK)
				{
					AGEditorInput.SelectionSet SSet1 = pSelRes.Value;
					ADB.TransactionManager myTM = db.TransactionManager;
					using (ADB.Transaction xt = myTM.StartTransaction())
					{
						foreach (AGEditorInput.SelectedObject SSObj in SSet1)
						{
							if (SSObj != null)
							{
								try
								{
									result = CyraRiaAPI.DeskErmitteln(SSObj.ObjectId, ref Deskriptoren);
									if (result)
									{
										foreach (KeyValuePair<string, string> DeskI in Deskriptoren)
										{
											string AktDeskNameE = DeskI.Key.ToString();
											string AktDeskWertE = DeskI.Value.ToString();
											if (AcadDienste.acutWcMatchEx(AktDeskNameE, DeskName, true))
											{
												if (AcadDienste.acutWcMatchEx(AktDeskWertE, UDVFeldWert, true))
												{
													AnlegeAktionMoeglich = true;
													break;
												}
											}
										}
									}

								}
								catch (System.Exception Ex)
								{
									MeldungsFenster.Zeigen(Ex);
								}
							}
						}
						xt.Commit();
					}
					if (AnlegeAktionMoeglich)
					{
						MeldungsFenster.Zeigen("Nummer bereits in Zeichnung vorhanden!");
						return;
					}
				}
				{
					string SKommand = "";
					// Only the text "einfach", in any case, selects cvFlaecheNummer. Every other
					// entry selects cvFlaecheKomplexNummer.
					if ((Flaechenart.ToLower() == "einfach"))
					{
						SKommand = String.Format("cvFlaecheNummer \"{0}\" \"{1}\" \"{2}\" ", LayerMuster, DeskName, UDVFeldWert);
					}
					else
					{
						SKommand = String.Format("cvFlaecheKomplexNummer \"{0}\" \"{1}\" \"{2}\" ", LayerMuster, DeskName, UDVFeldWert);	
					}
					doc.SendStringToExecute(SKommand, true, false, false);
				}
			}
		}


		//lösche Datensätze der gewählten Werte aus der UDV
		[CommandMethod("cvMgdUDVLoeschen")]
		public static void cvMgdUDVLoeschen()
		{
			// Deletes records named in cvUDV_Loeschen.txt inside one database transaction on the
			// form's database. It shows the per-table counts and commits only if the user answers
			// Yes; otherwise it rolls back.
			bool result;
			string SQL;
			string sZeile;

			string myTabId = "";
			string myUDVFeldName = "";
			string myIDFldName = "";
			string myTabellenSQL = "";
			string LoeschWert;
			string ErsterDeskName = "";
			string ErsterDeskWert = "";

			string sErg;
			int LoeKennung;
			int ZeilenAnzahl = 0;
			System.Data.Common.DbDataReader DbSchRead;
			System.Data.Common.DbDataReader dr;
			string Pfad1 =  System.IO.Path.GetTempPath() + "\\cvUDV_Loeschen.txt";
			// Without the file the command ends silently, before the form is started.
			if (!File.Exists(Pfad1))
			{
				sZeile = String.Format("kann '{0}' nicht finden!", Pfad1);
				return;
			}

			UDVStarten("");

			SortedDictionary<String, Int64> UDVAnzahlElemente = new SortedDictionary<String, Int64>();

			using (CyraRiaAPI cva = new CyraRiaAPI())
			{
				using (StreamReader sr = new StreamReader(Pfad1, Encoding.Default))
				{
					if (!cva.Init())
					{
						return;
					}

					// Every delete below runs inside this transaction. Each failure path rolls it
					// back before returning, so no partial delete is committed.
					FormUDV.m_DB.TransaktionBeginnen();

					while (!sr.EndOfStream)
					{
						sZeile = sr.ReadLine();
						string[] Werte = Regex.Split(sZeile, ";");
						// A valid line has exactly two parts, such as Mast_ENum;0756,2212. Any
						// other line is skipped and is not counted.
						if (Werte.Length == 2)
						{
							ZeilenAnzahl++;
							string UDVFldName = Werte[0];
							string UDVTabIDWert = Werte[1];
							// The first valid line is remembered, so that the record it names can
							// be reselected when the user declines.
							if (ZeilenAnzahl == 1)
							{
								ErsterDeskName = UDVFldName;
								ErsterDeskWert = UDVTabIDWert;
							}

							//SQL holen
							result = cva.UDVVerweisErmitteln(UDVFldName, ref myTabId, ref myUDVFeldName) ;
							if (!result)
							{
								FormUDV.m_DB.TransaktionAbbrechen();
								return ; 
							}
		
							// Reads the table's key field and its base SQL. The base SQL is used
							// as a subquery below to turn descriptor values into key values.
							SQL = String.Format("SELECT `SchlüsselFeld`, `SQL` FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", myTabId);
							result = FormUDV.m_DBPara.SQLAbfrage(SQL);
							if (!result)
							{
								FormUDV.m_DB.TransaktionAbbrechen();
								return;
							}
							DbSchRead = FormUDV.m_DBPara.Reader; 				
							if (DbSchRead.Read())
							{
								myIDFldName = DbSchRead["SchlüsselFeld"].ToString().Trim();
								myTabellenSQL = DbSchRead["SQL"].ToString().Trim();
								DbSchRead.Close();
							}
		
							//FldInfo für die Tabelle lesen
							result = FormUDV.FeldInfoLesen(myTabId);
							if (!result)
							{
								FormUDV.m_DB.TransaktionAbbrechen();
								return;
							}
							FeldInfo feldTabFld;
							if (FormUDV.m_MapFeldInfo.ContainsKey(myUDVFeldName))
							{
								feldTabFld = (FeldInfo)FormUDV.m_MapFeldInfo[myUDVFeldName];
								// String values are passed through SQLStringListe before they go
								// into the IN list. Values of any other type must pass
								// IstZahlenListe, or the whole run is rolled back.
								if (feldTabFld.FeldTyp == "String")
								{
									UDVTabIDWert = SYVELIO.Allgemein.SQLStringListe(UDVTabIDWert) ;
								}
								else if (!IstZahlenListe(UDVTabIDWert))
								{
									FormUDV.m_DB.TransaktionAbbrechen();
									return;
								}
							}
							else
							{
								FormUDV.m_DB.TransaktionAbbrechen();
								return;
							}

		
							//Schlüsselwerte der zu löschenden Datensätze abfragen
							LoeschWert = "";		
							SQL = "SELECT {0} FROM( {1} ) WHERE {2} in ( {3} )";
							// With key Id and values 756,2212 this becomes SELECT Id FROM( <table
							// SQL> ) WHERE Mast_ENum in ( 756,2212 ).
							SQL = String.Format(SQL, myIDFldName, myTabellenSQL, myUDVFeldName, UDVTabIDWert);
							result = FormUDV.m_DB.SQLAbfrage(SQL);
							dr = FormUDV.m_DB.Reader;
							// The keys are joined with commas. Three hits 4, 9 and 11 give
							// "4,9,11", and no hits leave an empty list.
							while (dr.Read())
							{
								sZeile = dr[myIDFldName].ToString().Trim() ;
								if (LoeschWert != "")
								{
									LoeschWert = LoeschWert + ",";
								}
								LoeschWert = LoeschWert + sZeile;
							}
							dr.Close();
							if (FormUDV.m_MapFeldInfo.ContainsKey(myIDFldName))
							{
								feldTabFld = (FeldInfo)FormUDV.m_MapFeldInfo[myIDFldName];
								if (feldTabFld.FeldTyp == "String")
								{
									LoeschWert = SYVELIO.Allgemein.SQLStringListe(LoeschWert);
								}
							}
							else
							{
								FormUDV.m_DB.TransaktionAbbrechen();
								return;
							}

							// The call receives the table and the key list. The loop below then
							// reads m_LoeStufeMax and m_LoeInfoFeld from the form, so it has to
							// come after this call.
							result = FormUDV.DatensaetzeLoeschen(1, myTabId, LoeschWert) ;
							if (!result)
							{
								FormUDV.m_DB.TransaktionAbbrechen();
								return ;
							}

							//fange von unten nach oben an
							for (LoeKennung = FormUDV.m_LoeStufeMax; LoeKennung >= 1; LoeKennung--)
							{
								foreach (LoeInfo myUDVLoeInfo in FormUDV.m_LoeInfoFeld)
								{
									if (myUDVLoeInfo.Stufe == LoeKennung)
									{
										result = FormUDV.m_DB.SQLAktion(myUDVLoeInfo.SQL);
										if (!result)
										{
											FormUDV.m_DB.TransaktionAbbrechen();
											return ;
										}
										// The rows affected per table id are summed across all
										// lines of the file. The sorted dictionary lists the
										// tables alphabetically in the dialog.
										if (FormUDV.m_DB.DatensaetzeBetroffen > 0)
										{
											if (UDVAnzahlElemente.ContainsKey(myUDVLoeInfo.TabId))
											{
												UDVAnzahlElemente[myUDVLoeInfo.TabId] += FormUDV.m_DB.DatensaetzeBetroffen;
											}
											else
											{
												UDVAnzahlElemente.Add(myUDVLoeInfo.TabId, FormUDV.m_DB.DatensaetzeBetroffen);
											}
										}
									}
								}
							}
						}
					}
					sr.Close();
	
					sErg = "Sie beabsichtigen folgende Datensätze in der UDV zu löschen:\n\n";
					foreach (KeyValuePair<string, Int64> LoeschAnz in UDVAnzahlElemente)
					{
						// The count's text decides between singular and plural, so 1 gives
						// "Datensatz" and 2 gives "Datensätze".
						if (LoeschAnz.Value.ToString() == "1")
						{
							sZeile = String.Format("{0}: {1} Datensatz", LoeschAnz.Key.ToString(), LoeschAnz.Value.ToString());
						}
						else
						{
							sZeile = String.Format("{0}: {1} Datensätze", LoeschAnz.Key.ToString(), LoeschAnz.Value.ToString());
						}	
			
						sErg = sErg + sZeile + "\n" ;
					}
					sErg = sErg + "\nMöchten Sie dies wirklich tun?";
					// Button2, No, is the default, so pressing Enter rolls everything back.
					DialogResult erg = System.Windows.Forms.MessageBox.Show(sErg, "Löschen aus UDV", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2);
					if (erg == DialogResult.No)
					{
						// After the rollback the first record from the file is selected again
						// without messages.
						FormUDV.m_DB.TransaktionAbbrechen();
						UDVDatensatzWaehlen(ErsterDeskName, ErsterDeskWert, false);
					}
					else
					{
						// After the commit the grid is refilled, so that the deleted rows
						// disappear from the view.
						FormUDV.m_DB.TransaktionBeenden();
						FormUDV.DataGridFuellen("", true);
					}
				}
			}
		}

		//prüft, ob eine kommagetrennte Liste nur aus Zahlen besteht
		private static bool IstZahlenListe(string Liste)
		{
			// Each part is trimmed and parsed as a float with the invariant culture. "756, 2212"
			// and "1.5" pass, while "12;x" fails, and an empty string fails as well, because
			// splitting it yields one empty part.
			foreach (string Teil in Liste.Split(','))
			{
				double Zahl;
				if (!Double.TryParse(Teil.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out Zahl))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Initialised once, when the class is loaded, with the working directory at that time.
		/// UDVStarten uses it to look for a local cvUdv database.
		/// </summary>
		public static string m_AktDir = Environment.CurrentDirectory;

		// Autocad-Funktionen
		//färbt alle Flächen (MPolygone) mit der angegebenen Farbnummer ein
		[CommandMethod("cvMgdMPolygonFarbe")]
		public static void cvMgdMPolygonFarbe()
		{
			Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			ADB.Database db = doc.Database;

			PromptStringOptions opts = new PromptStringOptions("\nFarbnummer: ");
			opts.AllowSpaces = false;
			PromptResult res = doc.Editor.GetString(opts);
			if (res.Status != PromptStatus.OK)
			{
				return;
			}
			string FarbNum = res.StringResult;

			ADB.TypedValue[] filterlist = new ADB.TypedValue[1];
			// DxfCode.Start filters on the entity type, so only MPOLYGON entities are collected.
			filterlist[0] = new ADB.TypedValue((int)AcDb.DxfCode.Start, "MPOLYGON");
			AGEditorInput.SelectionFilter filter = new AGEditorInput.SelectionFilter(filterlist);
			AGEditorInput.PromptSelectionResult pSelRes = doc.Editor.SelectAll(filter);


			if (pSelRes.Status == PromptStatus.OK)
			{
				AGEditorInput.SelectionSet SSet1 = pSelRes.Value;
				ADB.TransactionManager myTM = db.TransactionManager;
				using (ADB.Transaction xt = myTM.StartTransaction())
				{
					foreach (AGEditorInput.SelectedObject SSObj in SSet1)
					{
						{
							if (SSObj != null)
							{
								try
								{
									ADB.Entity mlent;
									mlent = (ADB.Entity)xt.GetObject(SSObj.ObjectId,
										ADB.OpenMode.ForWrite, false);
									if (mlent != null)
									{
										// The entry is converted again for every entity. A
										// non-numeric entry throws each time, the empty catch
										// skips that entity, and so no polygon changes colour.
										mlent.ColorIndex = Convert.ToInt16(FarbNum);
									}
								}
								catch (System.Exception)
								{
								}
							}
						}
					}
					// The commit writes every colour that was set successfully.
					xt.Commit();
				}

			}
		}

		//lösche Elemente nach Layermuster aus der Grafik
		[CommandMethod("cvMgdElementeLoeschenNachLayer")]
		public static void cvMgdElementeLoeschenNachLayer()
		{
			Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			ADB.Database db = doc.Database;

			PromptStringOptions opts = new PromptStringOptions("\nLayermuster: ");
			opts.AllowSpaces = false;
			PromptResult res = doc.Editor.GetString(opts);
			if (res.Status != PromptStatus.OK)
			{
				return;
			}
			// The pattern goes unchanged to both helpers, so it removes the elements and then
			// purges layers matching the same pattern.
			string LayerMuster = res.StringResult;


			//löschen
			AcadDienste.ElementeLoeschenNachLayer(LayerMuster, true);

			//bereinigen

			AcadDienste.LayerBereinigen(LayerMuster);

		}

		//verschiebt View auf Koordinaten des x-Verweises im selektierten x-Datensatz
		[CommandMethod("cvMgdUDVGrafikZoomen")]
		public static void cvMgdUDVGrafikZoomen()
		{
			//Tabelle aktiv ??
			if (FormUDV == null || FormUDV.m_cvFachschale == "")
			{
				MeldungsFenster.Zeigen("bitte starten Sie zunächst die UDV!");
				return;
			}
			// Exactly one row must be selected. The coordinates are then read from the row of the
			// current cell.
			if (FormUDV.m_DataGrid.SelectedRows.Count != 1)
			{
				MeldungsFenster.Zeigen("in der UDV muß genau ein Datensatz selektiert sein!");
				return;
			}

			string TabID = FormUDV.m_TabellenInfo.Id;

			// A table is navigable only when both coordinate field names are set in its table
			// info.
			if ((FormUDV.m_TabellenInfo.DALSAREX_RechtswertFeld == "") || 
				(FormUDV.m_TabellenInfo.DALSAREX_HochwertFeld == ""))
			{
				MeldungsFenster.Zeigen("diese Tabelle ist nicht navigierbar!");
				return;
			}

			bool result;
			string rwVal = "";
			string hwVal = "";

			result = UDVSpaltenWertErmitteln(FormUDV.m_DataGrid.CurrentCell.RowIndex, FormUDV.m_TabellenInfo.DALSAREX_RechtswertFeld, ref rwVal);
			if (!result)
			{
				return;
			}
			result = UDVSpaltenWertErmitteln(FormUDV.m_DataGrid.CurrentCell.RowIndex, FormUDV.m_TabellenInfo.DALSAREX_HochwertFeld, ref hwVal);
			if (!result)
			{
				return;
			}

			// The two cell texts become the point's X and Y, with Z set to 0, and
			// AcadDienste.TransToBKS converts the point before zooming.
			AGG.Point3d AusgKoord = new AGG.Point3d(Convert.ToDouble(rwVal), Convert.ToDouble(hwVal), 0);
			AGG.Point3d ic = AcadDienste.TransToBKS(AusgKoord);

			Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			// The invariant culture keeps a decimal point in the numbers. X 3500000.5 and Y
			// 5800000 give "_zoom _c _none 3500000.5,5800000 100 ", which centres the view with a
			// height of 100 and no object snap.
			string StrBefehl = String.Format(System.Globalization.CultureInfo.InvariantCulture, "_zoom _c _none {0},{1} 100 ", ic.X, ic.Y );
			doc.SendStringToExecute(StrBefehl, true, false, false);

		}

	}//class CyraRiaApp

}// namespace CyraRia
