/*
 * Provides AutoCAD commands that link drawing elements to records shown in one shared FormHaupt
 * window, FormUDV, which is built on the cvUdv.mdb database under m_AktDir. The numbering commands
 * all take the same path: they prompt on the command line, make sure the window exists through
 * UDVStarten, and open a CyraRiaAPI for the database queries. They then require exactly one
 * selected record of the active table that is not yet linked, scan the drawing for elements that
 * already carry the same descriptor value, and queue a drawing command with SendStringToExecute.
 * Other commands go the other way: they read descriptors from picked or selected elements, then
 * select, filter or highlight the matching records, or write the chosen records to a temp file
 * that drives layer grouping. The static FormUDV and CyraRiaAPI.Fachschale persist between
 * commands, and a Fachschale set by cvMgdSparteSetzen reaches only a window created after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using SYVELIO;
using MelleLor;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using syneVo;

namespace CyraRia
{
    /// <summary>
    /// All members are static. The command methods are entry points, and the private helpers all
    /// work on the same FormUDV window, which stays open between commands. A selection or filter
    /// the user makes in that window, or one set by a command, is what the next command reads.
    /// </summary>
    public class CyraRiaApp
    {
        /// <summary>
        /// Starts as the working directory when the add-in is loaded, like CyraRiaAPI.m_AktDir;
        /// cvMgdSparteSetzen sets it again. UDVStarten builds the database path from it.
        /// </summary>
        public static string m_AktDir = Environment.CurrentDirectory;

        private static string CyraRiaOrdner
        {
            get;
            set;
        }
        private static string UDVOrdner
        {
            get;
            set;
        }
        private static string UdvMdbPfad
        {
            get;
            set;
        }

        //Private Datendeklarationen
        private static FormHaupt FormUDV
        {
            get;
            set;
        }

        /// <summary>
        /// Creates and shows the window only when there is none or when its m_cvFachschale is
        /// empty. Otherwise the open window is kept as it is and TabIdVorwahl is ignored. On a new
        /// window a non-empty TabIdVorwahl has surrounding double quotes and spaces trimmed, so an
        /// answer typed as "ABC" with quotes becomes ABC. An empty TabIdVorwahl leaves
        /// m_TabIdVorwahl as the constructor set it. Callers treat false as "no window" and stop.
        /// </summary>
        public static bool UDVStarten(string TabIdVorwahl)
        {
            // An empty m_cvFachschale counts like a missing window, so a window created while no
            // Fachschale was known is replaced on the next call.
            if (FormUDV == null || FormUDV.m_cvFachschale == "")
            {
                // The database path is relative to m_AktDir. For example, m_AktDir "C:\Work" gives
                // "C:\Work\cvUdv\cvUdv.mdb" (with the separator of the system, which FormHaupt
                // needs to derive the names of its side databases).
                FormUDV = new FormHaupt(Path.Combine(m_AktDir, "cvUdv", "cvUdv.mdb"), false, "", false, "", "", false);
                // The Fachschale is copied only at creation time, so a later change of
                // CyraRiaAPI.Fachschale does not reach a window that is already open.
                FormUDV.m_cvFachschale = CyraRiaAPI.Fachschale;

                if (TabIdVorwahl != "")
                {
                    FormUDV.m_TabIdVorwahl = TabIdVorwahl.Trim(new[] { '"', ' ' });
                }
                // Show is modeless, so the command returns while the window stays open, and the
                // user can select rows there for the commands that follow.
                FormUDV.Show();
            }

            if (FormUDV == null)
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Reads one grid cell as text. The database field name is translated through m_MapFeldInfo
        /// to FeldInfo.Name, which must equal a column HeaderText exactly, and the first such
        /// column is used. It returns false and leaves UDVFeldWert untouched when the window is
        /// missing, the field is unknown, no column matches, or RowIndex is not below the row
        /// count. Only the unknown-field and missing-column cases show a message. Example: a field
        /// whose Name is Länge, shown in column 4, read with RowIndex 2, yields the text of
        /// Rows[2].Cells[4].
        /// </summary>
        private static bool UDVSpaltenWertErmitteln(int RowIndex, string UDVFeldName, ref string UDVFeldWert)
        {
            int ColIndex = -1;

            //Prüfung FormHaupt aufgebaut
            if (FormUDV == null || FormUDV.m_cvFachschale == "")
            {
                return (false);
            }

            FeldInfo fi = (FeldInfo)FormUDV.m_MapFeldInfo[UDVFeldName];
            if (fi == null)
            {
                MeldungsFenster.Zeigen(string.Format("Feld '{0}' nicht in UDV definiert", UDVFeldName));
                return (false);
            }
            // The grid headers show FeldInfo.Name, not the database field name, so the column
            // search below must compare with this translated name.
            string FeldName = fi.Name;

            //Spaltenindex aus Feldnamen bestimmen
            foreach (DataGridViewColumn column in FormUDV.m_DataGrid.Columns)
            {
                if (column.HeaderText == FeldName)
                {
                    ColIndex = column.Index;
                    break;
                }
            }

            //Prüfung gefundenen Spaltenindex < 0 
            if (ColIndex < 0)
            {
                MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht in UDV finden", FeldName));
                return (false);
            }

            //Feldinhalt (UDV-Verweis=Feldname) zuweisen
            if (RowIndex < FormUDV.m_DataGrid.Rows.Count)
            {
                // Value.ToString gives the raw cell value. The marking and grouping commands read
                // FormattedValue instead, which is the text as displayed.
                UDVFeldWert = FormUDV.m_DataGrid.Rows[RowIndex].Cells[ColIndex].Value.ToString();
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Shared precondition check for cvMgdUDVSymbol and cvMgdUDVEinbauteil. It asks for a block
        /// name and a descriptor name and makes sure the window exists. It then finds the
        /// descriptor's T_Sachdaten_Tabellen row and requires that this table is the one shown and
        /// that exactly one row is selected. That row must not carry a live ENum link, and its
        /// descriptor value is returned in UDVFeldWertAus. Finally the drawing is scanned for
        /// blocks that already carry that value. All three outputs are set to "" first, so every
        /// early return leaves them defined; callers use them only on true.
        /// </summary>
        private static bool UDVSymbol(out string BlockNameAus, out string DeskNameAus, out string UDVFeldWertAus)
        {
            int RowIndex;
            string Para1;

            BlockNameAus = "";
            DeskNameAus = "";
            UDVFeldWertAus = "";


            //LTG-Symbolnummer setzt einen vorher markierten Datensatz voraus ( Wiederholnummer )
            //zuerst Blockname abfragen
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            PromptStringOptions PSO = new PromptStringOptions("\nBlockname: ");
            PSO.AllowSpaces = false;
            PromptResult PRes = AcDoc.Editor.GetString(PSO);

            // Cancelling either prompt ends the check with false before the window or the database
            // is touched.
            if (PRes.Status != PromptStatus.OK)
            {
                return false;
            }
            BlockNameAus = PRes.StringResult;

            //Deskriptorname abfragen
            PSO = new PromptStringOptions("\nDeskriptorname: ");
            PSO.AllowSpaces = false;
            PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return false;
            }
            DeskNameAus = PRes.StringResult;

            //UDV muß komplett gestartet sein 
            if (!UDVStarten(""))
            {
                return (false);
            }

            // The using block disposes the API object on every one of the early returns below as
            // well.
            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return (false);
                }

                //T_Sachdaten_Tab ermitteln
                string SQL;
                // Single quotes in the typed descriptor are doubled so it stays one SQL string
                // literal. For example, A'B is sent as A''B.
                SQL = string.Format("SELECT * FROM T_Sachdaten_Tabellen WHERE Deskriptorname = '{0}'",
                    DeskNameAus.Replace("'", "''"));
                if (!API.m_DBUdv.SQLAbfrage(SQL))
                {
                    return (false);
                }

                //SQL-Abfrage starten
                string DALSAREX_ENumFeld;
                string DeskriptorFeld;
                string UDV_TabellenId;

                // Only the first matching row is read. Its three values drive the rest of the
                // check: the column holding the ENum link, the column holding the descriptor
                // value, and the table that must be active.
                if (API.m_DBUdv.Reader.Read())
                {
                    DALSAREX_ENumFeld = API.m_DBUdv.Reader["DALSAREX_ENumFeld"].ToString().Trim();
                    DeskriptorFeld = API.m_DBUdv.Reader["DeskriptorFeld"].ToString().Trim();
                    UDV_TabellenId = API.m_DBUdv.Reader["Id"].ToString().Trim();
                    API.m_DBUdv.Reader.Close();
                }
                else
                {
                    MeldungsFenster.Zeigen(string.Format("Deskriptor '{0}' nicht in T_Sachdaten_Tabellen definiert!",
                        DeskNameAus));
                    return (false);
                }

                //ist Bezieher noch aktiv (Tabelle heißt wie Desk)
                if (FormUDV.m_TabellenInfo.Id != UDV_TabellenId)
                {
                    MeldungsFenster.Zeigen(string.Format("Tabelle '{0}' nicht in UDV aktiv!",
                        UDV_TabellenId));
                    return (false);
                }

                //prüfen auf markierten Datensatz
                if (FormUDV.m_DataGrid.SelectedRows.Count != 1)
                {
                    MeldungsFenster.Zeigen("in der UDV muß genau ein Datensatz markiert sein!");
                    return (false);
                }

                //RowIndex bestimmen
                RowIndex = FormUDV.m_DataGrid.SelectedRows[0].Index;

                //prüfen ob bereits verknüpft
                Para1 = "";
                if (!UDVSpaltenWertErmitteln(RowIndex, DALSAREX_ENumFeld, ref Para1))
                {
                    return (false);
                }

                // A non-empty link blocks the record unless CyraRiaAPI.IstENumGeloescht reports
                // the linked ENum as deleted; in that case the record may be linked again. An
                // empty link column always passes.
                if (Para1 != "" && !CyraRiaAPI.IstENumGeloescht(Para1))
                {
                    MeldungsFenster.Zeigen("markierter Datensatz in UDV bereits mit graphischem Objekt verknüpft!");
                    return (false);
                }

                //Deskriptorfeldwert ermitteln
                if (!UDVSpaltenWertErmitteln(RowIndex, DeskriptorFeld, ref UDVFeldWertAus))
                {
                    return (false);
                }

                //Prüfung auf doppelte Nummern in der Zeichnung
                //für Einbauteil BlockName wieder die restlichen Einbautbauteil-Blocknamen setzen!
                bool Vorhanden = false;

                // The block filter starts as the typed name. A name the regex does not match is
                // treated as an Einbauteil, and all its block names are read from T_SymbolPara and
                // joined with commas. For example, rows B1 and B2 give "B1,B2". The regex is
                // unanchored and case-insensitive, and M* also allows zero M's, so any name
                // containing CVSY keeps the typed name unchanged.
                string ListeBlockNames = BlockNameAus;
                if (!Regex.IsMatch(BlockNameAus, @"CVSYM*", RegexOptions.IgnoreCase))
                {
                    StringBuilder SB = new StringBuilder();
                    SQL = string.Format(
                        @"
SELECT DISTINCT
 BlockName
FROM
 T_SymbolPara
WHERE
 Einbauteil = '{0}'",
                        BlockNameAus.Replace("'", "''"));
                    // This lookup runs on m_DBPara, while the descriptor table above was read
                    // through m_DBUdv.
                    if (!API.m_DBPara.SQLAbfrage(SQL))
                    {
                        return (false);
                    }
                    // DISTINCT returns each block name once. The comma-separated list is the form
                    // in which an AutoCAD selection filter accepts several alternatives for one
                    // DXF value.
                    while (API.m_DBPara.Reader.Read())
                    {
                        string ENBlockName = API.m_DBPara.Reader[0].ToString();
                        if (SB.Length != 0)
                        {
                            SB.Append(",");
                        }
                        SB.Append(ENBlockName);
                    }
                    API.m_DBPara.Reader.Close();
                    ListeBlockNames = SB.ToString();

                }

                Dictionary<string, string> MapDesk = new Dictionary<string, string>();
                TypedValue[] acTypValAr = new TypedValue[1];
                // DxfCode.BlockName limits SelectAll to block references whose name matches one of
                // the listed names. SelectAll searches the whole drawing without asking the user.
                acTypValAr.SetValue(new TypedValue((int)DxfCode.BlockName, ListeBlockNames), 0);
                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                PromptSelectionResult acSSPrompt;
                acSSPrompt = AcDoc.Editor.SelectAll(acSelFtr);
                // When nothing matches, the status is not OK and the duplicate scan is skipped, so
                // a drawing without such blocks passes.
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;
                    // The whole scan runs inside one transaction, which is committed after the
                    // loop even when single objects failed.
                    using (Transaction tr = AcCurDb.TransactionManager.StartTransaction())
                    {
                        foreach (SelectedObject so in acSSet)
                        {
                            // Check to make sure a valid SelectedObject object was returned
                            if (so != null)
                            {
                                try
                                {
                                    //Desk des aktuelle Elementes (Schließen der Transaction erst am Ende)
                                    if (CyraRiaAPI.DeskErmitteln(so.ObjectId, ref MapDesk))
                                    {
                                        // The same MapDesk dictionary is passed by ref for every
                                        // object. The comparison is case-insensitive for both name
                                        // and value, so descriptor nr with value a1 matches a
                                        // typed NR and a record value A1.
                                        foreach (KeyValuePair<string, string> kvp in MapDesk)
                                        {
                                            string DeskName = kvp.Key;
                                            string DeskWert = kvp.Value;
                                            if (DeskName.ToUpper() == DeskNameAus.ToUpper() &&
                                                DeskWert.ToUpper() == UDVFeldWertAus.ToUpper())
                                            {
                                                //Symbol bereits in Zeichnung vorhanden (Avoidance of Duplicates)
                                                //nur bewegen, nicht doppeln
                                                //Unbedingt vorkommen lassen, wenn z.B. Nummer im Excel kopiert und
                                                //dabei Spalte für Adresse eingefügt wird!
                                                Vorhanden = true;
                                                // The break leaves only the inner loop, and the scan
                                                // goes on over the remaining objects. This does not
                                                // change the result, because Vorhanden is never
                                                // reset to false.
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    // An exception on one object is shown, and the scan continues
                                    // with the next object, so one faulty element does not stop
                                    // the check.
                                    MeldungsFenster.Zeigen(ex);
                                }
                            }
                        }
                        tr.Commit();
                    }
                    // A duplicate ends the check with false, and the caller then queues no drawing
                    // command.
                    if (Vorhanden)
                    {
                        MeldungsFenster.Zeigen("Nummer bereits in Zeichnung vorhanden!");
                        return (false);
                    }
                }

                return (true);
            }
        }

        /// <summary>
        /// Goes from a drawing element to its record. It reads the element's descriptors and takes
        /// the first one, in the dictionary's enumeration order, that T_Sachdaten_Tabellen maps to
        /// a table. It then asks the window to select the record with that value as a single record
        /// rather than a filter. When selection fails, an empty m_Error means the value was not
        /// found, while a non-empty m_Error is the window's own error text. On success every
        /// element highlight is cleared, only ObjId is highlighted, and focus goes back to AutoCAD.
        /// fgFlrMdg only decides whether failures are shown.
        /// </summary>
        private static bool UDVDatensatzWaehlen(ObjectId ObjId, bool fgFlrMdg)
        {
            string DeskNameAus;
            string UDVFeldWertAus;
            string Meldung;

            Dictionary<string, string> MapDesk = new Dictionary<string, string>();
            if (!CyraRiaAPI.DeskErmitteln( ObjId, ref MapDesk))
            {
                if (fgFlrMdg)
                {
                    MeldungsFenster.Zeigen("Element besitzt keine Deskriptoren!");
                }
                return (false);
            }

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return (false);
                }

                //Loop durch alle Deskriptoren bis Abbildung in UDV gefunden
                string UDVTabellenId = "";
                string UDVDeskFeldName = "";
                bool fgDeskUDVdefiniert = false;
                DeskNameAus = "";
                UDVFeldWertAus = "";
                // If no descriptor maps, DeskNameAus still holds the last key tried, and that name
                // appears in the message.
                foreach (var kvp in MapDesk)
                {
                    DeskNameAus = kvp.Key;
                    UDVFeldWertAus = kvp.Value;

                    //Übersetzung Zeichnung --> Datenbank über T_Sachdaten_Tabellen
                    if (API.UDVVerweisErmitteln(DeskNameAus, ref UDVTabellenId, ref UDVDeskFeldName))
                    {
                        // The first descriptor with a mapping wins, and the remaining ones are not
                        // looked up. The two ref values become the table and field passed to
                        // DatensatzSelektierenFiltern.
                        fgDeskUDVdefiniert = true;
                        break;
                    }
                }
                if (!fgDeskUDVdefiniert)
                {
                    Meldung = string.Format("keine Definition für Deskriptor: {0} in T_Sachdaten_Tabellen gefunden", DeskNameAus);
                    if (fgFlrMdg)
                    {
                        MeldungsFenster.Zeigen(Meldung);
                    }
                    return (false);
                }

                Meldung=string.Format("Deskriptor: {0}  Wert: {1}",UDVTabellenId , UDVFeldWertAus);

                //UDV muß komplett gestartet sein 
                if (!UDVStarten(""))
                {
                    return (false);
                }

                //Suchen mit entfernter Tabelle notwendig
                if (!FormUDV.DatensatzSelektierenFiltern(UDVTabellenId, UDVDeskFeldName,
                    UDVFeldWertAus, false))
                {
                    //Nachricht nur, wenn auch wirklich nicht in entfernter Tabelle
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
                    return (false);
                }

                //alle anderen Elemente unmarkieren
                API.ElementeMarkierenAus();

                //markiert den Wert des Selektierten Datensatzes
                API.ElementMarkierenEin(ObjId);

                AcadDienste.FokusAufAutoCAD();
            }

            return (true);
        }

        /// <summary>
        /// Does the same record lookup as the ObjectId overload, but from a descriptor name and
        /// value given directly, and without changing any element highlight. cvMgdUDVLoeschen calls
        /// it with fgFlrMdg false to return to the first listed descriptor after the user cancels.
        /// </summary>
        private static bool UDVDatensatzWaehlen(string DeskName, string DeskWert, bool fgFlrMdg)
        {
            string Meldung;

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return (false);
                }

                //Übersetzung Zeichnung --> Datenbank über T_Sachdaten_Tabellen
                string UDVTabellenId = "";
                string UDVDeskFeldName = "";
                if (!API.UDVVerweisErmitteln(DeskName, ref UDVTabellenId, ref UDVDeskFeldName))
                {
                    Meldung = string.Format("keine Definition für Deskriptor: {0} in T_Sachdaten_Tabellen gefunden", DeskName);
                    if (fgFlrMdg)
                    {
                        MeldungsFenster.Zeigen(Meldung);
                    }
                    return (false);
                }

                //UDV muß gestartet sein 
                if (!UDVStarten(""))
                {
                    return (false);
                }

                //Suchen mit entfernter Tabelle notwendig
                if (!FormUDV.DatensatzSelektierenFiltern(UDVTabellenId, UDVDeskFeldName, DeskWert, false))
                {
                    //Nachricht nur, wenn auch wirklich nicht in entfernter Tabelle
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
                    return (false);
                }
            }

            return (true);
        }

        /// <summary>
        /// Sets CyraRiaAPI.Sparte from the prompt, then looks up its Fachschale in T_Sparten
        /// through m_DBPara. A null answer is replaced by "" for the query only. If no row matches,
        /// CyraRiaAPI.Fachschale keeps its previous value. m_AktDir is refreshed only when the
        /// method gets past Init and the query; it then feeds the database path of the next window
        /// UDVStarten creates.
        /// </summary>
        [CommandMethod("cvMgdSparteSetzen")]
        public static void cvMgdSparteSetzen()
        {
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;

            PromptStringOptions SOpts = new PromptStringOptions("\nSparte: ");
            SOpts.AllowSpaces = false;
            PromptResult Res = AcDoc.Editor.GetString(SOpts);
            string Sparte = (Res.StringResult);

            // Sparte is stored before the CyraRiaAPI object is created and initialised.
            CyraRiaAPI.Sparte = Sparte;

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return;
                }

                //Fachschale in T_Sparte suchen.
                string SQL = string.Format(@"SELECT Name_Fachschale FROM T_Sparten WHERE Sparte = '{0}'", (CyraRiaAPI.Sparte ?? "").Replace("'", "''"));
                if (!API.m_DBPara.SQLAbfrage(SQL))
                {
                    return;
                }

                // Only the first matching row counts, and its Name_Fachschale is trimmed before it
                // is stored.
                if (API.m_DBPara.Reader.Read())
                {
                    CyraRiaAPI.Fachschale = API.m_DBPara.Reader["Name_Fachschale"].ToString().Trim();
                    API.m_DBPara.Reader.Close();
                }
            }

            // The new directory only takes effect for a window created later, because UDVStarten
            // reuses an open one.
            m_AktDir = Environment.CurrentDirectory;
        }

        /// <summary>
        /// UDV starten
        /// </summary>
        [CommandMethod("cvMgdUDVStarten")]

        public static void cvMgdUDVStarten()
        {
            // Opens the window without a preselected table; an already open window is left
            // unchanged.
            UDVStarten("");
            return;
        }

        /// <summary>
        /// UDV starten
        /// </summary>
        [CommandMethod("cvMgdUDVStartenTabVorwahl")]
        public static void cvMgdUDVStartenTabVorwahl()
        {
            // Spaces are allowed in this answer, so only Enter ends it and a quoted or
            // blank-containing table id can be typed; UDVStarten strips the quotes and outer
            // blanks. The id is used only if this call creates the window.
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            PromptStringOptions PSO = new PromptStringOptions("\nTabellenId: ");
            PSO.AllowSpaces = true;
            PromptResult PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return;
            }

            UDVStarten(PRes.StringResult);
        }

        /// <summary>
        /// UDV Verweis interaktiv wählen
        /// </summary>
        [CommandMethod("cvMgdUDVAuswaehlen")]
        public static void cvMgdUDVAuswaehlen()
        {
            // Lets the user pick one element and selects its record in the window. When
            // CyraRiaAPI.MasterErmitteln returns masters for the picked element, the first master
            // replaces it, so picking a dependent element selects the record of its master.
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            PromptEntityOptions peo = new PromptEntityOptions("Wählen Sie ein CyraRia-Element: ");
            peo.Message = "Wählen Sie ein CyraRia-Element";

            PromptEntityResult per = null;
            try
            {
                per = ed.GetEntity(peo);
            }
            catch
            {
                MeldungsFenster.Zeigen("kein gültiges Element!");
            }

            if (per.Status != PromptStatus.OK)
            {
                return;
            }

            ObjectId Id = per.ObjectId;

            //backsymbol besser führen 
            List<ObjectId> Masters = new List<ObjectId>();
            if (CyraRiaAPI.MasterErmitteln(per.ObjectId, ref Masters))
            {
                Id = Masters[0];
            }

            // fgFlrMdg is true here, so every failure of the lookup is shown to the user.
            UDVDatensatzWaehlen(Id, true);
        }

        /// <summary>
        /// UDV nach beliebigen Deskriptoren im Grafikfenster filtern
        /// </summary>
        [CommandMethod("cvMgdUDVFiltern")]
        public static void cvMgdUDVFiltern()
        {
            // Filters the window to the records of the elements the user selects. The descriptors
            // of those elements are mapped to tables, and their values are collected per table. If
            // several tables occur, the user picks one. The window is then filtered to that
            // table's values, and the elements counted under it are highlighted.
            string DeskNameAus = "";
            string DeskWertAus = "";
            string UDVTabellenId = "";
            string UDVDeskFeldName = "";
            string UDVFeldWert;
            string UDV_TabellenId;

            // MapTabelleIstDesk maps a descriptor name to its table id ("" when unmapped).
            // MapTabelleDeskWert maps a table id to a comma list of values. MapElementIstDesk maps
            // an element to the table id it was counted under.
            Dictionary<string, string> MapTabelleIstDesk = new Dictionary<string, string>();
            Dictionary<string, string> MapTabelleDeskWert = new Dictionary<string, string>();
            Dictionary<ObjectId, string> MapElementIstDesk = new Dictionary<ObjectId, string>();

            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            TypedValue[] acTypValAr = new TypedValue[1];
            // DxfCode.ExtendedDataRegAppName filters on the registered application name of an
            // object's extended data, so only elements with CV-DESK data can be selected.
            acTypValAr.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "CV-DESK"), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            PromptSelectionResult aseErgebnis = AcDoc.Editor.GetSelection(acSelFtr);
            if (aseErgebnis.Status != PromptStatus.OK)
            {
                return;
            }
            SelectionSet acSSet = aseErgebnis.Value;

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return;
                }

                //Untersuchen Graphikbestand
                foreach (SelectedObject so in acSSet)
                {
                    if (so != null)
                    {
                        //SelectedObject hat nur ObjectId und keine Attribute
                        ObjectId ObjId = so.ObjectId;

                        Dictionary<string, string> MapDesk = new Dictionary<string, string>();
                        if (CyraRiaAPI.DeskErmitteln(ObjId,  ref MapDesk))
                        {
                            //Loop durch alle Deskriptoren des Grafikelementes
                            foreach (var kvp in MapDesk)
                            {
                                DeskNameAus = kvp.Key;
                                DeskWertAus = kvp.Value;

                                //UDV-Verweise bufern in MapTabelleIstDesk
                                if (!MapTabelleIstDesk.ContainsKey(DeskNameAus))
                                {
                                    // Each descriptor name is looked up in the database once.
                                    // Later elements with the same name reuse the cached table id,
                                    // including a cached "" for a name without a mapping.
                                    if (API.UDVVerweisErmitteln(DeskNameAus, ref UDVTabellenId, ref UDVDeskFeldName))
                                    {
                                        MapTabelleIstDesk[DeskNameAus] = UDVTabellenId;
                                    }
                                    else
                                    {
                                        MapTabelleIstDesk[DeskNameAus] = "";
                                    }
                                }
                                UDV_TabellenId = MapTabelleIstDesk[DeskNameAus];

                                //gültige Tabellen-Id
                                if (UDV_TabellenId == "")
                                {
                                    continue;
                                }

                                //temp. Liste Desk-Werte aufbereiten
                                MapElementIstDesk[ObjId] = UDV_TabellenId;
                                // An element with several mapped descriptors is listed under the
                                // table of the last one processed, because the entry is
                                // overwritten. Values are appended without removing duplicates:
                                // elements with values 7, 9 and 7 for one table give "7,9,7".
                                if (!MapTabelleDeskWert.ContainsKey(UDV_TabellenId)) //Init nötig
                                {
                                    MapTabelleDeskWert[UDV_TabellenId] = DeskWertAus;
                                }
                                else
                                {
                                    string DeskWerte = MapTabelleDeskWert[UDV_TabellenId] + "," + DeskWertAus;
                                    MapTabelleDeskWert.Remove(UDV_TabellenId);
                                    MapTabelleDeskWert[UDV_TabellenId] = DeskWerte;
                                }
                            }
                        }
                    }
                }

                // An empty map means that no selected element had a descriptor with a table
                // mapping.
                if (MapTabelleDeskWert.Count == 0)
                {
                    MeldungsFenster.Zeigen("keine Elemente mit UDV-Verweisen gefunden!");
                    return;
                }

                //Wahl des Filters falls mehr als 1 im Plan
                if (MapTabelleDeskWert.Count > 1)
                {
                    // The dialog is shown only when more than one table occurs; it lists the table
                    // ids, and the map is then cut down to the chosen entry. With a single table
                    // that entry is used directly.
                    FormUDVVerweise FOV = new FormUDVVerweise();
                    foreach (var kvp in MapTabelleDeskWert)
                    {
                        FOV.m_EinUDVTabIds.Add(kvp.Key);
                    }
                    if (FOV.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    string DeskWerte = MapTabelleDeskWert[FOV.ObjektTypGewaehlt];
                    MapTabelleDeskWert.Clear();
                    MapTabelleDeskWert[FOV.ObjektTypGewaehlt] = DeskWerte;
                }

                //Tabelle, Desk und Elemente mit Filter herausfinden
                UDVFeldWert = "";
                // The loop only reads the single remaining entry and stops after it.
                foreach (var kvp in MapTabelleDeskWert)
                {
                    UDVTabellenId = kvp.Key;
                    UDVFeldWert = kvp.Value;
                    break;
                }
                // Finds a descriptor name mapped to the chosen table by reverse lookup; when
                // several names map to it, the first in enumeration order is used.
                foreach (var kvp in MapTabelleIstDesk) //Druch alle bekannten Desk
                {
                    if (kvp.Value == UDVTabellenId)
                    {
                        DeskNameAus = kvp.Key;
                        break;
                    }
                }

                // The lookup is repeated because UDVDeskFeldName still holds the field of
                // whichever descriptor the loop above resolved last, and that descriptor can
                // belong to another table.
                API.UDVVerweisErmitteln(DeskNameAus, ref UDVTabellenId, ref UDVDeskFeldName);

                //komplett starten
                if (!UDVStarten(""))
                {
                    return;
                }

                // The last argument true applies the value list as a filter, where the
                // single-record overloads pass false. FormHaupt separates several values by its
                // Trenner, so the comma list is handed over in that form.
                if (!FormUDV.DatensatzSelektierenFiltern(UDVTabellenId, UDVDeskFeldName, UDVFeldWert.Replace(",", FormUDV.Trenner), true))
                {
                    //Nachricht nur, wenn auch wirklich nicht in entfernter Tabelle
                    if (FormUDV.m_Error == "")
                    {
                        MeldungsFenster.Zeigen("keinen Datensatz in der UDV gefunden!");
                        return;
                    }
                    MeldungsFenster.Zeigen(FormUDV.m_Error);
                    return;
                }

                //alle gefilterten Elemente markieren
                List<ObjectId> MarkIds = new List<ObjectId>(MapElementIstDesk.Count);
                foreach (KeyValuePair<ObjectId, string> kvp in MapElementIstDesk)
                {
                    if (kvp.Value == UDVTabellenId)
                    {
                        MarkIds.Add(kvp.Key);
                    }
                }
                API.ElementeMarkierenEin(MarkIds);
                AcadDienste.FokusAufAutoCAD();

            }
        }

        /// <summary>
        /// markiert in Darstellung alle Elemente aus Filter auf Desk1
        /// </summary>
        [CommandMethod("cvMgdUDVGrafikMarkieren")]
        public static void cvMgdUDVGrafikMarkieren()
        {
            // Goes from the window to the drawing. It collects the descriptor values of the chosen
            // rows of the active table. It then highlights every CV-DESK element whose descriptor,
            // named by T_Sachdaten_Tabellen for that table, has one of those values. An open
            // window with at least one selected cell is required. A closing message gives the
            // number of distinct values and of highlighted elements.
            string UDVTabellenId;
            Dictionary<string, bool> MapDesk;
            String UDVDeskFeldName = "";
            String DeskName = "";
            String DeskValueFldName = "";

            //muß gefiltert sein, wenn sinnvoll sein soll!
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

            UDVTabellenId = FormUDV.m_TabellenInfo.Id;

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return;
                }

                bool gefunden = API.UDVDeskriptorErmitteln(UDVTabellenId,
                    ref DeskName, ref UDVDeskFeldName, ref DeskValueFldName);
                // Both names are needed: the descriptor name is read from the elements, and the
                // field name is used to find the grid column.
                if (!gefunden || String.IsNullOrEmpty(DeskName) || String.IsNullOrEmpty(UDVDeskFeldName))
                {
                    MeldungsFenster.Zeigen("kein Deskriptor in Tabelle definiert!");
                    return;
                }

                //UDVDeskFeldName ist Zeichnungs-DB-basiert (T_Sachdaten_Tabellen)
                //alle entfernten Felder müssen erst 'datenbankfein eingedeutscht' werden hier!
                if (FormUDV.m_MapFeldInfo.ContainsKey(UDVDeskFeldName)) //Init nötig
                {
                    // A known field is replaced by its display name, because the grid headers show
                    // FeldInfo.Name. An unknown field is compared with the headers as it is.
                    UDVDeskFeldName = ((FeldInfo)FormUDV.m_MapFeldInfo[UDVDeskFeldName]).Name;
                }

                //finde Spalte in UDV 
                int DeskValueColumn = -1;
                foreach (DataGridViewColumn column in FormUDV.m_DataGrid.Columns)
                {
                    if (column.HeaderText == UDVDeskFeldName)
                    {
                        DeskValueColumn = column.Index;
                        break;
                    }
                }
                if (DeskValueColumn < 0)
                {
                    MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht in UDV finden", UDVDeskFeldName));
                    return;
                }

                //Sammle in Liste selektierte Datensätze
                MapDesk = new Dictionary<string, bool>(FormUDV.m_DataGrid.SelectedRows.Count);
                
                //Werte aus Selektierten Zellen holen
                //SelectedCells: nicht gute Performance bei vielen Datensätzen in der Cellsumme!
                //GetRowIndex wäre auch falsch, wenn mehrere Spalten selektiert sind!
                 var RowIndexs = new List<int>(FormUDV.m_DataGrid.Rows.Count + 1);

                // Rows come from the selected cells when more than one cell is selected; with
                // exactly one selected cell every row of the grid is used. A row with three
                // selected cells is listed three times, and the dictionary below keeps each value
                // only once.
                if (FormUDV.m_DataGrid.SelectedCells.Count > 1)
                {
                    foreach (DataGridViewCell Cell in FormUDV.m_DataGrid.SelectedCells)
                    {
                        RowIndexs.Add(Cell.RowIndex);
                    }
                }
                else
                {
                    foreach (DataGridViewRow Row in FormUDV.m_DataGrid.Rows)
                    {
                        RowIndexs.Add(Row.Index);
                    }
                }

                foreach (int Index in RowIndexs)
                {
                    // FormattedValue is the displayed text. It is later compared with element
                    // descriptor values exactly, including case, since the dictionary uses the
                    // default string comparer.
                    string Val = FormUDV.m_DataGrid.Rows[Index].Cells[DeskValueColumn].FormattedValue.ToString();
                    if (!MapDesk.ContainsKey(Val))
                    {
                        // The bool is only a placeholder, so MapDesk works as a set of values.
                        // gefunden is always true here, because the method returned earlier
                        // otherwise.
                        MapDesk[Val] = gefunden;
                    }
                }

                Document AcDoc = Application.DocumentManager.MdiActiveDocument;
                Database AcCurDb = AcDoc.Database;

                TypedValue[] acTypValAr = new TypedValue[1];
                acTypValAr.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "CV-DESK"), 0);
                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                // SelectAll scans the whole drawing, not a user selection, for elements with
                // CV-DESK data.
                PromptSelectionResult aseErgebnis = AcDoc.Editor.SelectAll(acSelFtr);
                if (aseErgebnis.Status != PromptStatus.OK)
                {
                    return;
                }
                SelectionSet acSSet = aseErgebnis.Value;
                var MarkIds = new List<ObjectId>(1000);

                //Untersuchen Graphikbestand
                foreach (SelectedObject so in acSSet)
                {
                    if (so != null)
                    {
                        //SelectedObject hat nur ObjectId und keine Attribute
                        ObjectId ObjId = so.ObjectId;

                        //Liste der Deskriptoren des aktuellen Elementes
                        Dictionary<string, string> MapDeskElement = new Dictionary<string, string>();

                        if (CyraRiaAPI.DeskErmitteln(ObjId,  ref MapDeskElement))
                        {
                            //Feldwert des ersten Desk dieser Tabelle ermitteln
                            gefunden = MapDeskElement.ContainsKey(DeskName);
                            if (gefunden)
                            {
                                string DeskWert = MapDeskElement[DeskName];
                                if (MapDesk.ContainsKey(DeskWert))
                                {
                                    MarkIds.Add(ObjId);
                                }
                            }
                        }
                    }
                }

                //Elemente marnkieren
                API.ElementeMarkierenEin(MarkIds);
                AcadDienste.FokusAufAutoCAD();
                // MapDesk.Count counts distinct values, not selected rows: two rows with the same
                // value count once.
                MessageBox.Show(
                    string.Format("{0} Datensätze in UDV selektiert\n{1} Objekte in Grafik markiert", MapDesk.Count, MarkIds.Count),
                    "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }



        /// <summary>
        /// Gruppiert Datensätze in der UDV in Layer
        /// </summary>
        [CommandMethod("cvMgdUDVGrafikDBLesen")]
        public static void cvMgdUDVGrafikDBLesen()
        {
            // Groups the chosen records onto layers. After the window and selection are checked,
            // the layer field comes from UDVDeskriptorErmitteln. A dialog then offers an optional
            // grouping column and colour gradient. The old layers of this table and grouping are
            // emptied and purged, and a temp file is written with one line per distinct value,
            // giving its target layer and optional colour. Finally cvDBLesenUDV is queued, and it
            // runs after this command ends.
            string UDVTabellenId;
            Dictionary<string, bool> MapDesk;
            String UDVDeskFeldName = "";
            String DeskName = "";
            String DeskValueFldName = "";
            string LayerName;

            //muß gefiltert sein, wenn sinnvoll sein soll!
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

            UDVTabellenId = FormUDV.m_TabellenInfo.Id;
            // Id is used in the database queries, while Bezeichner becomes part of the layer
            // names.
            string UDV_TabellenId = FormUDV.m_TabellenInfo.Bezeichner;

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return;
                }

                bool Gefunden = API.UDVDeskriptorErmitteln(UDVTabellenId,
                    ref DeskName, ref UDVDeskFeldName, ref DeskValueFldName);
                if (!Gefunden)
                {
                    MeldungsFenster.Zeigen("kann UDV-Verweis nicht ermitteln!");
                    return;
                }

                // The layer column is found from DeskValueFldName, the third value from
                // UDVDeskriptorErmitteln, through its display name.
                syneVo.FeldInfo fi = (FeldInfo)FormUDV.m_MapFeldInfo[DeskValueFldName];
                if (fi == null)
                {
                    MeldungsFenster.Zeigen(string.Format("Feld '{0}' nicht in UDV definiert", DeskValueFldName));
                    return;
                }
                string LayerFeldName = fi.Name;

                //finde Spalte in UDV 
                int LayerIndex = -1;
                foreach (DataGridViewColumn column in FormUDV.m_DataGrid.Columns)
                {
                    if (column.HeaderText == LayerFeldName)
                    {
                        LayerIndex = column.Index;
                        break;
                    }
                }
                if (LayerIndex < 0)
                {
                    MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht in UDV finden", LayerFeldName));
                    return;
                }

                //Liste der gruppierbaren Felder erweitern
                int SubLayerIndex = -1;

                //Dialog Farbverlauf
                FormUDVGruppieren f = new FormUDVGruppieren();

                //Dummytext in FeldAliasTabelle reserviert zur Steuerung der Sortiergruppen
                string SeperatorTxt = @"-----------------------------------------------------------------------------------";
                // The dialog list comes from the groupable fields of the active table, ordered by
                // group and then by FeldIndex, so the fields of each group arrive together.
                string SQL = string.Format(@"
SELECT
 FeldGruppe,
 FeldAlias
FROM
 T_Sachdaten_Felder
WHERE
 TabellenId = '{0}'
 AND gruppierbar = true
ORDER BY
 FeldGruppe, FeldIndex", UDVTabellenId);

                if (!API.m_DBUdv.SQLAbfrage(SQL))
                {
                    return;
                }

                string Grppe;
                string FAlias;
                var Grpppen = new HashSet<string>();

                while (API.m_DBUdv.Reader.Read())
                {
                    Grppe = API.m_DBUdv.Reader[0].ToString();
                    FAlias = API.m_DBUdv.Reader[1].ToString();
                    // A new group is added once as a separator, the group name and another
                    // separator, and its fields follow as "  - alias" lines. A leading two-digit
                    // prefix with a dash becomes two spaces, so 03-Technik is shown as "
                    // Technik".
                    if (!Grpppen.Contains(Grppe))
                    {
                        Grpppen.Add(Grppe);
                        Grppe = Regex.Replace(Grppe, @"^\d\d-", "  ");
                        f.m_EinGruppenNamen.Add(SeperatorTxt);
                        f.m_EinGruppenNamen.Add(Grppe);
                        f.m_EinGruppenNamen.Add(SeperatorTxt);
                    }
                    f.m_EinGruppenNamen.Add("  - " + FAlias);
                }
                API.m_DBUdv.Reader.Close();

                //Dialog starten
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // A chosen grouping must match a grid column header exactly. Otherwise the
                    // command stops before any layer is deleted, and SubLayerIndex stays -1 only
                    // when no grouping was chosen.
                    if (f.AusGruppenName != "")
                    {
                        {
                            foreach (DataGridViewColumn column in FormUDV.m_DataGrid.Columns)
                            {
                                if (column.HeaderText == f.AusGruppenName)
                                {
                                    SubLayerIndex = column.Index;
                                    break;
                                }
                            }
                            if (SubLayerIndex < 0)
                            {
                                MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht in UDV finden", f.AusGruppenName));
                                return;
                            }
                        }
                        // The grouping column name is also the second part of every layer name;
                        // without a grouping it is empty.
                        LayerName = f.AusGruppenName;
                    }
                    else
                    {
                        LayerName = "";
                    }
                }
                else
                {
                    return;
                }

                // The layer prefix is built from the table Bezeichner and the chosen grouping
                // column. The trailing * of the wildcard pattern clears only layers that start
                // with this prefix.
                string LayerStruktur = string.Format(@"_(UDV)_({0})_({1})*", UDV_TabellenId, LayerName);

                //Layer reinigen
                AcadDienste.ElementeLoeschenNachLayer(LayerStruktur, false);
                AcadDienste.LayerBereinigen(LayerStruktur);

                //Daten sammeln
                string LayerName2 = "";
                // MapDesk acts as a set again, here so that each descriptor value is written only
                // once.
                MapDesk = new Dictionary<string, bool>(FormUDV.m_DataGrid.SelectedCells.Count);

                //selektierte Sachdaten als Textfile schreiben
                string TempFile = Path.GetTempPath() + @"cvUDV_Gruppierung.txt";
                // A file left from an earlier run is removed first, so the file always holds only
                // this selection.
                if (File.Exists(TempFile))
                {
                    File.Delete(TempFile);
                }

                //triggert: 1. Spalte nummerisch aufsteigend, danach 2.(Farb-)Spalte
                Dictionary<string, System.Drawing.Color> TestMap = new Dictionary<string, System.Drawing.Color>();
                // Colours are assigned only when a grouping column was chosen and the gradient
                // option is on. Otherwise TestMap stays empty, and every line is written without a
                // colour.
                if (f.AusGruppenName != "" && f.AusFarbverlaufGewaehlt)
                {
                    HashSet<string> WerteMengeSpalte = new HashSet<string>();
                    bool NumerischeListe = true;

                    //Werte aus Selektierten Zellen holen
                    var RowIndexs = new List<int>(FormUDV.m_DataGrid.Rows.Count + 1);

                    if (FormUDV.m_DataGrid.SelectedCells.Count > 1)
                    {
                        foreach (DataGridViewCell Cell in FormUDV.m_DataGrid.SelectedCells)
                        {
                            RowIndexs.Add(Cell.RowIndex);
                        }
                    }
                    else
                    {
                        foreach (DataGridViewRow Row in FormUDV.m_DataGrid.Rows)
                        {
                            RowIndexs.Add(Row.Index);
                        }
                    }

                    foreach (int Index in RowIndexs)
                    {
                        // Rows with an empty layer value are skipped here as they are when the
                        // file is written, so they take no colour slot.
                        if (FormUDV.m_DataGrid.Rows[Index].Cells[LayerIndex].FormattedValue.ToString().Trim() == "")
                        {
                            continue;
                        }

                        string Zahlenwert = FormUDV.m_DataGrid.Rows[Index].Cells[SubLayerIndex].FormattedValue.ToString().Trim();
                        // Each distinct grouping value gets one slot. The list counts as numeric
                        // only if every non-empty value passes IstTypZahl.
                        if (!WerteMengeSpalte.Contains(Zahlenwert))
                        {
                            WerteMengeSpalte.Add(Zahlenwert);
                        }

                        if (Zahlenwert != "" && !SYVELIO.Allgemein.IstTypZahl(Zahlenwert))
                        {
                            NumerischeListe = false;
                        }
                    }

                    //Liste aufsteigend sortieren
                    var ListeSpalte = new List<string>();
                    // Numeric values are sorted as numbers, so 10, 2 and 7 give 2, 7, 10 rather
                    // than the text order 10, 2, 7. They are then turned back into text to serve
                    // as colour map keys.
                    if (NumerischeListe)
                    {
                        List<double> Zahlen = new List<double>();
                        foreach (string Wert in WerteMengeSpalte)
                        {
                            Zahlen.Add(Convert.ToDouble(Wert));
                        }
                        Zahlen.Sort();

                        foreach (double Zahl in Zahlen)
                        {
                            ListeSpalte.Add(Convert.ToString(Zahl));
                        }
                    }
                    else //sonst Buchstabensortierung
                    {
                        // Otherwise the values are copied in the order the set returns them.
                        foreach (string Wert in WerteMengeSpalte)
                        {
                            ListeSpalte.Add(Wert);
                        }
                    }

                    // One colour is made per value, and value i receives Farben[i]. With 2, 7 and
                    // 10, value 2 gets Farben[0] and value 10 gets Farben[2].
                    System.Drawing.Color[] Farben = SYVELIO.Allgemein.Farbverlauf(f.AusFarbverlaufFarbeAnfang, f.AusFarbverlaufFarbeEnde, ListeSpalte.Count);

                    for (int i = 0; i < ListeSpalte.Count; i++)
                    {
                        TestMap[ListeSpalte[i]] = Farben[i];
                    }
                }

                // Encoding.Default is the system ANSI code page on .NET Framework, so umlauts are
                // written in that code page.
                using (StreamWriter writer = new StreamWriter(TempFile, append: false, encoding: System.Text.Encoding.Default))
                {
                    string DBName = "";
                    // The database name is the part of DALSAREX_SDFName after the first underscore. For
                    // example, "SDF_Leitung" gives Pos 3 and then "Leitung". With no underscore,
                    // or one in the first position, DBName stays "".
                    int Pos = FormUDV.m_TabellenInfo.DALSAREX_SDFName.IndexOf("_");
                    if (Pos > 0)
                    {
                        DBName = FormUDV.m_TabellenInfo.DALSAREX_SDFName.Substring(Pos + 1);
                    }

                    // The first line holds only DBName, and every following line describes one
                    // descriptor value.
                    writer.WriteLine("{0}", DBName);

                    //Werte aus Selektierten Zellen holen
                    var RowIndexs = new List<int>(FormUDV.m_DataGrid.Rows.Count + 1);

                    if (FormUDV.m_DataGrid.SelectedCells.Count > 1)
                    {
                        foreach (DataGridViewCell Cell in FormUDV.m_DataGrid.SelectedCells)
                        {
                            RowIndexs.Add(Cell.RowIndex);
                        }
                    }
                    else
                    {
                        foreach (DataGridViewRow Row in FormUDV.m_DataGrid.Rows)
                        {
                            RowIndexs.Add(Row.Index);
                        }
                    }

                    foreach (int Index in RowIndexs)
                    {
                        // The layer column supplies the value that identifies the elements; a row
                        // where it is empty produces no line.
                        string DeskWert = FormUDV.m_DataGrid.Rows[Index].Cells[LayerIndex].FormattedValue.ToString().Trim();
                        if (DeskWert == "")
                        {
                            continue;
                        }

                        // The first row with a given value decides its layer and colour. Later
                        // rows with the same value are skipped, even if their grouping value
                        // differs.
                        if (MapDesk.ContainsKey(DeskWert))
                        {
                            //nur einmal in die Liste
                            continue;
                        }

                        MapDesk[DeskWert] = Gefunden;

                        //Gruppierung durch Farbe (wegen Gültigkeit DALSAREX-Prog's: DeskWert besser nicht ändern!)
                        string SubWert = "";
                        // With grouping the layer is _(UDV)_(B)_(G)_(V), where B is the
                        // Bezeichner, G the grouping column and V the row's grouping value.
                        // Without grouping it is _(UDV)_(B)_(). For example, Bezeichner Kabel,
                        // column Typ and value 3 give _(UDV)_(Kabel)_(Typ)_(3).
                        if (LayerName != "")
                        {
                            SubWert = FormUDV.m_DataGrid.Rows[Index].Cells[SubLayerIndex].FormattedValue.ToString().Trim();
                            LayerName2 = string.Format(@"_(UDV)_({0})_({1})_({2})", UDV_TabellenId, LayerName, SubWert);
                        }
                        else
                        {
                            LayerName2 = string.Format(@"_(UDV)_({0})_({1})", UDV_TabellenId, LayerName);
                        }

                        //dedizierte Farben
                        if (!TestMap.ContainsKey(SubWert))
                        {
                            // Semicolons in the layer name become commas because ";" separates the
                            // fields of a line. A line reads value;layer, or value;layer;R,G,B
                            // when the grouping value has a colour, for example
                            // 4711;_(UDV)_(Kabel)_(Typ)_(3);255,0,0. Without grouping TestMap is
                            // empty, so this colourless form is written.
                            writer.WriteLine("{0};{1}", DeskWert, LayerName2.Replace(";", ","));
                        }
                        //Farbzeile, wenn sinnvoll
                        else
                        {
                            System.Drawing.Color DeskCol = TestMap[SubWert];
                            writer.WriteLine("{0};{1};{2},{3},{4}", DeskWert, LayerName2.Replace(";", ","), DeskCol.R, DeskCol.G, DeskCol.B);
                        }

                    }
                }

                //Kommandoinitiierung für die cs-Funktionen
                Application.DocumentManager.MdiActiveDocument.SendStringToExecute("cvDBLesenUDV ", true, false, false);
                return;
            }
        }

        /// <summary>
        /// sichert Farbe und Linienstärke der UDV-Gruppierungslayer (_(UDV)_*) in T_UDV_Gruppen_Farben
        /// </summary>
        [CommandMethod("cvMgdUDVLayerEigSichern")]
        public static void cvMgdUDVLayerEigSichern()
        {
            // Saves the colour and line weight of every layer whose name matches _(UDV)_* into
            // T_UDV_Gruppen_Farben, one row per layer. The names already stored are first read
            // into a set, upper-cased and trimmed. For a layer already stored, its old row is
            // deleted before the new row is inserted. A failing statement ends the command at
            // once.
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
                    // Names are upper-cased on both sides, so a stored row is found whatever case
                    // the layer name has in the drawing.
                    Layer = dr["LayerName"].ToString().ToUpper().Trim();
                    if (!UDVLayerEigenschaften.ContainsKey(Layer))
                    {
                        UDVLayerEigenschaften[Layer] = true;
                    }
                }
                dr.Close();

                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;

                using (Transaction Txn = db.TransactionManager.StartTransaction())
                {

                    // Open the Layer table for read
                    LayerTable acLyrTbl;
                    // The layer table and its records are opened only for reading; the drawing
                    // itself is not changed.
                    acLyrTbl = Txn.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    foreach (ObjectId LayerId in acLyrTbl)
                    {
                        LayerTableRecord AcLayerLiner;
                        AcLayerLiner = Txn.GetObject(LayerId, OpenMode.ForRead) as LayerTableRecord;
                        // The third argument true is passed to the wildcard match together with
                        // the _(UDV)_* prefix that cvMgdUDVGrafikDBLesen gives its layers.
                        if (AcadDienste.acutWcMatchEx(AcLayerLiner.Name, "_(UDV)_*", true))
                        {
                            Layer = AcLayerLiner.Name.ToUpper();
                            if (UDVLayerEigenschaften.ContainsKey(Layer))
                            {
                                SQL = String.Format("DELETE FROM T_UDV_Gruppen_Farben WHERE LayerName = '{0}'", AcLayerLiner.Name.Replace("'", "''"));
                                IstOK = cva.m_DBPara.SQLAktion(SQL);
                                if (!IstOK)
                                {
                                    return;
                                }
                            }
                            // The colour is stored as the text R,G,B from the layer's colour
                            // value, and the line weight as a number. Its decimal comma is
                            // replaced by a dot so the number is valid SQL under a German culture;
                            // for example, 0,25 becomes 0.25.
                            SQL = String.Format("INSERT INTO T_UDV_Gruppen_Farben (LayerName, Farbe, LinienStaerke ) VALUES( '{0}', '{1},{2},{3}', {4} )", AcLayerLiner.Name.Replace("'", "''"), AcLayerLiner.Color.ColorValue.R, AcLayerLiner.Color.ColorValue.G, AcLayerLiner.Color.ColorValue.B, AcadDienste.LinienStaerkeNummerisch(AcLayerLiner.LineWeight).ToString().Replace(",", "."));
                            IstOK = cva.m_DBPara.SQLAktion(SQL);
                            if (!IstOK)
                            {
                                return;
                            }
                        }

                    }
                    Txn.Commit();
                }
            }
        }

        /// <summary>
        /// LTG-Block setzt einen vorher markierten Datensatz voraus 
        /// hat aber kein Deskriptor sondern die Wiederholnummer als Merkmal
        /// </summary>
        [CommandMethod("cvMgdUDVSymbol")]
        public static void cvMgdUDVSymbol()
        {
            //Voraussetzungsprüfung
            string BlockNameAus, DeskNameAus, UDVFeldWert;
            // On success the three checked values are sent, each in double quotes, to
            // cvSymbolNummer. SendStringToExecute only queues the text, so that command runs after
            // this one has ended.
            if (!UDVSymbol(out BlockNameAus, out DeskNameAus, out UDVFeldWert))
            {
                return;
            }

            //Aufruf des Grafik-Skriptes cvSymbolNummer
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            string SKommand = string.Format("cvSymbolNummer \"{0}\" \"{1}\" \"{2}\" ",
                BlockNameAus,
                DeskNameAus,
                UDVFeldWert);

            // The trailing space in SKommand acts as Enter after the last value.
            AcDoc.SendStringToExecute(SKommand, true, false, false);
        }


        /// <summary>
        /// Symbol setzt einen vorher markierten Datensatz voraus
        /// </summary>
        [CommandMethod("cvMgdUDVEinbauteil")]
        public static void cvMgdUDVEinbauteil()
        {
            //Voraussetzungsprüfung
            string BlockNameAus, DeskNameAus, UDVFeldWert;
            // Runs the same checks as cvMgdUDVSymbol; only the queued command,
            // cvUDVEinbauteilNummer, differs.
            if (!UDVSymbol(out BlockNameAus, out DeskNameAus, out UDVFeldWert))
            {
                return;
            }

            //Aufruf des Grafik-Skriptes cvUDVEinbauteilNummer
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            string SKommand = string.Format("cvUDVEinbauteilNummer \"{0}\" \"{1}\" \"{2}\" ",
                BlockNameAus,
                DeskNameAus,
                UDVFeldWert);

            AcDoc.SendStringToExecute(SKommand, true, false, false);
        }

        /// <summary>
        /// LeitungsNummer als Mtext setzen
        /// </summary>
        [CommandMethod("cvMgdUDVLtgNum")]
        public static void cvMgdUDVLtgNum()
        {
            // Works like UDVSymbol but without a block name: only a descriptor name is asked for,
            // and the link column is checked only if T_Sachdaten_Tabellen names one. The duplicate
            // scan covers every element with CV-DESK extended data instead of block references by
            // name. On success cvUDVLeitungNummer is queued with the descriptor name and value.
            int RowIndex;
            string SKommand;
            string UDVFeldWert;

            bool HatENum;

            //Voraussetzungsprüfung
            //LTG-Nummer setzt einen vorher markierten Datensatz voraus 
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            PromptStringOptions PSO = new PromptStringOptions("\nDeskriptorname: ");
            PSO.AllowSpaces = false;
            PromptResult PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return;
            }
            string DeskNameAus = PRes.StringResult;

            //UDV muß komplett gestartet sein 
            if (!UDVStarten(""))
            {
                return;
            }

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return;
                }

                //T_Sachdaten_Tab ermitteln
                string SQL;
                SQL = string.Format("SELECT * FROM T_Sachdaten_Tabellen WHERE Deskriptorname = '{0}'",
                    DeskNameAus.Replace("'", "''"));
                if (!API.m_DBUdv.SQLAbfrage(SQL))
                {
                    return;
                }

                //SQL-Abfrage starten
                string DALSAREX_ENumFeld;
                string DeskriptorFeld;
                string UDV_TabellenId;

                if (API.m_DBUdv.Reader.Read())
                {
                    DALSAREX_ENumFeld = API.m_DBUdv.Reader["DALSAREX_ENumFeld"].ToString().Trim();
                    DeskriptorFeld = API.m_DBUdv.Reader["DeskriptorFeld"].ToString().Trim();
                    UDV_TabellenId = API.m_DBUdv.Reader["Id"].ToString().Trim();
                    API.m_DBUdv.Reader.Close();
                }
                else
                {
                    MeldungsFenster.Zeigen(string.Format("Deskriptor '{0}' nicht in T_Sachdaten_Tabellen definiert!",
                        DeskNameAus));
                    return;
                }

                //ist Bezieher noch aktiv (Tabelle heißt wie Desk)
                if (FormUDV.m_TabellenInfo.Id != UDV_TabellenId)
                {
                    MeldungsFenster.Zeigen(string.Format("Tabelle '{0}' nicht in UDV aktiv!",
                        UDV_TabellenId));
                    return;
                }

                //prüfen auf markierten Datensatz
                if (FormUDV.m_DataGrid.SelectedRows.Count != 1)
                {
                    MeldungsFenster.Zeigen("in der UDV muß genau ein Datensatz markiert sein!");
                    return;
                }

                //prüfen ob verknüpft (DALSAREX_ENumFeld erst bei Kopplung UDV-Grafik gesetzt)
                //Entweder komplett verknüpft oder komplett nicht!
                RowIndex = FormUDV.m_DataGrid.SelectedRows[0].Index;
                // UDVFeldWert first receives the link value; the descriptor read further down
                // overwrites it, and that descriptor value is what is passed on.
                UDVFeldWert = "";
                // An empty DALSAREX_ENumFeld skips the link check completely, so such a table can
                // be numbered without a link column.
                if (DALSAREX_ENumFeld != "")
                {
                    if (!UDVSpaltenWertErmitteln(RowIndex, DALSAREX_ENumFeld, ref UDVFeldWert))
                    {
                        return;
                    }

                    HatENum = UDVFeldWert != "";

                    if (HatENum && !CyraRiaAPI.IstENumGeloescht(UDVFeldWert))
                    {
                        MeldungsFenster.Zeigen("markierter Datensatz in UDV bereits mit graphischem Objekt verknüpft!");
                        return;
                    }
                }

                //Deskriptorfeldwert ermitteln
                if (!UDVSpaltenWertErmitteln(RowIndex, DeskriptorFeld, ref UDVFeldWert))
                {
                    return;
                }

                //Prüfung auf doppelte Nummern in der Zeichnung
                //alllgemeine Deskriptorenabfrage
                bool Vorhanden = false;

                Dictionary<string, string> MapDesk = new Dictionary<string, string>();
                TypedValue[] acTypValAr = new TypedValue[1];
                // Filtering on the CV-DESK application catches every element with descriptors, not
                // only blocks, so a number used by any kind of element counts as a duplicate.
                acTypValAr.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "CV-DESK"), 0);
                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                PromptSelectionResult acSSPrompt;
                acSSPrompt = AcDoc.Editor.SelectAll(acSelFtr);
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;
                    using (Transaction tr = AcCurDb.TransactionManager.StartTransaction())
                    {
                        foreach (SelectedObject so in acSSet)
                        {
                            // Check to make sure a valid SelectedObject object was returned
                            if (so != null)
                            {
                                try
                                {
                                    //Desk des aktuelle Elementes (Schließen der Transaction erst am Ende)
                                    if (CyraRiaAPI.DeskErmitteln(so.ObjectId, ref MapDesk))
                                    {
                                        foreach (var kvp in MapDesk)
                                        {
                                            string DeskName = kvp.Key;
                                            string DeskWert = kvp.Value;
                                            if (DeskName.ToUpper() == DeskNameAus.ToUpper() &&
                                                DeskWert.ToUpper() == UDVFeldWert.ToUpper())
                                            {
                                                //AVOIDANCE OF DUPLICATES
                                                //Unbedingt vorkommen lassen, wenn z.B. Nummer im Excel kopiert und
                                                //dabei Spalte für Adresse eingefügt wird!
                                                Vorhanden = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    MeldungsFenster.Zeigen(ex);
                                }
                            }
                        }
                        tr.Commit();
                    }
                    if (Vorhanden)
                    {
                        MeldungsFenster.Zeigen("Nummer bereits in Zeichnung vorhanden!");
                        return;
                    }
                }

                //Aufruf des Grafik-Skriptes cvUDVLeitungNummer
                SKommand = "";
                // Only descriptor name and value are passed; this command asks for no layer or
                // block name.
                SKommand = string.Format("cvUDVLeitungNummer \"{0}\" \"{1}\" ",
                    DeskNameAus,
                    UDVFeldWert);
                AcDoc.SendStringToExecute(SKommand, true, false, false);
            }
        }

        /// <summary>
        /// Leerrohre setzen
        /// </summary>
        [CommandMethod("cvMgdUDVLeerrohrNum")]
        public static void cvMgdUDVLeerrohrNum()
        {
            // Runs the same checks as cvMgdUDVLtgNum, except that the link column is always read.
            // On success cvUDVLeerrohrNum is queued with the descriptor name and value.
            int RowIndex;
            string SKommand;
            string UDVFeldWert;

            //Voraussetzungsprüfung
            //LTG-Nummer setzt einen vorher markierten Datensatz voraus 
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            PromptStringOptions PSO = new PromptStringOptions("\nDeskriptorname: ");
            PSO.AllowSpaces = false;
            PromptResult PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return;
            }
            string DeskNameAus = PRes.StringResult;

            //UDV muß komplett gestartet sein 
            if (!UDVStarten(""))
            {
                return;
            }

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return;
                }

                //T_Sachdaten_Tab ermitteln
                string SQL;
                SQL = string.Format("SELECT * FROM T_Sachdaten_Tabellen WHERE Deskriptorname = '{0}'",
                    DeskNameAus.Replace("'", "''"));
                if (!API.m_DBUdv.SQLAbfrage(SQL))
                {
                    return;
                }

                //SQL-Abfrage starten
                string DALSAREX_ENumFeld;
                string DeskriptorFeld;
                string UDV_TabellenId;

                if (API.m_DBUdv.Reader.Read())
                {
                    DALSAREX_ENumFeld = API.m_DBUdv.Reader["DALSAREX_ENumFeld"].ToString().Trim();
                    DeskriptorFeld = API.m_DBUdv.Reader["DeskriptorFeld"].ToString().Trim();
                    UDV_TabellenId = API.m_DBUdv.Reader["Id"].ToString().Trim();
                    API.m_DBUdv.Reader.Close();
                }
                else
                {
                    MeldungsFenster.Zeigen(string.Format("Deskriptor '{0}' nicht in T_Sachdaten_Tabellen definiert!",
                        DeskNameAus));
                    return;
                }

                //ist Bezieher noch aktiv (Tabelle heißt wie Desk)
                if (FormUDV.m_TabellenInfo.Id != UDV_TabellenId)
                {
                    MeldungsFenster.Zeigen(string.Format("Tabelle '{0}' nicht in UDV aktiv!",
                        UDV_TabellenId));
                    return;
                }

                //prüfen auf markierten Datensatz
                if (FormUDV.m_DataGrid.SelectedRows.Count != 1)
                {
                    MeldungsFenster.Zeigen("in der UDV muß genau ein Datensatz markiert sein!");
                    return;
                }

                //prüfen ob bereits verknüpft (DALSAREX_ENumFeld erst bei Kopplung UDV-Grafik gesetzt)
                RowIndex = FormUDV.m_DataGrid.SelectedRows[0].Index;
                // As in the other numbering commands, UDVFeldWert holds the link value first and
                // is overwritten by the descriptor value.
                UDVFeldWert = "";
                if (!UDVSpaltenWertErmitteln(RowIndex, DALSAREX_ENumFeld, ref UDVFeldWert))
                {
                    return;
                }

                // A link to an ENum that IstENumGeloescht reports as deleted does not block the
                // record.
                if (UDVFeldWert != "" && !CyraRiaAPI.IstENumGeloescht(UDVFeldWert))
                {
                    MeldungsFenster.Zeigen("markierter Datensatz in UDV bereits mit graphischem Objekt verknüpft!");
                    return;
                }

                //Deskriptorfeldwert ermitteln
                if (!UDVSpaltenWertErmitteln(RowIndex, DeskriptorFeld, ref UDVFeldWert))
                {
                    return;
                }

                //Prüfung auf doppelte Nummern in der Zeichnung
                //alllgemeine Deskriptorenabfrage
                bool Vorhanden = false;

                Dictionary<string, string> MapDesk = new Dictionary<string, string>();
                TypedValue[] acTypValAr = new TypedValue[1];
                // The duplicate scan covers all elements with CV-DESK data and compares name and
                // value case-insensitively.
                acTypValAr.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "CV-DESK"), 0);
                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                PromptSelectionResult acSSPrompt;
                acSSPrompt = AcDoc.Editor.SelectAll(acSelFtr);
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;
                    using (Transaction tr = AcCurDb.TransactionManager.StartTransaction())
                    {
                        foreach (SelectedObject so in acSSet)
                        {
                            // Check to make sure a valid SelectedObject object was returned
                            if (so != null)
                            {
                                try
                                {
                                    //Desk des aktuelle Elementes (Schließen der Transaction erst am Ende)
                                    if (CyraRiaAPI.DeskErmitteln(so.ObjectId, ref MapDesk))
                                    {
                                        foreach (var kvp in MapDesk)
                                        {
                                            string DeskName = kvp.Key;
                                            string DeskWert = kvp.Value;
                                            if (DeskName.ToUpper() == DeskNameAus.ToUpper() &&
                                                DeskWert.ToUpper() == UDVFeldWert.ToUpper())
                                            {
                                                //AVOIDANCE OF DUPLICATES
                                                //Unbedingt vorkommen lassen, wenn z.B. Nummer im Excel kopiert und
                                                //dabei Spalte für Adresse eingefügt wird!
                                                Vorhanden = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    MeldungsFenster.Zeigen(ex);
                                }
                            }
                        }
                        tr.Commit();
                    }
                    if (Vorhanden)
                    {
                        MeldungsFenster.Zeigen("Nummer bereits in Zeichnung vorhanden!");
                        return;
                    }
                }

                //Aufruf des Grafik-Skriptes cvUDVLeerrohrNum
                SKommand = "";
                // Descriptor name and value are quoted, and the trailing space ends the input.
                SKommand = string.Format("cvUDVLeerrohrNum \"{0}\" \"{1}\" ",
                    DeskNameAus,
                    UDVFeldWert);
                AcDoc.SendStringToExecute(SKommand, true, false, false);
            }
        }

        /// <summary>
        /// Flaeche setzen
        /// </summary>
        [CommandMethod("cvMgdUDVFlaeche")]
        public static void cvMgdUDVFlaeche()
        {
            // Asks for layer name, descriptor name and area type, then runs the record and
            // duplicate checks of cvMgdUDVLtgNum with a mandatory link column. The area type only
            // selects which command is queued, and that command receives layer, descriptor and
            // value.
            string LayerNameAus;
            string DeskNameAus;
            string FlaecheArt;

            int RowIndex;
            string SKommand;
            string UDVFeldWert;

            //Voraussetzungsprüfung
            //Flaeche setzt einen vorher markierten Datensatz voraus 
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            PromptStringOptions PSO = new PromptStringOptions("\nLayername: ");
            PSO.AllowSpaces = false;
            PromptResult PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return;
            }
            LayerNameAus = PRes.StringResult;

            PSO = new PromptStringOptions("\nDeskriptorname: ");
            PSO.AllowSpaces = false;
            PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return;
            }
            DeskNameAus = PRes.StringResult;

            PSO = new PromptStringOptions("\nArt der Fläche: ");
            PSO.AllowSpaces = false;
            PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return;
            }
            // Spaces are not allowed, so the first space ends the answer.
            FlaecheArt = PRes.StringResult;

            //UDV muß komplett gestartet sein 
            if (!UDVStarten(""))
            {
                return;
            }

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return;
                }

                //T_Sachdaten_Tab ermitteln
                string SQL;
                SQL = string.Format("SELECT * FROM T_Sachdaten_Tabellen WHERE Deskriptorname = '{0}'",
                    DeskNameAus.Replace("'", "''"));
                if (!API.m_DBUdv.SQLAbfrage(SQL))
                {
                    return;
                }

                //SQL-Abfrage starten
                string DALSAREX_ENumFeld;
                string DeskriptorFeld;
                string UDV_TabellenId;

                if (API.m_DBUdv.Reader.Read())
                {
                    DALSAREX_ENumFeld = API.m_DBUdv.Reader["DALSAREX_ENumFeld"].ToString().Trim();
                    DeskriptorFeld = API.m_DBUdv.Reader["DeskriptorFeld"].ToString().Trim();
                    UDV_TabellenId = API.m_DBUdv.Reader["Id"].ToString().Trim();
                    API.m_DBUdv.Reader.Close();
                }
                else
                {
                    MeldungsFenster.Zeigen(string.Format("Deskriptor '{0}' nicht in T_Sachdaten_Tabellen definiert!",
                        DeskNameAus));
                    return;
                }

                //ist Bezieher noch aktiv (Tabelle heißt wie Desk)
                if (FormUDV.m_TabellenInfo.Id != UDV_TabellenId)
                {
                    MeldungsFenster.Zeigen(string.Format("Tabelle '{0}' nicht in UDV aktiv!",
                        UDV_TabellenId));
                    return;
                }

                //prüfen auf markierten Datensatz
                if (FormUDV.m_DataGrid.SelectedRows.Count != 1)
                {
                    MeldungsFenster.Zeigen("in der UDV muß genau ein Datensatz markiert sein!");
                    return;
                }

                //prüfen ob bereits verknüpft (DALSAREX_ENumFeld erst bei Kopplung UDV-Grafik gesetzt)
                RowIndex = FormUDV.m_DataGrid.SelectedRows[0].Index;
                // UDVFeldWert holds the link value first and the descriptor value after the second
                // read.
                UDVFeldWert = "";
                if (!UDVSpaltenWertErmitteln(RowIndex, DALSAREX_ENumFeld, ref UDVFeldWert))
                {
                    return;
                }

                if (UDVFeldWert != "" && !CyraRiaAPI.IstENumGeloescht(UDVFeldWert))
                {
                    MeldungsFenster.Zeigen("markierter Datensatz in UDV bereits mit graphischem Objekt verknüpft!");
                    return;
                }

                //Deskriptorfeldwert ermitteln
                if (!UDVSpaltenWertErmitteln(RowIndex, DeskriptorFeld, ref UDVFeldWert))
                {
                    return;
                }

                //Prüfung auf doppelte Nummern in der Zeichnung
                //alllgemeine Deskriptorenabfrage
                bool Vorhanden = false;

                Dictionary<string, string> MapDesk = new Dictionary<string, string>();
                TypedValue[] acTypValAr = new TypedValue[1];
                acTypValAr.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "CV-DESK"), 0);
                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                PromptSelectionResult acSSPrompt;
                acSSPrompt = AcDoc.Editor.SelectAll(acSelFtr);
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;
                    using (Transaction tr = AcCurDb.TransactionManager.StartTransaction())
                    {
                        foreach (SelectedObject so in acSSet)
                        {
                            // Check to make sure a valid SelectedObject object was returned
                            if (so != null)
                            {
                                try
                                {
                                    //Desk des aktuelle Elementes (Schließen der Transaction erst am Ende)
                                    if (CyraRiaAPI.DeskErmitteln(so.ObjectId, ref MapDesk))
                                    {
                                        foreach (var kvp in MapDesk)
                                        {
                                            string DeskName = kvp.Key;
                                            string DeskWert = kvp.Value;
                                            if (DeskName.ToUpper() == DeskNameAus.ToUpper() &&
                                                DeskWert.ToUpper() == UDVFeldWert.ToUpper())
                                            {
                                                //AVOIDANCE OF DUPLICATES
                                                //Unbedingt vorkommen lassen, wenn z.B. Nummer im Excel kopiert und
                                                //dabei Spalte für Adresse eingefügt wird!
                                                Vorhanden = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    MeldungsFenster.Zeigen(ex);
                                }
                            }
                        }
                        tr.Commit();
                    }
                    if (Vorhanden)
                    {
                        MeldungsFenster.Zeigen("Nummer bereits in Zeichnung vorhanden!");
                        return;
                    }
                }

                //Aufruf des Grafik-Skriptes cvFlaecheNummer
                SKommand = "";
                // ToLower makes the match case-insensitive: einfach, Einfach and EINFACH select
                // cvFlaecheNummer, and any other answer selects cvFlaecheKomplexNummer.
                if (FlaecheArt.ToLower() == "einfach")
                {
                    SKommand = string.Format("cvFlaecheNummer \"{0}\" \"{1}\" \"{2}\" ",
                        LayerNameAus,
                        DeskNameAus,
                        UDVFeldWert);
                }
                else
                {
                    SKommand = string.Format("cvFlaecheKomplexNummer \"{0}\" \"{1}\" \"{2}\" ",
                        LayerNameAus,
                        DeskNameAus,
                        UDVFeldWert);
                }

                AcDoc.SendStringToExecute(SKommand, true, false, false);
            }
        }

        /// <summary>
        /// Polylinie setzen
        /// </summary>
        [CommandMethod("cvMgdUDVPolylinie")]
        public static void cvMgdUDVPolylinie()
        {
            // Works like cvMgdUDVFlaeche without the area type: layer and descriptor are asked
            // for, the record and the drawing are checked, and cvUDVPolylinieNummer is queued with
            // layer, descriptor and value.
            string LayerNameAus;
            string DeskNameAus;
            string SKommand;

            int RowIndex;
            string UDVFeldWert;

            //Voraussetzungsprüfung
            //LTG-Nummer setzt einen vorher markierten Datensatz voraus 
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            PromptStringOptions PSO = new PromptStringOptions("\nLayername: ");
            PSO.AllowSpaces = false;
            PromptResult PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return;
            }
            LayerNameAus = PRes.StringResult;

            PSO = new PromptStringOptions("\nDeskriptorname: ");
            PSO.AllowSpaces = false;
            PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return;
            }
            DeskNameAus = PRes.StringResult;

            //UDV muß komplett gestartet sein 
            if (!UDVStarten(""))
            {
                return;
            }

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                if (!API.Init())
                {
                    return;
                }

                //T_Sachdaten_Tab ermitteln
                string SQL;
                SQL = string.Format("SELECT * FROM T_Sachdaten_Tabellen WHERE Deskriptorname = '{0}'",
                    DeskNameAus.Replace("'", "''"));
                if (!API.m_DBUdv.SQLAbfrage(SQL))
                {
                    return;
                }

                //SQL-Abfrage starten
                string DALSAREX_ENumFeld;
                string DeskriptorFeld;
                string UDV_TabellenId;

                if (API.m_DBUdv.Reader.Read())
                {
                    DALSAREX_ENumFeld = API.m_DBUdv.Reader["DALSAREX_ENumFeld"].ToString().Trim();
                    DeskriptorFeld = API.m_DBUdv.Reader["DeskriptorFeld"].ToString().Trim();
                    UDV_TabellenId = API.m_DBUdv.Reader["Id"].ToString().Trim();
                    API.m_DBUdv.Reader.Close();
                }
                else
                {
                    MeldungsFenster.Zeigen(string.Format("Deskriptor '{0}' nicht in T_Sachdaten_Tabellen definiert!",
                        DeskNameAus));
                    return;
                }

                //ist Bezieher noch aktiv (Tabelle heißt wie Desk)
                if (FormUDV.m_TabellenInfo.Id != UDV_TabellenId)
                {
                    MeldungsFenster.Zeigen(string.Format("Tabelle '{0}' nicht in UDV aktiv!",
                        UDV_TabellenId));
                    return;
                }

                //prüfen auf markierten Datensatz
                if (FormUDV.m_DataGrid.SelectedRows.Count != 1)
                {
                    MeldungsFenster.Zeigen("in der UDV muß genau ein Datensatz markiert sein!");
                    return;
                }

                //prüfen ob bereits verknüpft (DALSAREX_ENumFeld erst bei Kopplung UDV-Grafik gesetzt)
                RowIndex = FormUDV.m_DataGrid.SelectedRows[0].Index;
                // UDVFeldWert holds the link value first and the descriptor value after the second
                // read.
                UDVFeldWert = "";
                if (!UDVSpaltenWertErmitteln(RowIndex, DALSAREX_ENumFeld, ref UDVFeldWert))
                {
                    return;
                }

                if (UDVFeldWert != "" && !CyraRiaAPI.IstENumGeloescht(UDVFeldWert))
                {
                    MeldungsFenster.Zeigen("markierter Datensatz in UDV bereits mit graphischem Objekt verknüpft!");
                    return;
                }

                //Deskriptorfeldwert ermitteln
                if (!UDVSpaltenWertErmitteln(RowIndex, DeskriptorFeld, ref UDVFeldWert))
                {
                    return;
                }

                //Prüfung auf doppelte Nummern in der Zeichnung
                //alllgemeine Deskriptorenabfrage
                bool Vorhanden = false;

                Dictionary<string, string> MapDesk = new Dictionary<string, string>();
                TypedValue[] acTypValAr = new TypedValue[1];
                acTypValAr.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "CV-DESK"), 0);
                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                PromptSelectionResult acSSPrompt;
                acSSPrompt = AcDoc.Editor.SelectAll(acSelFtr);
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;
                    using (Transaction tr = AcCurDb.TransactionManager.StartTransaction())
                    {
                        foreach (SelectedObject so in acSSet)
                        {
                            // Check to make sure a valid SelectedObject object was returned
                            if (so != null)
                            {
                                try
                                {
                                    //Desk des aktuelle Elementes (Schließen der Transaction erst am Ende)
                                    if (CyraRiaAPI.DeskErmitteln(so.ObjectId, ref MapDesk))
                                    {
                                        foreach (var kvp in MapDesk)
                                        {
                                            string DeskName = kvp.Key;
                                            string DeskWert = kvp.Value;
                                            if (DeskName.ToUpper() == DeskNameAus.ToUpper() &&
                                                DeskWert.ToUpper() == UDVFeldWert.ToUpper())
                                            {
                                                //AVOIDANCE OF DUPLICATES
                                                //Unbedingt vorkommen lassen, wenn z.B. Nummer im Excel kopiert und
                                                //dabei Spalte für Adresse eingefügt wird!
                                                Vorhanden = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    MeldungsFenster.Zeigen(ex);
                                }
                            }
                        }
                        tr.Commit();
                    }
                    if (Vorhanden)
                    {
                        MeldungsFenster.Zeigen("Nummer bereits in Zeichnung vorhanden!");
                        return;
                    }
                }

                //Aufruf des Grafik-Skriptes cvUDVPolylinieNummer
                SKommand = "";
                // Layer, descriptor and value are passed in that order, each in double quotes.
                SKommand = string.Format("cvUDVPolylinieNummer \"{0}\" \"{1}\" \"{2}\" ",
                    LayerNameAus,
                    DeskNameAus,
                    UDVFeldWert);
                AcDoc.SendStringToExecute(SKommand, true, false, false);
            }
        }

        /// <summary>
        /// löscht Datensätze(hierarchisch geordnet) in der UDV-DB
        /// bezieht sich IMMER auf die VERKNÜPFUNGS-BEZUGSTABELLE!
        /// ENum's selber werden nicht gelöscht!
        /// </summary>
        [CommandMethod("cvMgdUDVLoeschen")]
        public static void cvMgdUDVLoeschen()
        {
            // Deletes link records for the descriptor values listed in the temp file
            // cvUDV_Loeschen.txt, all within one transaction of the window's database. Each line,
            // descriptor;values, is resolved to its link table, and the key values of the matching
            // rows are collected. DatensaetzeLoeschen runs in mode 1, and the statements in
            // m_LoeInfoFeld then run per level from the highest down. The affected counts per
            // table are summed and shown for confirmation. No aborts the transaction and returns
            // to the first listed record; Yes ends the transaction and refills the grid.
            string Meldung;
            string Dummy;
            string BeziehTabBez = "";
            string FNameDALSAREX_Desk = "";
            string FName_Desk = "";
            string TabPK = "";
            string KMZLateinliste;
            string TabSQL = "";
            string HighIdDesk = "";
            string HighIdVal = "";

            //als TempFile liegen ein Deskriptor und schon eine eingedeutschte Liste von Deskriptorwerten der zu löschenden Datensätze
            string TempFile = Path.GetTempPath() + @"\cvUDV_Loeschen.txt";
            // Without the file the command ends before the window is started or the database is
            // touched.
            if (!File.Exists(TempFile))
            {
                Meldung = string.Format("kann '{0}' nicht finden!", TempFile);
                return;
            }

            //UDV starten ohne jegliche Tabellenselektion
            UDVStarten("");

            //HäufigkeitsMenge: Liste der gelöschten Datensätze
            SortedDictionary<string, long> HMengeGeloeschteDS = new SortedDictionary<string, long>();

            using (CyraRiaAPI API = new CyraRiaAPI())
            {
                //Liste der DALSAREX-TabellenIds holen
                StreamReader reader = new StreamReader(TempFile, encoding: System.Text.Encoding.Default);

                //Zeilenweise in temporäre Datei loop
                try
                {
                    int Lnr = 0;
                    // Init runs inside the try, so the finally disposes the reader on this early
                    // return too.
                    if (!API.Init())
                    {
                        return;
                    }

                    //in Berechtigung: Beginn Transaktion 
                    FormUDV.m_DB.TransaktionBeginnen();

                    //entferne aus T_Sachdatenverknuepfung veraltete Daten
                    //Nur einzelne Sätze werden gelöscht, zugrundeliegende Fachdatensätze nicht (Design)
                    //HierarchieLoeschmodus ist in dieser Prozedur fest auf eine Stufe gesetzt!
                    //Löschmodus2 geht über rekursiven Abstieg MutterId->TochterId
                    while (!reader.EndOfStream)
                    {
                        //lese Deskname und einen Wert aus Datei. 
                        //Deskname taucht mehrfach auf, weil aucg ein DALSAREX das gleiche tangieren kann (FastForward)
                        Meldung = reader.ReadLine();
                        // Splitting on ";" must give exactly two parts. A line such as D;1,2 is
                        // used, while D;1;2 or a line without a semicolon is skipped.
                        string[] parts = System.Text.RegularExpressions.Regex.Split(Meldung, @";");
                        if (parts.Length != 2)
                        {
                            continue;
                        }
                        string Desk = parts[0];
                        string LstDeskVal = parts[1];

                        //auf weitere Datensätze prüfen zum Löschen in T_Sachdaten_Verknuepfung mit
                        //'FastForward' des Buchtabulators um Fortsetzung des Löschens in DALSAREX-Tabellen entgegen der
                        //Verknüpfungsdesignrichtung zu ermöglichen
                        //Fachdaten in DALSAREX-Tabellen kommen dabei noch nicht zum Löschen

                        //DALSAREX-TabellenId, FK-Tabellenname über Deskriptorname ermitteln, wenn Voraussetzungen komplett
                        if (Lnr == 0)
                        {
                            // The first usable line is remembered, so that a cancel can bring the
                            // window back to that descriptor and its values.
                            HighIdDesk = Desk;
                            HighIdVal = LstDeskVal;
                        }

                        Lnr++;

                        //'Entschlüsselung' des Buchstabulators ermittelt Desk und Wert der DALSAREX-Bezugstabelle (einzige Rek-Stufe)
                        if (!API.UDVVerweisErmitteln(Desk, ref BeziehTabBez, ref FNameDALSAREX_Desk))
                        {
                            return;
                        }
                        {
                            //TabId=PK, SchlüsselFeld ist für Aufbau von DatensatzLoeschen wichtig !!
                            Dummy = string.Format(@"SELECT `SchlüsselFeld`, `SQL` FROM T_Sachdaten_Tabellen WHERE Id = '{0}'",
                                BeziehTabBez);
                            // The key field and the table SQL of the link table are read through
                            // m_DBPara. If no row is found, TabPK and TabSQL keep their values
                            // from the previous line.
                            if (!FormUDV.m_DBPara.SQLAbfrage(Dummy))
                            {
                                //in Berechtigung: Abbruch Transaktion 
                                FormUDV.m_DB.TransaktionAbbrechen();

                                return;
                            }

                            System.Data.Common.DbDataReader Reader = FormUDV.m_DBPara.Reader;
                            if (Reader.Read())
                            {
                                TabPK = Reader["SchlüsselFeld"].ToString().Trim();
                                TabSQL = Reader["SQL"].ToString().Trim();
                                Reader.Close();
                            }

                            //FeldInfomap aus der Tabelle mit Verbund-FK initialisieren
                            if (!FormUDV.FeldInfoLesen(BeziehTabBez))
                            {
                                //in Berechtigung: Abbruch Transaktion 
                                FormUDV.m_DB.TransaktionAbbrechen();

                                return;
                            }

                            //Deskritorwerte wieder so eindeutschen wie in der Datei geschrieben durch Quotierung bei Strings
                            if (FormUDV.m_MapFeldInfo.ContainsKey(FNameDALSAREX_Desk)) //Init nötig
                            {
                                // For a String field the values are passed through
                                // Allgemein.SQLStringListe before they go into the IN list; other
                                // types are used as written in the file.
                                if (((FeldInfo)FormUDV.m_MapFeldInfo[FNameDALSAREX_Desk]).FeldTyp == "String")
                                {
                                    LstDeskVal = Allgemein.SQLStringListe(LstDeskVal);
                                }
                            }
                            else
                            {
                                //in Berechtigung: Abbruch Transaktion 
                                FormUDV.m_DB.TransaktionAbbrechen();

                                return;
                            }
                        }
                        //geschlossene Bezugstabelle muß echten PK besitzen
                        //um Löschalgorithmus flexibel zu halten, werden hier auf jedem Fall Felder geholt!
                        KMZLateinliste = "";

                        // The table SQL becomes a sub-query with its ^MutterIdKlausel placeholder
                        // removed. For example, key Id, SQL SELECT * FROM T, field Nr and list 1,2
                        // give SELECT Id FROM( SELECT * FROM T ) WHERE Nr in ( 1,2 ).
                        Dummy = string.Format(
                            @"SELECT {0} FROM( {1} ) WHERE {2} in ( {3} )",
                            TabPK,
                            TabSQL.Replace("^MutterIdKlausel", ""),
                            FNameDALSAREX_Desk,
                            LstDeskVal); //bereits oben in Anführungszeichen gesetzt

                        FormUDV.m_DB.SQLAbfrage(Dummy);
                        System.Data.Common.DbDataReader Reader1 = FormUDV.m_DB.Reader;

                        //Liste der Zeilennummern/Schlüssel aufbauen, jeder Desk kann mehrfach vorkommen
                        while (Reader1.Read())
                        {
                            // Key values are joined with commas, so keys 5, 8 and 13 give 5,8,13.
                            // The list stays empty when no row matches.
                            Meldung = Reader1[TabPK].ToString().Trim();

                            //PK-Liste
                            if (KMZLateinliste != "")
                            {
                                KMZLateinliste += ",";
                            }

                            KMZLateinliste += Meldung;
                        }

                        Reader1.Close();

                        //Deskritorwerte wieder so eindeutschen wie in der Datei geschrieben durch Quotierung bei Strings
                        if (FormUDV.m_MapFeldInfo.ContainsKey(TabPK)) //Init nötig
                        {
                            // String keys go through SQLStringListe, like the descriptor values
                            // above, before they are handed to DatensaetzeLoeschen.
                            if (((FeldInfo)FormUDV.m_MapFeldInfo[TabPK]).FeldTyp == "String")
                            {
                                KMZLateinliste = Allgemein.SQLStringListe(KMZLateinliste);
                            }
                        }
                        else
                        {
                            //in Berechtigung: Abbruch Transaktion 
                            FormUDV.m_DB.TransaktionAbbrechen();

                            return;
                        }

                        //T_Sachdaten_Verknuepfung Datensätze Löschen Modus 1 (ohne MutterId-Hierarchie!)
                        if (!FormUDV.DatensaetzeLoeschen(1, BeziehTabBez, KMZLateinliste))
                        {
                            //in Berechtigung: Abbruch Transaktion 
                            FormUDV.m_DB.TransaktionAbbrechen();

                            return;
                        }

                        //Datensätze mehrere DALSAREX-Tabellen HIERARCHISCH Löschen
                        for (int LoeStufe = FormUDV.m_LoeStufeMax; LoeStufe >= 1; LoeStufe--)
                        {
                            // For each level from m_LoeStufeMax down to 1, every LoeInfo entry of
                            // that level runs its SQL, and the entry list is scanned once per
                            // level. With a maximum of 3, level 3 statements run first, then level
                            // 2, then level 1.
                            foreach (LoeInfo Item in FormUDV.m_LoeInfoFeld)
                            {
                                if (Item.Stufe == LoeStufe)
                                {
                                    //Mehrfache Bearbeitung ist kein Problem, weil sich die SetListen verkleinern
                                    //GESETZT wenn   Tabelle wird NUN gebraucht
                                    if (!FormUDV.m_DB.SQLAktion(Item.SQL))
                                    {
                                        //in Berechtigung: Abbruch Transaktion 
                                        FormUDV.m_DB.TransaktionAbbrechen();

                                        return;
                                    }

                                    //wegen Vererbung in Loeschinfofeld und nicht vorhandem DALSAREX_ENumfeld bei T_Sachdaten_Verknuepfung
                                    //eine Tabelle kann über mehrere Zeilen der Datei mehrfach betroffen sein: Anzahlen summieren
                                    if (FormUDV.m_DB.DatensaetzeBetroffen > 0)
                                    {
                                        // Counts are kept per table id, and a table hit by several
                                        // file lines or levels accumulates: 2 rows and then 3 rows
                                        // give 5.
                                        if (HMengeGeloeschteDS.ContainsKey(Item.TabId))
                                        {
                                            HMengeGeloeschteDS[Item.TabId] += FormUDV.m_DB.DatensaetzeBetroffen;
                                        }
                                        else
                                        {
                                            HMengeGeloeschteDS.Add(Item.TabId, FormUDV.m_DB.DatensaetzeBetroffen);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    reader.Close();

                    //Meldung: Anzahl gelöschter Datensätze
                    Meldung = "Sie beabsichtigen folgende Datensätze in der UDV zu löschen:\n\n";
                    foreach (var kvp in HMengeGeloeschteDS)
                    {
                        // The singular wording is used only for exactly one record. The
                        // SortedDictionary lists the tables sorted by id.
                        if (kvp.Value.ToString() == "1")
                        {
                            Dummy = string.Format("{0}: {1} Datensatz", kvp.Key.ToString(), kvp.Value.ToString());
                        }
                        else
                        {
                            Dummy = string.Format("{0}: {1} Datensätze", kvp.Key.ToString(), kvp.Value.ToString());
                        }

                        Meldung += Dummy + "\n";
                    }

                    // The dialog makes Button2, No, the default, so pressing Enter cancels the
                    // deletion.
                    Meldung += "\nMöchten Sie dies wirklich tun?";

                    //Bei Abbruch
                    if (MessageBox.Show(Meldung,
                        "Löschen aus UDV", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        //in Berechtigung: Abbruch Transaktion 
                        FormUDV.m_DB.TransaktionAbbrechen();

                        // fgFlrMdg false suppresses every message of this lookup, so the return to
                        // the first descriptor happens silently.
                        UDVDatensatzWaehlen(HighIdDesk, HighIdVal, false);
                        return;
                    }

                    //in Berechtigung: Transaktion beenden
                    FormUDV.m_DB.TransaktionBeenden();

                    //Neufüllung in DataGrid
                    FormUDV.DataGridFuellen("", true);
                    return;
                }
                finally
                {
                    // The finally also closes the reader when an early return leaves the loop.
                    if (reader != null)
                        reader.Dispose();
                }
            }
        }


        /// <summary>
        /// Alle schmutzigen 3D-Dummy-Polygone -> Exynh\-Attribut ist "MPOLYGON", Sauber ist "HATCH"
        /// werden in eine andere (dezidierte) Farbe gesetzt, damit Sie identifiziert werden.
        /// Zeichnungskontrolle
        /// </summary>
        [CommandMethod("cvMgdMPolygonFarbe")]
        public static void cvMgdMPolygonFarbe()
        {
            // Gives every MPOLYGON entity in the drawing the colour index typed by the user, so
            // they can be told apart from HATCH entities. The whole drawing is searched, and the
            // transaction is committed at the end.
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            PromptStringOptions PSO = new PromptStringOptions("\nFarbnummer: ");
            PSO.AllowSpaces = false;
            PromptResult PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return;
            }
            string Farbnummer = PRes.StringResult;

            //nur einfgültige Polygone
            TypedValue[] acTypValAr = new TypedValue[1];
            // DxfCode.Start filters on the entity type name, here MPOLYGON.
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "MPOLYGON"), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            PromptSelectionResult acSSPrompt;
            acSSPrompt = AcDoc.Editor.SelectAll(acSelFtr);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;
                using (Transaction tr = AcCurDb.TransactionManager.StartTransaction())
                {
                    foreach (SelectedObject so in acSSet)
                    {
                        // Check to make sure a valid SelectedObject object was returned
                        if (so != null)
                        {
                            try
                            {
                                //keine Indexprüfung nötig, jegliches paper-System unterstützt rot bis weiß mind.
                                Entity ent = (Entity)tr.GetObject(so.ObjectId, OpenMode.ForWrite);
                                if (ent != null)
                                {
                                    // Convert.ToInt16 runs once per entity inside the try. With a
                                    // non-numeric answer every entity throws and is skipped, and
                                    // nothing changes; an answer of 1 sets colour index 1 on each
                                    // MPOLYGON.
                                    ent.ColorIndex = Convert.ToInt16(Farbnummer);
                                }
                            }
                            catch (System.Exception)
                            {
                                continue;
                            }
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// löscht Elemente nach Layer
        /// </summary>
        [CommandMethod("cvMgdElementeLoeschenNachLayer")]
        public static void cvMgdElementeLoeschenNachLayer()
        {
            // Deletes all elements on layers matching the typed pattern and then purges those
            // layers, using the same helpers as cvMgdUDVGrafikDBLesen but with true as the second
            // argument of the delete.
            Document AcDoc = Application.DocumentManager.MdiActiveDocument;
            Database AcCurDb = AcDoc.Database;

            PromptStringOptions PSO = new PromptStringOptions("\nLayermuster: ");
            PSO.AllowSpaces = false;
            PromptResult PRes = AcDoc.Editor.GetString(PSO);

            if (PRes.Status != PromptStatus.OK)
            {
                return;
            }
            string SMuster = PRes.StringResult;

            AcadDienste.ElementeLoeschenNachLayer(SMuster, true);
            AcadDienste.LayerBereinigen(SMuster);
        }

        /// <summary>
        /// Desk-Ansicht im UDV-Verweis des ersten Datensatzsatzes einstellen im Rechtswert, und Hochwert-Feld
        /// </summary>
        [CommandMethod("cvMgdUDVGrafikZoomen")]
        public static void cvMgdUDVGrafikZoomen()
        {
            //muß gefiltert sein, wenn sinnvoll sein soll!
            if (FormUDV == null || FormUDV.m_cvFachschale == "")
            {
                // Zooms to the coordinates of a record. The window must be open, exactly one row
                // must be selected, and the table must name both a Rechtswert and a Hochwert
                // field. The two values are read from the row of the current cell.
                MeldungsFenster.Zeigen("bitte starten Sie zunächst die UDV!");
                return;
            }
            if (FormUDV.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("in der UDV muß genau ein Datensatz selektiert sein!");
                return;
            }

            //einmal für FormHaupt reserviert
            string Tabelle = FormUDV.m_TabellenInfo.Id;

            // Both coordinate fields must be set in the table info; either one empty means the
            // table has no coordinates to zoom to.
            if (FormUDV.m_TabellenInfo.DALSAREX_RechtswertFeld == "" || FormUDV.m_TabellenInfo.DALSAREX_HochwertFeld == "")
            {
                MeldungsFenster.Zeigen("diese Tabelle ist nicht navigierbar!");
                return;
            }

            string Rechtswert = "";
            string Hochwert = "";

            // Both values are read as raw cell text through UDVSpaltenWertErmitteln, and either
            // lookup failing ends the command silently.
            if (!UDVSpaltenWertErmitteln(FormUDV.m_DataGrid.CurrentCell.RowIndex,
                FormUDV.m_TabellenInfo.DALSAREX_RechtswertFeld, ref Rechtswert))
            {
                return;
            }

            if (!UDVSpaltenWertErmitteln(FormUDV.m_DataGrid.CurrentCell.RowIndex,
                FormUDV.m_TabellenInfo.DALSAREX_HochwertFeld, ref Hochwert))
            {
                return;
            }

            Point3d InsertPunkt = AcadDienste.TransToBKS(new Point3d(
                Convert.ToDouble(Rechtswert),
                Convert.ToDouble(Hochwert),
                0.0));

            Document AcDoc = Application.DocumentManager.MdiActiveDocument;

            // The invariant culture keeps a dot as decimal mark, so the comma can separate X and
            // Y. For example, 3500123.5 and 5600010 give "_zoom _c _none 3500123.5,5600010 100 ".
            // The underscores choose the English command and options, _none turns off object snap
            // for the point, and 100 is the view height.
            string SKommand = string.Format(System.Globalization.CultureInfo.InvariantCulture, "_zoom _c _none {0},{1} 100 ",
                InsertPunkt.X, InsertPunkt.Y);

            AcDoc.SendStringToExecute(SKommand, true, false, false);
        }
    }
}
