/*
 * Reads the administration tables of the parameter database through m_DBPara and uses them to
 * build the table tree, to look up predefined filters and document links, and to open the main and
 * history data connections. Several methods share m_DBPara and read each result through its
 * Reader, closing it after use before the next query. BaumTabellenAufbauen fills BaumTabellen from
 * the structure rows. DatensatzSelektierenFiltern later walks those nodes to switch the active
 * table, then filters or selects rows in dataGridView1. DatenQuelleVerbinden and
 * DatenQuelleHistVerbinden resolve a source name to provider, connection string and DBMS, replace
 * m_DB or m_DBHist, and record the name after a successful connect so that a later call with the
 * same name keeps the connection. The SQLsAusfuehren and SQLAusfuehren helpers run statements
 * inside one transaction and roll it back at the first failing statement.
 */
using syvaVio;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraSplashScreen;
using Ionic.Zip;
using Newtonsoft.Json.Linq;
using StringVerschluesselung;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using cvBRIDETEC;
using FilterBedingung = cvBRIDETEC.FilterBedingung;
using Task = System.Threading.Tasks.Task;
using Word = Microsoft.Office.Interop.Word;

namespace syneVo
{
    public partial class FormHaupt : Form
    {
        /// <summary>
        /// Reads every row of T_Vwg_Referenzdokumente_Verknuepfungen into a list ordered by file
        /// name, path and action, trimming each value. A failed query or an empty table gives an
        /// empty list rather than null, so callers can iterate without a check.
        /// </summary>
        private List<RefDokVerknuepfung> HoleRefDokVerknuepfungen()
        {
            List<RefDokVerknuepfung> refDokVerknuepfungen = new List<RefDokVerknuepfung>();

            string SQL = "SELECT DateiName, UDVBezeichnerPfad, Aktion FROM T_Vwg_Referenzdokumente_Verknuepfungen ORDER BY 1, 2, 3";
            // On a failed query the reader is still closed, so the shared m_DBPara reader is free
            // for the next query.
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                m_DBPara.Reader.Close();
                return refDokVerknuepfungen;
            }

            if (!m_DBPara.Reader.HasRows)
            {
                m_DBPara.Reader.Close();
                return refDokVerknuepfungen;
            }

            // Each column value goes through ToString, so a database null becomes an empty string
            // before Trim.
            while (m_DBPara.Reader.Read())
            {
                var rdv = new RefDokVerknuepfung();
                rdv.m_DateiName = m_DBPara.Reader["DateiName"].ToString().Trim();
                rdv.m_UDVBezeichnerPfad = m_DBPara.Reader["UDVBezeichnerPfad"].ToString().Trim();
                rdv.m_Aktion = m_DBPara.Reader["Aktion"].ToString().Trim();
                refDokVerknuepfungen.Add(rdv);
            }

            m_DBPara.Reader.Close();

            return refDokVerknuepfungen;
        }


        /// <summary>
        /// Reports whether T_Dokumente holds at least one row matching the link's file name and
        /// path. The query goes to m_DBDokuAlternativ when m_fgDokuAlternativ is set, otherwise to
        /// m_DBDoku.
        /// </summary>
        private bool RefDokVerknuepfungVorhanden(RefDokVerknuepfung rdv)
        {
            // Single quotes are doubled so the values stay inside their SQL literals, and a null
            // field counts as an empty string; for example the file name Plan's.pdf is written as
            // 'Plan''s.pdf'.
            string SQL = string.Format("SELECT * FROM T_Dokumente WHERE DateiName = '{0}' AND UDVBezeichnerPfad = '{1}'",
                                       (rdv.m_DateiName ?? "").Replace("'", "''"),
                                       (rdv.m_UDVBezeichnerPfad ?? "").Replace("'", "''"));

            // Both branches do the same on different connections: only HasRows is checked, no row
            // is read, and the reader is closed on every exit.
            if (!m_fgDokuAlternativ)
            {
                if (!m_DBDoku.SQLAbfrage(SQL))
                {
                    m_DBDoku.Reader.Close();
                    return false;
                }

                if (!m_DBDoku.Reader.HasRows)
                {
                    m_DBDoku.Reader.Close();
                    return false;
                }

                m_DBDoku.Reader.Close();
            }
            else
            {
                if (!m_DBDokuAlternativ.SQLAbfrage(SQL))
                {
                    m_DBDokuAlternativ.Reader.Close();
                    return false;
                }

                if (!m_DBDokuAlternativ.Reader.HasRows)
                {
                    m_DBDokuAlternativ.Reader.Close();
                    return false;
                }

                m_DBDokuAlternativ.Reader.Close();
            }



            return true;
        }




        /// <summary>
        /// Runs a batch as one transaction on a SYVELIO.DB connection: blank entries are skipped,
        /// each statement is trimmed, and the first failing statement rolls back everything already
        /// run in this call and returns false. A null list returns false without opening a
        /// transaction, while an empty list or one holding only blanks commits an empty transaction
        /// and returns true.
        /// </summary>
        private bool SQLsAusfuehren(SYVELIO.DB db, List<string> SQLs)
        {
            if (SQLs == null)
                return false;

            db.TransaktionBeginnen();

            foreach (var sql in SQLs)
            {
                if (string.IsNullOrWhiteSpace(sql))
                    continue;

                if (!db.SQLAktion(sql.Trim()))
                {
                    db.TransaktionAbbrechen();
                    return false;
                }
            }

            db.TransaktionBeenden();

            return true;
        }



        /// <summary>
        /// Single-statement variant: a null, empty or whitespace-only statement returns false
        /// before any transaction starts. Otherwise the statement runs untrimmed and is committed
        /// or rolled back on its own.
        /// </summary>
        private bool SQLAusfuehren(SYVELIO.DB db, string SQL)
        {
            if (string.IsNullOrWhiteSpace(SQL))
                return false;

            db.TransaktionBeginnen();

            if (!db.SQLAktion(SQL))
            {
                db.TransaktionAbbrechen();
                return false;
            }

            db.TransaktionBeenden();

            return true;
        }



        /// <summary>
        /// Same batch logic as the SYVELIO.DB overload, for a DBFactory connection such as m_DB or
        /// m_DBHist.
        /// </summary>
        private bool SQLsAusfuehren(DBFactory db, List<string> SQLs)
        {
            if (SQLs == null)
                return false;

            db.TransaktionBeginnen();

            foreach (var sql in SQLs)
            {
                if (string.IsNullOrWhiteSpace(sql))
                    continue;

                if (!db.SQLAktion(sql.Trim()))
                {
                    db.TransaktionAbbrechen();
                    return false;
                }
            }

            db.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Has the signature of an AppDomain.AssemblyResolve handler: it turns the requested
        /// assembly's simple name into a .dll file name and looks for it below the folder of the
        /// executing assembly. Returning null tells the runtime the assembly could not be supplied
        /// here.
        /// </summary>
        internal static Assembly AssemblyAusUDVOrdnerLaden(object sender, ResolveEventArgs args)
        {
            string assemblyPath = string.Empty;

            // Only the simple name is kept, so culture and key token in args.Name play no part in
            // the search; for example 'Foo.Bar, Culture=neutral' is looked up as Foo.Bar.dll.
            string assemblyFileName = new AssemblyName(args.Name).Name + ".dll";

            try
            {
                string assemblyFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // Manche Assemblies werden im Unterordner erwartet
                assemblyPath = Path.Combine(assemblyFolderPath, assemblyFileName);

                // Suche im Ordner und Unterordner
                var fundAssembliesPfad = Directory.EnumerateFiles(assemblyFolderPath, assemblyFileName, SearchOption.AllDirectories).FirstOrDefault();

                // The recursive search takes the first file in enumeration order, so when the same
                // file name exists in several subfolders, whichever is enumerated first is loaded.
                // If nothing is found, the path directly in the folder is kept and checked below.
                if (!string.IsNullOrEmpty(fundAssembliesPfad))
                {
                    // auf erste Fundstelle setzen
                    assemblyPath = fundAssembliesPfad;
                }

                if (!File.Exists(assemblyPath))
                    return null;

                return Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception ex)
            {
                // Any exception from the search or the load ends with null being returned; whether
                // a message with the tried path is shown depends on this condition on the file
                // name and machine name.
                if (!assemblyFileName.Contains("DevExpress")
                    || !assemblyFileName.Contains("resources.dll")
                    || !Environment.MachineName.StartsWith("TERMSRV-HOST"))
                {
                    SYVELIO.MeldungsFenster.Zeigen(ex.Message + "\n\nPfad zur Assembly: " + assemblyPath);
                }
            }

            return null;
        }




        /// <summary>
        /// Replaces any filter stored for the table with a new active definition holding just this
        /// one condition; earlier conditions for that table are dropped, not merged.
        /// </summary>
        void FilterSetzen(string TabId, FilterBedingung fb)
        {
            FilterDefinition fd = new FilterDefinition();
            fd.m_TabellenId = TabId;
            fd.m_aktiv = true;
            fd.m_FilterBedingungen.Add(fb);
            if (m_MapFilterDefinitionen.ContainsKey(TabId))
                m_MapFilterDefinitionen.Remove(TabId);
            m_MapFilterDefinitionen[TabId] = fd;
        }




        /// <summary>
        /// Looks up a predefined filter by Id in T_Vwg_Filter and returns its display name and SQL
        /// text through the ref parameters. The SQL column read is SQL_Alternativ when
        /// m_fgDBMSAlternativ is set, otherwise SQL. Returns false, leaving both outputs unchanged,
        /// when the query fails or no row matches.
        /// </summary>
        public bool FilterVordefInfo(string FilterIdEin, ref string FilterNameAus, ref string FilterSQLAus)
        {
            // FilterIdEin is placed in the statement without quotes, so it has to be a numeric id.
            string SQL = string.Format("\r\nSELECT \r\n  `Name`, \r\n  `SQL{1}` \r\nFROM \r\n  T_Vwg_Filter \r\nWHERE \r\n  Id = {0} ",
                                       FilterIdEin,
                                       m_fgDBMSAlternativ ? "_Alternativ" : "");


            if (!m_DBPara.SQLAbfrage(SQL))
            {
                return false;
            }

            // Only the first row is used, and the reader is closed before the name is processed.
            if (m_DBPara.Reader.Read())
            {
                string NameMitReihenfolge = m_DBPara.Reader["Name"].ToString().Trim();
                FilterSQLAus = m_DBPara.Reader[string.Format("SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
                m_DBPara.Reader.Close();

                /*  Den Namen ohne die Reihenfolge ermitteln. Die Reihenfolge wurde früher davor geschrieben
                    und kann so wieder entfernt werden. Deshalb wird mit dem letzten Eintrag gearbeitet, falls
                    es mehrere ">" im Namen gib.
                 */
                string[] SplitNeu = System.Text.RegularExpressions.Regex.Split(NameMitReihenfolge, " > ");
                // For 'A > B > Filter' the split gives three parts and the last, 'Filter', becomes
                // the name; a name without ' > ' splits into one part and is returned whole.
                if (SplitNeu.Length > 0)
                    FilterNameAus = SplitNeu[SplitNeu.Length - 1];
                else
                    FilterNameAus = NameMitReihenfolge;

                return true;
            }
            return false;
        }




        /// <param name="FeldWerteEin">Können mehrere sein, getrennt durch Trenner</param>
        public bool DatensatzSelektierenFiltern(string TabIdEin, string FeldNameEin, string FeldWerteEin, bool fgFiltern)
        {
            // Makes TabIdEin the active table, then either filters it to, or selects in the grid,
            // the rows whose FeldNameEin value is one of the Trenner-separated FeldWerteEin. The
            // result tells whether any row ended up shown (filter) or selected (selection);
            // m_Error carries the reason when a field cannot be resolved.
            m_Error = "";

            string FeldWerte = FeldWerteEin;
            // The set gives fast membership tests in the row scan below, and duplicate values
            // collapse into one entry; Trenner is used as a regular expression pattern here.
            HashSet<string> fws = new HashSet<string>(Regex.Split(FeldWerteEin, Trenner));

            // Only an active filter is switched off: the definition stays in the map marked
            // inactive, and fgFilterLoeschen makes the grid be refilled further down so the hidden
            // rows come back.
            bool fgFilterLoeschen = false;
            // gesetzten Filter löschen und datagrid neu füllen, falls fgFiltern = false
            if (!fgFiltern && m_MapFilterDefinitionen.ContainsKey(TabIdEin))
            {
                FilterDefinition fd = (FilterDefinition)m_MapFilterDefinitionen[TabIdEin];
                if (fd.m_aktiv)
                {
                    fd.m_aktiv = false;
                    m_MapFilterDefinitionen.Remove(TabIdEin);
                    m_MapFilterDefinitionen[TabIdEin] = fd;
                    fgFilterLoeschen = true;
                }
            }

            // tn starts as the current node and is replaced when another table has to be selected;
            // it is later handed to BaumTabellen_AfterSelect.
            TreeNode tn = BaumTabellen.SelectedNode;

            // Tabelle im Baum selektieren, falls noch nicht aktiv
            if (TabIdEin != m_TabellenInfo.Id)
            {
                // The tree is walked breadth first, with NodesToSearch as a queue: the head is
                // compared case-insensitively with the table id, its children are appended and the
                // head is removed. Setting SelectedNode switches the active table, and a table
                // absent from the tree ends the method with false.
                bool fgTabGefunden = false;
                ArrayList NodesToSearch;
                ArrayList FoundNodes = new ArrayList();

                foreach (TreeNode n in BaumTabellen.Nodes)
                {
                    FoundNodes.Add(n);
                }

                NodesToSearch = FoundNodes;
                while (NodesToSearch.Count > 0)
                {
                    TreeNode FirstNode = (TreeNode)NodesToSearch[0];
                    if (((BaumKnotenInfo)FirstNode.Tag).Tabelle.ToUpper() == TabIdEin.ToUpper())
                    {
                        BaumTabellen.SelectedNode = tn = FirstNode;
// War ursprünglich nicht, wurde hinzu genommen, weil sonst falsch selektiert wird. (Im folgenden Fall selektiert er Zeile Eins anstatt Zeile 2 in Tabelle wbs)
// Führt er Datensätze filtern aus, in der dritten Registerkarte Verdachtsfläche, wird im Dokumentenregister Zeile 1 selektiert. Der Fehler bleibt bestehen, wenn es nicht rein kommt.
                        if (!fgFiltern)
                        {
                            dataGridView1.ClearSelection();
                            if (fgFilterLoeschen)
                                DataGridFuellen("", false);
                        }
                        // das funktioniert nur, wenn durch die Nodes gegangen wird/die Tabelle im Sachdatenbereich liegt
                        fgTabGefunden = true;
                        break;
                    }
                    if (FirstNode.Nodes != null)
                    {
                        foreach (TreeNode n in FirstNode.Nodes)
                        {
                            NodesToSearch.Add(n);
                        }
                    }
                    NodesToSearch.RemoveAt(0);
                }

                if (!fgTabGefunden)
                {
                    return false;
                }
            }


            // When the field is not the key field, the given values are mapped to key values by
            // scanning the rows now in the grid. Each row whose FeldNameEin cell matches a value
            // adds its key cell to FeldWerte. For example, the values A and B in a name column
            // whose rows have keys 7 and 9 give '7', Trenner, '9' in row order.
            if (m_TabellenInfo.SchluesselFeld != FeldNameEin)
            {
                FeldWerte = "";
                // fehlerhaft, falls getrennt in verschiedenen Gruppen! Aber besser als nichts
                int iFeldAnzeigeSchluessel = 0;
                int iFeldSchluessel = 0;

                FeldInfo fiSchluessel = (FeldInfo)m_MapFeldInfo[FeldNameEin];
                if (fiSchluessel == null)
                {
                    m_Error = string.Format("Feld '{0}' nicht in '{1}' gefunden!", FeldNameEin, TabIdEin);
                    return false;
                }

                FeldInfo fi = (FeldInfo)m_MapFeldInfo[m_TabellenInfo.SchluesselFeld];
                if (fi == null)
                {
                    m_Error = string.Format("fehlerhafte Definition des Schlüsselfeldes für '{0}'", TabIdEin);
                    return false;
                }

                // Columns are matched by header text against the field names; a name with no
                // matching header leaves its index at 0, so the first column is read for it.
                foreach (DataGridViewColumn c in dataGridView1.Columns)
                {
                    if (c.HeaderText == fi.Name)
                        iFeldAnzeigeSchluessel = c.Index;
                    else
                    {
                        if (c.HeaderText == fiSchluessel.Name)
                            iFeldSchluessel = c.Index;
                    }
                }

                foreach (DataGridViewRow r in dataGridView1.Rows)
                {
                    // EditedFormattedValue is the text as shown in the cell, so display formatting
                    // decides whether a value matches.
                    string zuSuchenderSchluesselWert = r.Cells[iFeldSchluessel].EditedFormattedValue.ToString();
                    if( fws.Contains(zuSuchenderSchluesselWert) )
                    {
                        string s = r.Cells[iFeldAnzeigeSchluessel].EditedFormattedValue.ToString();
                        if (FeldWerte != "")
                            FeldWerte += Trenner;
                        FeldWerte += s;
                    }
                }
            }

            if (fgFiltern)
            {
                FeldInfo fi = (FeldInfo)m_MapFeldInfo[FeldNameEin];
                FilterBedingung fb = new FilterBedingung();
                fb.FeldName = fi.Name;
                fb.Operator = "enthalten in";
                // Filtering uses the original FeldWerteEin, not the mapped key values: commas
                // inside each value are doubled and the values are joined with single commas; for
                // example 'x,y' Trenner 'z' becomes 'x,,y,z'.
                fb.Wert = string.Join(",", FeldWerteEin.Split(new[] { Trenner }, StringSplitOptions.None).Select(fw => fw.Replace(",", ",,")));

                // FilterSetzen replaces any filter on the table before the grid is refilled with
                // it; success means at least one row passed the filter.
                FilterSetzen(TabIdEin, fb);
                DataGridFuellen("", false);
                if (dataGridView1.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            else
            {
                // Tabelle wird ggf. oben selektiert und die Tabelle wird im DataGrid nochmal selektiert 
                if (m_TabellenInfo != null && m_TabellenInfo.Id != TabIdEin)
                {    
                    // If the active table still differs, the selection is replayed through
                    // BaumTabellen_AfterSelect with FeldWerte as sender. Otherwise the grid is
                    // refilled when a filter was just dropped, or only the selection is changed.
                    TreeViewEventArgs e = new TreeViewEventArgs(tn);
                    BaumTabellen_AfterSelect(FeldWerte, e);
                }
                else
                {
                    if (fgFilterLoeschen)
                        DataGridFuellen(FeldWerte, false);
                    else
                        DataGridSelektieren(FeldWerte, false);
                }

                // Success means at least one row is selected after the reload or the selection.
                return dataGridView1.SelectedRows.Count > 0;
            }
        }
        



        /// <summary>
        /// Rebuilds BaumTabellen from t_tabellen_struktur for the tables the user may read and
        /// marks each table node as writable or read-only. It then selects a start table and, when
        /// automatic import is on, may start a data exchange. Returns false when the rights cannot
        /// be read or the structure query fails or throws.
        /// </summary>
        public bool BaumTabellenAufbauen(string TabIdVorwahlEin)
        {
            if (m_AktiveFarbschemata != null)
                m_AktiveFarbschemata.Clear();
            else
                m_AktiveFarbschemata = new List<AktiveFarbschemata>();

            string SQL;
            string TabIdLesen = "";
            string TabIdSchreiben = "";

            // m_MapBaumStufe maps a level number to the node last added at that level, so each new
            // row finds its parent under the level one above.
            m_MapBaumStufe = new System.Collections.Hashtable();
            OleDbDataReader dr;
            // dTabellenTreeNodes maps upper-cased table ids to their tree node and serves the
            // preselection at the end.
            Dictionary<string, TreeNode> dTabellenTreeNodes = new Dictionary<string, TreeNode>();
            TreeNode tnFirst = null;


            // RechteLesen fills TabIdLesen, which is spliced into the IN clause below, and
            // TabIdSchreiben, which serves as a fallback for the preselection.
            if (!RechteLesen(ref TabIdLesen, ref TabIdSchreiben))
                return false;

            //Nodes leeren falls vorhanden
            BaumTabellen.Nodes.Clear();
            m_Dol.ZwischenspeicherLeeren();
            m_UdvMobilTabMap.Clear();

            // Mobil UDV Tabellen abfragen
            // Falls UDV Mobil als Provider eingestellt ist, ist m_UdvMobilTabMap immer leer, was dazu führt, dass der ImageIndex 17 nicht gesetzt wird
            string cvUDV_Mobil_Ausspielungen_Path = System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(m_MDBParaPfad), "cvUDV_Mobil_Ausspielungen.mdb"
            );

            // The query reads the database that lies next to the parameter database through the IN
            // clause. It collects each table id belonging to a theme that has been sent out but
            // not returned; those tables are later shown with image 17 and forced read-only.
            if (!m_fgUdvMobil)
            {
                string sql_udvmobil = $@"SELECT 
   distinct tu.UdvTabId 
FROM 
   ( SELECT * FROM T_Mobil_Ausspielungen IN '{cvUDV_Mobil_Ausspielungen_Path}' ) a, 
   ( SELECT * FROM T_Mobil_Ausspielungen_Themen IN '{cvUDV_Mobil_Ausspielungen_Path}' ) ath, 
   T_Mobil_Themen_Tabs_Udv tu 
WHERE 
   a.ausgespielt_am is not null 
   and a.zurückgespielt_am is null 
   and ath.id_ausspielung = a.id 
   and tu.id_thema = ath.id_thema";
                // wenn nicht vorhanden, wird keine Fehlermeldung ausgegeben
                m_DBPara.FehlerMeldungAusgeben = false;
                // Error messages are switched off only around this one query and switched back on
                // right after it.
                bool fgMobilAbfrage = m_DBPara.SQLAbfrage(sql_udvmobil);
                m_DBPara.FehlerMeldungAusgeben = true;
                if (fgMobilAbfrage)
                {
                    while (m_DBPara.Reader.Read())
                    {
                        m_UdvMobilTabMap.Add(m_DBPara.Reader[0].ToString());
                    }
                    m_DBPara.Reader.Close();
                }
            }

            // Tabellen abfragen
            try
            {
                // t_sachdaten_tabellen im left join tritt auf, falls die Tabellen nicht mehr vorhanden sind
                // aber ggf. noch Berechtigungen omgesetzt wurden
                SQL = $@"
SELECT
  ts.struktur,
  ts.titel,
  ts.tabelle,
  sd.bemerkung
FROM
  t_tabellen_struktur ts LEFT JOIN t_sachdaten_tabellen sd
                         ON        ts.tabelle = sd.id
WHERE
  ts.struktur IN ( {TabIdLesen} )
ORDER BY 
  ts.struktur ";

                // If the structure query fails, the method returns false with the tree already
                // cleared.
                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    return false;
                }

                dr = m_DBPara.Reader;
                while (dr.Read())
                {
                    string Struktur = dr["struktur"].ToString();
                    string Titel = dr["titel"].ToString();
                    string Tabelle = dr["tabelle"].ToString();
                    string Bemerkung = dr["bemerkung"].ToString();

                    // The level is the number of dot-separated parts of the structure key, for
                    // example '01.03.02' gives 3; ORDER BY struktur brings parents ahead of their
                    // children, which the level map relies on.
                    int Stufe = Struktur.Split('.').Length; // anz_punkte + 1
                    BaumKnotenInfo TabInfoInBaum = new BaumKnotenInfo();
                    TabInfoInBaum.Stufe = Stufe;
                    TabInfoInBaum.Tabelle = Tabelle;
                    // A table counts as writable only when it appears in m_MapTabSchreiben.
                    if (m_MapTabSchreiben.ContainsKey(Tabelle))
                        TabInfoInBaum.NurLesen = false;
                    else
                        TabInfoInBaum.NurLesen = true;

                    TreeNode TabBaumKnoten = new TreeNode(Titel);
                    TabBaumKnoten.Name = TabBaumKnoten.Text; // Sehr sehr sehr unschön, aber TreeView.Find() funktioniert nicht ohne das
                    TabBaumKnoten.Tag = TabInfoInBaum;
                    if (!String.IsNullOrEmpty(Bemerkung))
                    {
                        // The tooltip is the first non-empty line of the remark, cut to 252
                        // characters, with '...' appended only when that line is longer than 255
                        // characters.
                        var buffer = Bemerkung.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        TabBaumKnoten.ToolTipText = buffer[0].Substring(0,Math.Min(252, buffer[0].Length)) + ((buffer[0].Length > 255)?"...":"");
                    }

                    // Bilder bei Knoten setzen
                    if (Tabelle.Trim() == "")
                    {
                        // Ordner
                        int iImageIndex = ((Stufe % 6) - 1) * 2 + 1;
                        // Folder images cycle every six levels: level 1 gives 1, level 2 gives 3,
                        // up to level 5 giving 9. At level 6 the modulo is 0, the formula gives -1
                        // and the correction turns it into 11, and level 7 starts again at 1.
                        if (iImageIndex == -1)
                            iImageIndex += 12;
                        TabBaumKnoten.ImageIndex = iImageIndex;

                    }
                    else
                        // Tabelle
                    {
                        // Image 17 marks a table out on a mobile device and overrides write
                        // rights; otherwise 13 marks a read-only and 14 a writable table.
                        if (m_UdvMobilTabMap.Contains(TabInfoInBaum.Tabelle))
                        {
                            TabBaumKnoten.ImageIndex = 17;
                            TabInfoInBaum.NurLesen = true;
                        }
                        else if (TabInfoInBaum.NurLesen)
                        {
                            TabBaumKnoten.ImageIndex = 13;
                        }
                        else
                        {
                            TabBaumKnoten.ImageIndex = 14;
                        }

                        // Only the first node per table id is kept, so a table listed at several
                        // places is preselected at its first position; tnFirst records the first
                        // table node overall as the last fallback.
                        if (!dTabellenTreeNodes.ContainsKey(Tabelle.ToUpper()))
                        {
                            dTabellenTreeNodes[Tabelle.ToUpper()] = TabBaumKnoten;
                        }

                        if (tnFirst == null)
                        {
                            tnFirst = TabBaumKnoten;
                        }

                    }

                    // Top-level nodes go straight into the tree, and deeper nodes are attached
                    // under the latest node of the level above; a row whose parent level has no
                    // node yet is not added to the tree at all.
                    if (Stufe == 1)
                    {
                        BaumTabellen.Nodes.Add(TabBaumKnoten);
                        // wie unten: der Knoten ersetzt den vorigen seiner Stufe (sonst bricht der zweite Ordner oben ab)
                        m_MapBaumStufe.Remove(Stufe);
                        m_MapBaumStufe.Add(Stufe, TabBaumKnoten);
                    }
                    else
                    {
                        int iVorStufe = Stufe - 1;
                        TreeNode tnVorgaenger = m_MapBaumStufe[iVorStufe] as TreeNode;
                        if (tnVorgaenger != null)
                        {
                            tnVorgaenger.Nodes.Add(TabBaumKnoten);
                            m_MapBaumStufe.Remove(Stufe);
                            m_MapBaumStufe.Add(Stufe, TabBaumKnoten);
                        }
                    }
                } // while (dr.Read())

                dr.Close();

                // ShowNodeToolTips makes the ToolTipText set above appear on hover.
                BaumTabellen.ShowNodeToolTips = true;
            }
            catch (Exception e)
            {
                // Any exception while reading the structure is shown and ends the method with
                // false.
                SYVELIO.MeldungsFenster.Zeigen(e);
                return false;
            }

            // Vorwahltabelle selektieren.

            if (!String.IsNullOrWhiteSpace(m_AufrufTabelle))
            {
                // A table named at program call takes priority over every other preselection. It
                // is used once and then cleared, and if it is not in the tree a message asks the
                // user to check their rights.
                if (dTabellenTreeNodes.ContainsKey(m_AufrufTabelle.ToUpper()))
                {
                    BaumTabellen.SelectedNode = dTabellenTreeNodes[m_AufrufTabelle.ToUpper()];
                }
                else
                {
                    SYVELIO.MeldungsFenster.Zeigen(  m_Dol.Ueb("UDV", "Tabelle nicht gefunden! ID: ") + m_AufrufTabelle
                                               + "\r\n" + m_Dol.Ueb("UDV", "Prüfen Sie gegebenenfalls die Benutzerrechte!"));
                }
                m_AufrufTabelle = "";
            }
            else
            {
                // Neuer Übergabeparameter bestimmt Tabelle zu selektieren (NACH VERBINDUNG)

                // Admin besteht sonst darauf, das Form "Provider" zu öffnen.
                if (m_fgAdmin && String.IsNullOrWhiteSpace(TabIdSchreiben))
                    TabIdSchreiben = "Verwaltung > UDV > Provider";

                // Preselection order: the table passed in, then m_TabIdVorwahl, then
                // TabIdSchreiben (set to the provider table for an administrator without another
                // value), then the first table node. All lookups go through the upper-cased keys,
                // so case does not matter.
                if (dTabellenTreeNodes.ContainsKey(TabIdVorwahlEin.ToUpper()))
                {
                    BaumTabellen.SelectedNode = dTabellenTreeNodes[TabIdVorwahlEin.ToUpper()];
                }
                else
                    if (dTabellenTreeNodes.ContainsKey(m_TabIdVorwahl.ToUpper()))
                {
                    BaumTabellen.SelectedNode = dTabellenTreeNodes[m_TabIdVorwahl.ToUpper()];
                }
                else if (dTabellenTreeNodes.ContainsKey(TabIdSchreiben.ToUpper()))
                {
                    BaumTabellen.SelectedNode = dTabellenTreeNodes[TabIdSchreiben.ToUpper()];
                }
                else if (tnFirst != null)
                {
                    // Alternativ die erste TabellenNode im Baum
                    BaumTabellen.SelectedNode = tnFirst;
                }
            }

            // Automatic exchange runs only when the app flag is set, files are waiting in the
            // import folder, the Aktiv parameter reads 1, JA or TRUE in any case, and the interval
            // has passed since the last run.
            if( m_fgAppAutoImport )
            {
                // AUTOMATISCHER DATENAUSTAUSCH

                string import_Pfad = "";
                string backup_Pfad = "";
                DatenaustauschHelfer.HoleImportPfade( m_fgSYVELIO, ref m_DBPara, null, ref import_Pfad, ref backup_Pfad );

                // Zip files are taken only from the top folder and db3 files from all subfolders;
                // the combined list is sorted by full path, mixing both kinds.
                var files_zip = Directory.GetFiles(import_Pfad, "*.zip", SearchOption.TopDirectoryOnly);
                var files_db3 = Directory.GetFiles(import_Pfad, "*.db3", SearchOption.AllDirectories);
                List<string> datenaustausch_zip_db3 = new List<string>();
                datenaustausch_zip_db3.AddRange(files_db3.ToList());
                datenaustausch_zip_db3.AddRange(files_zip.ToList());
                datenaustausch_zip_db3.Sort();

                if (datenaustausch_zip_db3.Count > 0)
                {
                    var zyklus_aktiv = "0";
                    GibParAllg("UDV Apps > Automatischer Datenaustausch > Aktiv", ref zyklus_aktiv, false);
                    if (zyklus_aktiv.ToUpper().Trim() == "1" || zyklus_aktiv.ToUpper().Trim() == "JA" || zyklus_aktiv.ToUpper().Trim() == "TRUE")
                    {
                        var zyklus_intervall = "1";
                        float zyklus_intervall_flt = 1.0f;
                        GibParAllg("UDV Apps > Automatischer Datenaustausch > Intervall", ref zyklus_intervall, false);
                        // The interval is in hours: text that does not parse falls back to 1, and
                        // the value is clamped between 0.1 (6 minutes) and 168 (one week).
                        if (!float.TryParse(zyklus_intervall, out zyklus_intervall_flt)) { zyklus_intervall_flt = 1.0f; }
                        if (zyklus_intervall_flt < 0.1f) { zyklus_intervall_flt = 0.1f; }
                        if (zyklus_intervall_flt > (24.0f*7.0f)) { zyklus_intervall_flt = 24.0f * 7.0f; }

                        var zyklus_letze_ausf_datetime = "";
                        DateTime zyklus_letze_ausf_dt = DateTime.MinValue;
                        GibParAllg("UDV Apps > Automatischer Datenaustausch > Letzte Durchführung", ref zyklus_letze_ausf_datetime, false);
                        // The last run must be in 'dd.MM.yyyy HH:mm' form; a value that does not
                        // parse or lies in the future counts as never run, so the exchange is due
                        // at once.
                        if (!DateTime.TryParseExact(zyklus_letze_ausf_datetime, "dd.MM.yyyy HH:mm", null, DateTimeStyles.None, out zyklus_letze_ausf_dt)) { zyklus_letze_ausf_dt = DateTime.MinValue; }
                        if (zyklus_letze_ausf_dt > DateTime.Now) { zyklus_letze_ausf_dt = DateTime.MinValue; }

                        // addieren und vergleichen
                        TimeSpan zyklus_delta = TimeSpan.FromMinutes((double)(zyklus_intervall_flt * 60.0f));
                        // For example, a last run at 08:00 with an interval of 1.5 is due from
                        // 09:30 on; the exchange then gets this form and the sorted file list.
                        if ((zyklus_letze_ausf_dt + zyklus_delta) <= DateTime.Now)
                        {
                            QuataNia.UDVDatenaustausch dae = new QuataNia.UDVDatenaustausch(this, datenaustausch_zip_db3);
                            dae.Ausfuehren();
                        }
                    }
                }
            }
            // Returns true even when no table was selected or the exchange did not run.
            return true;
        }


        /// <summary>
        /// Connects m_DB to the named source from T_Daten_Quellen and T_Daten_Provider, after
        /// adjusting the name for SYVELIO mode and for m_cvFachschale. When the adjusted name
        /// equals the connected one, ignoring case, the current connection is kept; otherwise the
        /// old connection is closed before the new one is built.
        /// </summary>
        public bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            string SQL;

            if (m_fgSYVELIO)
            {
                // hier nur nach Datenquelle mit Namen _SYVELIO umbauen, wenn es sie gibt!
                SQL = $"SELECT 1 FROM T_Daten_Quellen WHERE Name = '{DatenQuellenName.Replace("'", "''")}_SYVELIO'";
                if (m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.HasRows)
                    DatenQuellenName = DatenQuellenName + "_SYVELIO";
                m_DBPara.Reader.Close();
            }

            if (m_cvFachschale != "")
            {
                // With a Fachschale, ".NET" is stripped. For ".NET_SYVELIO" the "_SYVELIO" variant is kept
                // only if it exists; otherwise the name falls back to the one without both
                // suffixes.
                if (DatenQuellenName.EndsWith(".NET", StringComparison.OrdinalIgnoreCase))
                    DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 4);
                else if (DatenQuellenName.EndsWith(".NET_SYVELIO", StringComparison.OrdinalIgnoreCase))
                {
                    // For example Daten.NET_SYVELIO becomes Daten_SYVELIO, and Daten when no such
                    // source exists; 12 and 8 are the lengths of '.NET_SYVELIO' and '_SYVELIO'.
                    DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 12) + "_SYVELIO";

                    SQL = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{DatenQuellenName.Replace("'", "''")}'";
                    if (m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                    {
                        // hier nur nach Datenquelle mit Namen DatenquellenName_SYVELIO, wenn es sie gibt, ansonsten Datenquelle ohne _SYVELIO
                        m_DBPara.Reader.Close();
                    }
                    else
                        DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 8);
                }
            }

            // Prüfen, ob eine neue Verbindung notwendig ist, dh ob die Datenquelle gewechselt hat
            if (m_DatenQuellenName?.Equals(DatenQuellenName, StringComparison.OrdinalIgnoreCase) == true)
            {
                // nichts zu tun, wir sind noch verbunden
                return true;
            }

            // The old connection is closed before the new settings are read, so a failure below
            // leaves m_DB without the previous connection.
            m_DB.Schliessen();

            string ProviderName, VerbindungsSting, DBMSName, Datenquelle, Anmeldename, Kennwort, SQLNachVerbindung;

            ProviderName = VerbindungsSting = DBMSName = Datenquelle = Anmeldename = Kennwort = SQLNachVerbindung = "";

            try
            {
                // A wait form is shown while connecting unless one is already visible; the finally
                // block closes any visible wait form, including one opened by a caller.
                if (!SplashScreenManager.IsSplashFormVisible)
                    SplashScreenManager.ShowWaitForm();

                SplashScreenManager.SetWaitFormCaption(m_Dol.Ueb("UDV", "Verbinde Datenquelle..."));
                SplashScreenManager.SetWaitFormDescription(string.Empty);


                // Joins the source with its provider; if no row matches, the fields stay empty and
                // the DBMS switch below throws, which is caught and shown.
                SQL = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));
                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    return false;
                }

                // The using block disposes the shared m_DBPara reader once the row is read.
                using (OleDbDataReader dr = m_DBPara.Reader)
                {
                    if (dr.Read())
                    {
                        ProviderName = dr["Provider"].ToString();
                        VerbindungsSting = dr["VerbindungsString"].ToString();
                        DBMSName = dr["DBMS"].ToString();
                        Datenquelle = dr["DatenQuelle"].ToString();
                        Anmeldename = dr["Anmeldename"].ToString();
                        Kennwort = dr["Kennwort"].ToString();
                        SQLNachVerbindung = dr["SQLNachVerbindung"].ToString();

                        // For OleDb providers the ^JetProvider placeholder in the template is
                        // replaced by m_JetProvider.
                        if (Regex.IsMatch(ProviderName, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                        {
                            VerbindungsSting = VerbindungsSting.Replace("^JetProvider", m_JetProvider);
                        }
                    }
                }

                // The name counts as connected only once the connection is complete.
                m_DatenQuellenName = "";

                // m_SubSQLAlias is set per DBMS below: ' as SubSQLAlias ' for Postgres and SQL
                // Server, ' SubSQLAlias ' without 'as' for Oracle, and empty for Jet and SQLite.
                m_SubSQLAlias = "";

                switch (DBMSName)
                {
                    case "Jet":
                    {
                        m_DBMS = DBMS.Jet;

                        if (!Path.IsPathRooted(Datenquelle))
                        {
                            //Wenn Datenquelle nicht absolut angegeben ist, dann gehen wir davon aus, dass sie im selben Ordner wie "cvUDV_Parameter.mdb" liegt
                            Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                        }

                        // Only for the source named RECHTE, in any case, is the resolved Jet path
                        // stored in m_Datenquelle.
                        if (DatenQuellenName.ToUpper() == "RECHTE")
                        {
                            m_Datenquelle = Datenquelle;
                        }
                        break;
                    }
                    case "Postgres":
                    {
                        m_DBMS = DBMS.Postgres;
                        m_SubSQLAlias = " as SubSQLAlias ";
                        break;
                    }
                    case "SQL Server":
                    {
                        m_DBMS = DBMS.SQLServer;
                        m_SubSQLAlias = " as SubSQLAlias ";
                        break;
                    }
                    case "Oracle":
                    {
                        m_DBMS = DBMS.Oracle;
                        m_SubSQLAlias = " SubSQLAlias ";
                        break;
                    }
                    case "SQLite":
                    {
                        m_DBMS = DBMS.SQLite;
                        break;
                    }
                    default:
                    {
                        throw new Exception("Unbekanntes Datenbanksystem \"" + DBMSName + "\". Bitte überprüfen Sie die Einträge der Tabelle \"Verwaltung > UDV > Provider\" und des Feldes \"Abweichende Datenquelle\" in Tabelle \"Verwaltung > UDV > Felder\" ");
                    }
                }

                // An empty password is replaced by a fixed default before the placeholders
                // ^Datenquelle, ^Anmeldename and ^Kennwort in the template are filled.
                if (Kennwort == "")
                    Kennwort = "Admin";

                VerbindungsSting = VerbindungsSting.Replace("^Datenquelle", Datenquelle);
                VerbindungsSting = VerbindungsSting.Replace("^Anmeldename", Anmeldename);
                VerbindungsSting = VerbindungsSting.Replace("^Kennwort", Kennwort);
                // Three special cases override the filled template. CVUDV reuses the parameter
                // database's connection string. CVUDV_KUNDE, RECHTE and names containing
                // CYRARIA_PARAMETER get a string from Program.GibVerbindungsStringParameterMdb,
                // and a path that does not exist is tried relative to the parameter database
                // folder.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    VerbindungsSting = m_DBPara.VerbindungsString;
                }
                else if (DatenQuellenName.ToUpper() == "CVUDV_KUNDE" || DatenQuellenName.ToUpper() == "RECHTE" || DatenQuellenName.ToUpper().Contains("CYRARIA_PARAMETER"))
                {

                    if (File.Exists(Datenquelle))
                    {
                        VerbindungsSting = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Datenquelle);
                    }
                    else
                    {
                        VerbindungsSting = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Datenquelle));
                    }
                }

                // A fresh DBFactory replaces m_DB; if the connect fails, false is returned while
                // m_DatenQuellenName is still empty.
                m_DB = new DBFactory(m_fgUdvMobil);
                if (!m_DB.Verbinden(ProviderName, VerbindungsSting))
                {
                    return false;
                }

                if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // SQLNachVerbindung may hold several statements separated by lines containing
                    // only '#', with spaces allowed around it. For example 'SET a', '#', 'SET b'
                    // on three lines runs two statements in order, and the first one that fails
                    // returns false.
                    string[] befehle = Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline);
                    foreach (string b in befehle)
                    {
                        if (!m_DB.SQLAktion(b))
                        {
                            return false;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // The wait form is closed here as well, before the exception message is shown.
                if (SplashScreenManager.IsSplashFormVisible)
                    SplashScreenManager.CloseWaitForm();

                SYVELIO.MeldungsFenster.Zeigen(e);
                return false;
            }
            finally
            {
                if (SplashScreenManager.IsSplashFormVisible)
                    SplashScreenManager.CloseWaitForm();
            }

            // The name is recorded only after the connection and all follow-up statements
            // succeeded.
            m_DatenQuellenName = DatenQuellenName;
            return true;
        }

        /// <summary>
        /// History counterpart of DatenQuelleVerbinden: it makes the same name adjustments and the
        /// same settings lookup, but fills m_DBHist, m_DBMSHist and m_DatenquelleHist and runs no
        /// follow-up statements.
        /// </summary>
        public bool DatenQuelleHistVerbinden(string DatenquelleHist)
        {
            string SQL;

            if (m_fgSYVELIO)
            {
                // hier nur nach Datenquelle mit Namen _SYVELIO umbauen, wenn es sie gibt!
                SQL = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{DatenquelleHist.Replace("'", "''")}_SYVELIO'";
                if (m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                {
                    DatenquelleHist = DatenquelleHist + "_SYVELIO";
                    m_DBPara.Reader.Close();
                }
            }

            if (m_cvFachschale != "")
            {
                // Same suffix handling as for the main source, done with case-insensitive regular
                // expressions anchored at the end of the name.
                if (Regex.IsMatch(DatenquelleHist, @"\.NET$", RegexOptions.IgnoreCase))
                    DatenquelleHist = DatenquelleHist.Substring(0, DatenquelleHist.Length - 4);
                else if (Regex.IsMatch(DatenquelleHist, @"\.NET_SYVELIO$", RegexOptions.IgnoreCase))
                {
                    DatenquelleHist = DatenquelleHist.Substring(0, DatenquelleHist.Length - 12) + "_SYVELIO";

                    SQL = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{DatenquelleHist.Replace("'", "''")}'";
                    if (m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                    {
                        // hier nur nach Datenquelle mit Namen DatenquellenName_SYVELIO, wenn es sie gibt, ansonsten Datenquelle ohne _SYVELIO
                        m_DBPara.Reader.Close();
                    }
                    else
                        DatenquelleHist = DatenquelleHist.Substring(0, DatenquelleHist.Length - 8);
                }
            }

            string ProviderName, VerbindungsSting, DBMSName, Datenquelle, Anmeldename, Kennwort;
            ProviderName = VerbindungsSting = DBMSName = Datenquelle = Anmeldename = Kennwort = "";

            // Compares ignoring case, so an unchanged source keeps the existing history
            // connection.
            if (string.Compare(m_DatenquelleHist, DatenquelleHist, true) == 0)
            {
                // nichts ändern, existierende Verbindung aktiv lassen
                return true;
            }

            // For an open Oracle history connection the temporary tables are removed before it is
            // closed; the text returned in aCommit is not used here.
            if( m_DBHist.Verbindung != null && m_DBHist.Verbindung.State == ConnectionState.Open &&
                m_DBMSHist == DBMS.Oracle )
            {
                // muss die DB geschlossen oder gewechselt werden, müssen im Oracle Temp-Tabellen entfernt werden.
                string aCommit = "";
                OraTempTabellenEntfernen(ref aCommit);
            }

            m_DBHist.Schliessen();

            try
            {
                SQL = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenquelleHist.Replace("'", "''"));
                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    return false;
                }

                OleDbDataReader dr = m_DBPara.Reader;
                if (dr.Read())
                {
                    ProviderName = dr["Provider"].ToString();
                    VerbindungsSting = dr["VerbindungsString"].ToString();
                    DBMSName = dr["DBMS"].ToString();
                    Datenquelle = dr["DatenQuelle"].ToString();
                    Anmeldename = dr["Anmeldename"].ToString();
                    Kennwort = dr["Kennwort"].ToString();

                    if (Regex.IsMatch(ProviderName, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbindungsSting = VerbindungsSting.Replace("^JetProvider", m_JetProvider);
                    }
                }
                dr.Close();

                // The name is cleared before connecting and set again only after success.
                m_DatenquelleHist = "";

                // This writes the same m_SubSQLAlias field that the main connection sets, here
                // from the history DBMS.
                m_SubSQLAlias = "";
                if (DBMSName == "Jet")
                {
                    m_DBMSHist = DBMS.Jet;

                    // A Jet path counts as relative here only when it has no directory part, and
                    // is then placed in the parameter database folder.
                    if (Path.GetDirectoryName(Datenquelle) == "")
                    {
                        //Wenn Datenquelle NICHT absolut angegeben ist, dann gehen wir davon aus, dass sie im selben Ordner wie "cvUDV_Parameter.mdb" liegt
                        Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                    }

                    if (DatenquelleHist.ToUpper() == "RECHTE")
                    {
                        m_Datenquelle = Datenquelle;
                    }
                }
                else if (DBMSName == "Postgres")
                {
                    m_DBMSHist = DBMS.Postgres;
                    m_SubSQLAlias = " as SubSQLAlias ";
                }
                else if (DBMSName == "SQLite")
                {
                    m_DBMSHist = DBMS.SQLite;
                }
                else if (DBMSName == "SQL Server")
                {
                    m_DBMSHist = DBMS.SQLServer;
                    m_SubSQLAlias = " as SubSQLAlias ";
                }
                else
                {
                    // Any DBMS name other than the four checked above, an empty one included, is
                    // treated as Oracle.
                    m_DBMSHist = DBMS.Oracle;
                    m_SubSQLAlias = " SubSQLAlias ";
                }

                if (Kennwort == "")
                    Kennwort = "Admin";

                VerbindungsSting = VerbindungsSting.Replace("^Datenquelle", Datenquelle);
                VerbindungsSting = VerbindungsSting.Replace("^Anmeldename", Anmeldename);
                VerbindungsSting = VerbindungsSting.Replace("^Kennwort", Kennwort);

                if (DatenquelleHist.ToUpper() == "CVUDV")
                {
                    VerbindungsSting = m_DBPara.VerbindungsString;
                }
                else if (DatenquelleHist.ToUpper() == "CVUDV_KUNDE" || DatenquelleHist.ToUpper() == "RECHTE" || DatenquelleHist.ToUpper().Contains("CYRARIA_PARAMETER"))
                {

                    if (File.Exists(Datenquelle))
                    {
                        VerbindungsSting = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Datenquelle);
                    }
                    else
                    {
                        VerbindungsSting = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Datenquelle));
                    }
                }

                // A fresh DBFactory replaces m_DBHist; if the connect fails, false is returned and
                // m_DatenquelleHist stays empty.
                m_DBHist = new DBFactory(m_fgUdvMobil);
                if (!m_DBHist.Verbinden(ProviderName, VerbindungsSting))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // Exceptions are shown and end the method with false; no wait form is involved on
                // this path.
                SYVELIO.MeldungsFenster.Zeigen(e);
                return false;
            }

            // Recording the name lets the next call with the same source skip the reconnect.
            m_DatenquelleHist = DatenquelleHist;
            return true;
        }
    }

}
