/*
 * Reads the properties of one record from a read-only SQLite database and prepares them for
 * display. Ausgeben first works out which table and record to show. It then loads the field
 * definitions and the record's values, builds a path of labels up the parent chain, counts
 * matching documents, optionally adds columns from an Excel-import database in the same folder,
 * and can build a tree of child records. TabellenInfoLesen and FeldInfo supply table and field
 * metadata, cached per instance, with field names translated to their aliases so they match the
 * property names. All queries share the one connection m_DBSQLite, and each reader is closed
 * before the next query is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using System.IO;
using syvaVio;

using SYVELIO;

namespace syvaVio.UdvRechteVwg
{
    /// <summary>
    /// Ausgeben does not reset m_TabStrukt on entry, so structure entries of earlier calls on the
    /// same instance remain.
    /// </summary>
    public class UDVEigenschaften : IDisposable
    {
        /// <summary>
        /// The single connection used by every query in this class. Ausgeben opens it, and
        /// TabellenInfoLesen reopens it when it finds it closed.
        /// </summary>
        private DBSQLite m_DBSQLite = new DBSQLite();

        /// <summary>
        /// Path of the main database file. The Excel-import database is looked up in the same
        /// directory.
        /// </summary>
        public string EinSQLitePfad { get; set; }
        /// <summary>
        /// Table to read from. When Ausgeben is called with ENum, it overwrites this with the table
        /// found for the element, or with an empty string if none is found.
        /// </summary>
        public string EinUDVTabId { get; set; }

        /// <summary>
        /// Name used to find the element for the ENum lookup. It can be replaced when the element
        /// is mirrored from another source.
        /// </summary>
        public string EinSDFName { get; set; }

        /// <summary>
        /// Tables whose Id appears here are skipped, both as the main table and as child tables in
        /// the tree.
        /// </summary>
        public List<TabellenInfo> Ein_Recht_TabellenAusblenden { get; set; }
        /// <summary>
        /// Field groups listed here for the current table are left out of the properties.
        /// </summary>
        public List<FeldGruppenInfo> Ein_Recht_FeldGruppenAusblenden { get; set; }
        /// <summary>
        /// Enables merging columns from the Excel-import database. This only happens when Ausgeben
        /// is called with ENum.
        /// </summary>
        public bool Ein_Recht_ExcelImport { get; set; }

        /// <summary>
        /// Set to "ok" at the start of Ausgeben and replaced by an error text on most failures.
        /// </summary>
        public string AusStatus { get; set; }
        public string AusRechteStatus { get; set; }
        /// <summary>
        /// Set to "Bezeichner: value" when the record's label field is among the loaded fields.
        /// </summary>
        public string AusIdentWert { get; set; }
        /// <summary>
        /// Visible properties of the last Ausgeben call, in group and field-index order, followed
        /// by any Excel-import fields.
        /// </summary>
        public List<UDVEigenschaft> AusEigenschaften {
            get { return m_EigFeld; }
        }

        // Ausgabe

        public SortedDictionary<string, TabellenStruktur> AusTabellenStruktur {
            // Tree entries keyed by dotted, zero-padded indexes such as "0001.0001.0002", so the
            // sorted key order follows the tree.
            get { return m_TabStrukt; }
        }

        public DokuInfo AusDokuInfo {
            get { return m_DokuInfo; }
        }

        public SYVELIOFormularInfo AusSYVELIOFormularInfo {
            get { return m_SYVELIOFormularInfo; }
        }

        private List<UDVEigenschaft> m_EigFeld = new List<UDVEigenschaft>();
        private SortedDictionary<string, TabellenStruktur> m_TabStrukt = new SortedDictionary<string, TabellenStruktur>();
        /// <summary>
        /// Per folder index, the number given to its last child entry, so later children of the
        /// same folder keep counting upward. The values are kept across calls on this instance.
        /// </summary>
        private Dictionary<string, int> m_TabStruktIndex = new Dictionary<string, int>();
        private List<string> m_FeldGruppenMusterAusblenden = new List<string>();
        private DokuInfo m_DokuInfo = new DokuInfo();
        private SYVELIOFormularInfo m_SYVELIOFormularInfo = new SYVELIOFormularInfo();
        /// <summary>
        /// Cache of table metadata by table Id, filled by TabellenInfoLesen.
        /// </summary>
        private Dictionary<string, TabellenInfo> m_TabInfoMap = new Dictionary<string, TabellenInfo>();


        /// <summary>
        /// Tells Ausgeben how to read ObjId. Schlüsselwert means it is a key value of EinUDVTabId.
        /// ENum means it is an element number that is resolved to a table through EinSDFName.
        /// </summary>
        public enum ObjektIdentifizierer
        {
            Schlüsselwert,
            ENum
        }

        public UDVEigenschaften()
        {

        }

        /// <summary>
        /// Doubles single quotes so the value can be placed inside a quoted SQL literal. For
        /// example, O'Neil becomes O''Neil. A null value is returned as null.
        /// </summary>
        private static string SQLText(string Wert)
        {
            return Wert == null ? Wert : Wert.Replace("'", "''");
        }

        /// <summary>
        /// Returns the trimmed value unchanged when it is a plain decimal number, and otherwise a
        /// quoted, escaped text literal. For example, " 42 " gives 42, "-3.5" gives -3.5, and "4a"
        /// gives '4a'. A null value gives '' because null concatenates as empty.
        /// </summary>
        private static string SQLZahl(string Wert)
        {
            if (Wert != null && Regex.IsMatch(Wert.Trim(), "^[-+]?[0-9]+(\\.[0-9]+)?$"))
                return Wert.Trim();
            return "'" + SQLText(Wert) + "'";
        }

        /// <summary>
        /// Returns false with AusStatus set when a query or lookup fails. It returns true with an
        /// empty property list when no element, a hidden table or no matching record is found. Only
        /// the first matching record is used. The steps run in a fixed order: the properties are
        /// filled before the path and documents are resolved, because the path starts from the
        /// label values read from the record.
        /// </summary>
        public bool Ausgeben(ObjektIdentifizierer ObjIdent, string ObjId , bool fgTabellenStrukturAusgeben )
        {

            // Verbinden
            AusStatus = "ok";
            AusRechteStatus = "ok";
            // Only the property list is reset here. The document and form info keep values from
            // earlier calls unless they are overwritten below.
            m_EigFeld.Clear();

            bool fgOk;
            string SQL;

            string c, x;

            // FailIfMissing makes the connection fail instead of creating an empty file when the
            // path is wrong.
            string SQLiteString = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);

            m_DBSQLite.FehlerMeldungAusgeben = false;
            fgOk = m_DBSQLite.Verbinden(SQLiteString);
            if (!fgOk)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }
            m_DBSQLite.FehlerMeldungAusgeben = false;


            // Bestimmung der UDV-Datenbank, die darzustellen ist

            if (ObjIdent == ObjektIdentifizierer.ENum)
            {
                EinUDVTabId = "";
                // Keeps the part before the first dot, so "123.2" becomes "123".
                ObjId = Regex.Split(ObjId, "\\.")[0];     // bei Bedarf bei hierarchischem TabId-Format den Top2Down ZähIer abtrennen
                ObjId = SQLZahl(ObjId);
                string Kundenname = "";
                SQL = "select wert from [_UDV:T_Allgemeine_Parameter] WHERE Name = 'Kunde > Kürzel'";
                fgOk = m_DBSQLite.SQLAbfrage(SQL);
                if (!fgOk)
                {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }
                if (m_DBSQLite.Reader.Read())
                {
                    // Upper-cased so it matches the prefix that the Replace below removes from
                    // EinSDFName.
                    Kundenname = m_DBSQLite.Reader[0].ToString().ToUpper();
                    m_DBSQLite.Reader.Close();
                }
                else
                {
                    // Without the customer prefix the mirroring lookup cannot be built, so a
                    // missing parameter stops the call.
                    AusStatus = "Parameter 'Kunde > Kürzel' nicht in [_UDV:T_Allgemeine_Parameter] definiert";
                    return false;
                }

                // Auflösung des Spiegeln einer FNN-Karte in den FNA

                SQL = @"
SELECT 
 QUELL_SPARTE,
 QUELL_ENUM
FROM
 [Verwaltung > System > ElementeKopieren]
WHERE
 ZIEL_SPARTE = '{0}'
 AND ZIEL_ENUM = {1}

";
                // Strips the customer prefix. For example, prefix "XY" and EinSDFName "XY_S1" give
                // "S1". Replace is case-sensitive, so a lower-case prefix stays in place.
                string Sparte = EinSDFName.Replace(Kundenname + "_", "");
                SQL = String.Format(SQL, SQLText(Sparte), ObjId);
                fgOk = m_DBSQLite.SQLAbfrage(SQL);
                // A failing or empty mirroring query is not an error. The original name and
                // element number are then used unchanged.
                if (fgOk && m_DBSQLite.Reader.Read())
                {
                    // Redirects the lookup to the source element. The customer prefix is put back
                    // in front of the source name.
                    EinSDFName = Kundenname + "_" + m_DBSQLite.Reader[0].ToString();
                    ObjId = SQLZahl(m_DBSQLite.Reader[1].ToString());
                    m_DBSQLite.Reader.Close();
                }


                // Only the first row is used: the longest DALSAREXToolTip wins, then the shortest
                // TabId.
                SQL = "SELECT TabId FROM [_CyraRia:T_Elemente] WHERE UPPER(SDFName) = UPPER('{0}') AND ENum = {1} ORDER BY  length(DALSAREXToolTip) desc,  length( TabId ) ";
                SQL = String.Format(SQL, SQLText(EinSDFName), ObjId);
                fgOk = m_DBSQLite.SQLAbfrage(SQL);
                if (!fgOk)
                {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }
                if (m_DBSQLite.Reader.Read())
                {
                    EinUDVTabId = m_DBSQLite.Reader["TabId"].ToString();
                }
                m_DBSQLite.Reader.Close();
                // No table holds this element, so the call succeeds with no properties.
                if (EinUDVTabId == "")
                    return true;

            }


            // A hidden table also counts as success with no properties.
            if (Ein_Recht_TabellenAusblenden != null &&
                 Ein_Recht_TabellenAusblenden.Exists(item => item.Id == EinUDVTabId))
                return true;


            // Tabelleninformationen lesen

            TabellenInfo TabInfo = TabellenInfoLesen(EinUDVTabId);
            if (TabInfo == null)
            {
                AusStatus = "kann TabellenInfo nicht ermitteln!";
                return false;
            }


            // The regex matches anywhere in the type name. For a text key, a Schlüsselwert id is
            // quoted; for any other type it goes through SQLZahl. An ENum id was already formatted
            // above.
            if (Regex.IsMatch(TabInfo.SchluesselFeld_Typ, "String|Guid"))
            {
                if (ObjIdent == ObjektIdentifizierer.Schlüsselwert)
                    ObjId = "'" + SQLText(ObjId) + "'";
            }
            else if (ObjIdent == ObjektIdentifizierer.Schlüsselwert)
            {
                ObjId = SQLZahl(ObjId);
            }



            // Holds the lower-cased display names of the kept fields. Excel-import columns with
            // the same name are skipped later. The bool values are not read.
            Dictionary<string, bool> felddict = new Dictionary<string, bool>();

            // Feldnamen auslesen

            SQL = String.Format("SELECT FeldGruppe, FeldName, CASE " +
                " WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName " +
                " ELSE FeldAlias END FeldAlias, FeldBeschreibung, FeldTyp, Format, sichtbar FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' ORDER BY FeldGruppe, FeldIndex",
                    SQLText(EinUDVTabId));

            fgOk = m_DBSQLite.SQLAbfrage(SQL);
            if (!fgOk)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }


            while (m_DBSQLite.Reader.Read())
            {
                UDVEigenschaft Eig = new UDVEigenschaft();
                Eig.FeldGruppe = m_DBSQLite.Reader["FeldGruppe"].ToString().Trim();
                Eig.FeldName = m_DBSQLite.Reader["FeldAlias"].ToString().Trim();
                Eig.FeldNameOriginal = m_DBSQLite.Reader["FeldName"].ToString().Trim();
                Eig.FeldBeschreibung = m_DBSQLite.Reader["FeldBeschreibung"].ToString().Trim();
                Eig.FeldTyp = m_DBSQLite.Reader["FeldTyp"].ToString().Trim();
                Eig.Format = m_DBSQLite.Reader["Format"].ToString().Trim();
                Eig.sichtbar = Convert.ToBoolean(m_DBSQLite.Reader["sichtbar"]);

                // A skipped group does not enter felddict either, so an Excel column with the same
                // name would still be added.
                if (Ein_Recht_FeldGruppenAusblenden != null &&
                    Ein_Recht_FeldGruppenAusblenden.Exists(item => item.TabellenId == EinUDVTabId && item.FeldGruppenName == Eig.FeldGruppe))
                    continue;

                m_EigFeld.Add(Eig);
                felddict[Eig.FeldName.ToLower()] = fgOk;
            }
            m_DBSQLite.Reader.Close();


            // Sachdaten ermitteln

            if (ObjIdent == ObjektIdentifizierer.Schlüsselwert)
                SQL = String.Format("SELECT * FROM [{0}] WHERE [{1}] = {2}",
                    EinUDVTabId,
                    TabInfo.SchluesselFeld,
                    ObjId);

            else if (ObjIdent == ObjektIdentifizierer.ENum)
            {
                // When a second element-number column is configured, the record may match on
                // either column.
                if (TabInfo.DALSAREX_ENum2Feld == "")
                    SQL = String.Format("SELECT * FROM [{0}] WHERE [{1}] = {2}",
                    EinUDVTabId,
                    TabInfo.DALSAREX_ENumFeld,
                    ObjId);
                else
                    SQL = String.Format(
                        "SELECT * FROM [{0}] WHERE [{1}] = {3} OR [{2}] = {3}",
                     EinUDVTabId,
                    TabInfo.DALSAREX_ENumFeld,
                    TabInfo.DALSAREX_ENum2Feld,
                    ObjId);

            }


            fgOk = m_DBSQLite.SQLAbfrage(SQL);
            if (!fgOk)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            // c and x collect the two coordinate values. The point is built only when both are
            // found.
            c = x = "";

            if (m_DBSQLite.Reader.Read())
            {

                foreach (UDVEigenschaft Eigenschaft in m_EigFeld)
                {
                    // Reads the value by the alias. A missing column in the data table throws
                    // here.
                    Eigenschaft.FeldWert = m_DBSQLite.Reader[Eigenschaft.FeldName].ToString().Trim();
                    // Non-empty booleans are shown as Ja when the text is True, in any case, and
                    // as Nein for any other text. Empty values stay empty.
                    if (Eigenschaft.FeldTyp == "Boolean" && !String.IsNullOrEmpty(Eigenschaft.FeldWert))
                    {
                        if (Regex.IsMatch(Eigenschaft.FeldWert, "^True$", RegexOptions.IgnoreCase))
                            Eigenschaft.FeldWert = "Ja";
                        else
                            Eigenschaft.FeldWert = "Nein";
                    }
                    // These comparisons work because TabellenInfoLesen replaced the configured
                    // field names with their aliases. Hidden fields are still in the list at this
                    // point, so their values still fill the metadata.
                    if (Eigenschaft.FeldName == TabInfo.BezeichnerFeld)
                    {
                        AusIdentWert = String.Format("{0}: {1}", TabInfo.Bezeichner, Eigenschaft.FeldWert);
                        TabInfo.BezeichnerWert = Eigenschaft.FeldWert;
                    }

                    if (Eigenschaft.FeldName == TabInfo.BezeichnerKurzFeld)
                    {
                        TabInfo.BezeichnerKurzWert = Eigenschaft.FeldWert;
                    }


                    if (Eigenschaft.FeldName == TabInfo.SchluesselFeld)
                    {
                        TabInfo.SchluesselWert = Eigenschaft.FeldWert;
                    }

                    if (Eigenschaft.FeldName == TabInfo.DALSAREX_RechtswertFeld)
                        c = Eigenschaft.FeldWert;

                    if (Eigenschaft.FeldName == TabInfo.DALSAREX_HochwertFeld)
                        x = Eigenschaft.FeldWert;

                    if (Eigenschaft.FeldName == TabInfo.BezeichnerPfadFeld)
                        m_DokuInfo.UDVBezeichnerPfad = Eigenschaft.FeldWert;

                    if(Eigenschaft.FeldName == TabInfo.SYVELIOFormularFeld)
                        m_SYVELIOFormularInfo.SYVELIOFormularURL = Eigenschaft.FeldWert;

                    if (Eigenschaft.FeldName == TabInfo.MutterIdFeld)
                        TabInfo.MutterIdWert = Eigenschaft.FeldWert;


                    double t;
                    // Applies a numeric format such as F2. For example, "3.14159" becomes "3.14",
                    // with the separators of the current culture.
                    if (Regex.IsMatch(Eigenschaft.Format, "F[0-9]") &&
                        double.TryParse(Eigenschaft.FeldWert, out t))
                    {
                        // Square brackets are swapped for braces afterwards. Writing the braces
                        // directly in a format string would need them escaped.
                        var str = String.Format("[0:{0}]", Eigenschaft.Format);
                        str = str.Replace("[", "{").Replace("]", "}");
                        Eigenschaft.FeldWert = String.Format(str, Convert.ToDouble(Eigenschaft.FeldWert));
                    }


                }

                m_DBSQLite.Reader.Close();


                if (c != "" && x != "")
                {
                    TabInfo.Punkt = new Punkt(Convert.ToDouble(c), Convert.ToDouble(x));
                }
            }
            else
            {
                // No record matched, so the call returns success with an empty list and skips the
                // path, document and tree steps.
                m_EigFeld.Clear();
                return true;
            }

            // nicht anzuzeigende Felder lftern

            for (int F = m_EigFeld.Count - 1; F >= 0; F--)
            {
                var x_feld = m_EigFeld[F];
                if (!x_feld.sichtbar)
                    m_EigFeld.Remove(x_feld);

            }


            // bei fehlender Doku-Info den Doku-Pfad ermitteln

            if (String.IsNullOrEmpty(m_DokuInfo.UDVBezeichnerPfad))
            {
                // Works on a copy, so moving TInfo up the chain does not change TabInfo.
                TabellenInfo TInfo = new TabellenInfo(TabInfo);
                m_DokuInfo.UDVBezeichnerPfad =
                 "[" + TInfo.Bezeichner + ": " + TabInfo.BezeichnerKurzWert + "]";
                while (String.IsNullOrEmpty(TInfo.MutterId) == false)
                {
                    var x_tabInfo = TabellenInfoLesen(TInfo.MutterId);

                    SQL = @"
SELECT
*
FROM
[{0}]
WHERE
[{1}] = '{2}'
";

                    // The parent key is always compared as a quoted text literal, whatever its
                    // column type.
                    SQL = String.Format(SQL, TInfo.MutterId, x_tabInfo.SchluesselFeld, SQLText(TInfo.MutterIdWert));

                    fgOk = m_DBSQLite.SQLAbfrage(SQL);
                    if (!fgOk)
                    {
                        AusStatus = m_DBSQLite.AusStatus;
                        return false;
                    }

                    String MutterBezeichner = "";
                    String MutterBezeichnerWert = "";
                    String MutterBezeichnerPfadWert = "";


                    if (m_DBSQLite.Reader.Read())
                    {
                        MutterBezeichner = x_tabInfo.Bezeichner;
                        if (!String.IsNullOrEmpty(x_tabInfo.BezeichnerKurzFeld))
                        {
                            MutterBezeichnerWert = m_DBSQLite.Reader[x_tabInfo.BezeichnerKurzFeld].ToString();
                        }

                        if (!String.IsNullOrEmpty(x_tabInfo.BezeichnerPfadFeld))
                        {
                            MutterBezeichnerPfadWert = m_DBSQLite.Reader[x_tabInfo.BezeichnerPfadFeld].ToString();
                        }

                        // A stored parent path already covers every level above, so it is
                        // prepended as a whole and the loop ends after this level.
                        if (MutterBezeichnerPfadWert != "")
                        {
                            m_DokuInfo.UDVBezeichnerPfad = MutterBezeichnerPfadWert + " > " + m_DokuInfo.UDVBezeichnerPfad;
                        }
                        else
                        {
                            m_DokuInfo.UDVBezeichnerPfad =
                                String.Format("[{0}: {1}] > {2}",
                            MutterBezeichner,
                            MutterBezeichnerWert,
                            m_DokuInfo.UDVBezeichnerPfad);
                        }

                        if (!String.IsNullOrEmpty(x_tabInfo.MutterIdFeld))
                        {
                            // Gives the next level the key of its own parent, which the next query
                            // needs.
                            x_tabInfo.MutterIdWert = m_DBSQLite.Reader[x_tabInfo.MutterIdFeld].ToString();
                        }

                        m_DBSQLite.Reader.Close();

                    }

                    if (MutterBezeichnerPfadWert != "")
                        break;

                    // Moves one level up. The next pass looks at this parent's MutterId.
                    TInfo = x_tabInfo;

                }
            }

            // Doku-Info ermitteln

            SQL =
@"
SELECT
 count(*) as Anzahl
FROM
 [_DokuVwg:T_Dokumente]
WHERE
 UDVBezeichnerPfad = '{0}'
";

            // Counts the documents filed under exactly this path string.
            SQL = String.Format(SQL, SQLText(m_DokuInfo.UDVBezeichnerPfad));
            fgOk = m_DBSQLite.SQLAbfrage(SQL);
            if (!fgOk)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }
            if (m_DBSQLite.Reader.Read())
            {
                m_DokuInfo.AnzahlDoku = Convert.ToInt32(m_DBSQLite.Reader["Anzahl"]);
                m_DBSQLite.Reader.Close();
            }

            /// Sachdaten des Excel-Import ergaenzen, 
            /// falls die Datenbank existiert und sie Felder des zu suchenden Objektes enthält (LEFT JOIN bei Abfrage ist wichtig)
            List<DBFeldInfo> FeldInfo;
            string ExcelImportPfad = "";
            FeldInfo = new List<DBFeldInfo>();

            if (Ein_Recht_ExcelImport && ObjIdent == ObjektIdentifizierer.ENum)
            {
                // The import database must sit in the same folder as the main database, under this
                // fixed file name.
                ExcelImportPfad = Path.Combine(Path.GetDirectoryName(EinSQLitePfad), "cvUDV_ExcelImport.db3");

                // A missing file is not an error. The step is then skipped.
                if (File.Exists(ExcelImportPfad))
                {
                    using (DBFactory DBF = new DBFactory())
                    {

                        DBF.FehlerMeldungAusgeben = false;

                        fgOk = DBF.Verbinden(
                            "System.Data.SQLite",
                            String.Format("Data Source={0};Version=3;FailIfMissing=True;Read Only=True", ExcelImportPfad));
                        if (fgOk)
                        {
                            // Checks in a separate connection whether the import database has a
                            // table with the same name as the current table.
                            SQL = String.Format(
@"SELECT 1 
FROM sqlite_master 
WHERE type = 'table' AND name = '{0}'",
 SQLText(EinUDVTabId));


                            fgOk = DBF.SQLAbfrage(SQL);
                            if (!fgOk)
                            {
                                AusStatus = DBF.AusStatus;
                                return false;
                            }

                            if (DBF.Reader.Read())
                            {

                                DBF.Reader.Close();
                                // Reads the import table's column list, then closes this side
                                // connection. The data itself is read through the main connection.
                                FeldInfo = DBF.Felder("[" + EinUDVTabId + "]");
                                DBF.Schliessen();

                                // Detaches any earlier attachment first, so repeated calls can
                                // attach under the same name again. The result is not checked
                                // because the detach fails when nothing is attached.
                                fgOk = m_DBSQLite.SQLAktion("detach database ExcelImport");
                                SQL = String.Format("attach database \"{0}\" as ExcelImport", ExcelImportPfad);
                                fgOk = m_DBSQLite.SQLAktion(SQL);
                                if (!fgOk)
                                {
                                    AusStatus = m_DBSQLite.AusStatus;
                                    return false;
                                }

                                // The LEFT JOIN on the label field always returns the main row.
                                // Import columns are null when no import row has the same label,
                                // and those nulls become empty strings below.
                                if (TabInfo.DALSAREX_ENum2Feld == "")
                                {
                                    SQL = String.Format(
                                    @"SELECT ei.*
FROM [{0}] udv
 LEFT JOIN ExcelImport.[{0}] ei ON udv.[{1}] = ei.[{1}] WHERE udv.[{2}] = {3}",
  EinUDVTabId,
                                    TabInfo.BezeichnerFeld,
                                    TabInfo.DALSAREX_ENumFeld,
                                     ObjId);
                                }
                                else
                                {
                                    SQL = String.Format(
                                    @"SELECT ei.*
FROM [{0}] udv
 LEFT JOIN ExcelImport.[{0}] ei ON udv.[{1}] = ei.[{1}] WHERE udv.[{2}] = {4} OR udv.[{3}] = {4}",
  EinUDVTabId,
                                    TabInfo.BezeichnerFeld,
                                    TabInfo.DALSAREX_ENumFeld,
                                    TabInfo.DALSAREX_ENum2Feld,
                                     ObjId);
                                }


                                fgOk = m_DBSQLite.SQLAbfrage(SQL);
                                if (!fgOk)
                                {
                                    AusStatus = m_DBSQLite.AusStatus;
                                    return false;
                                }

                                if (m_DBSQLite.Reader.Read())
                                {
                                    foreach (var feld in FeldInfo)
                                    {
                                        // Adds only columns not already shown. The comparison
                                        // ignores case through felddict's lower-cased keys.
                                        if (!felddict.ContainsKey(feld.Name.ToLower()))
                                        {
                                            UDVEigenschaft Eig = new UDVEigenschaft();
                                            Eig.FeldGruppe = "Excel-Import";
                                            Eig.FeldName = feld.Name;
                                            Eig.FeldBeschreibung = "";
                                            Eig.FeldTyp = feld.Typ;
                                            Eig.Format = "";
                                            Eig.sichtbar = true;
                                            Eig.FeldWert = m_DBSQLite.Reader[feld.Name].ToString();
                                            m_EigFeld.Add(Eig);
                                        }
                                    }
                                    m_DBSQLite.Reader.Close();
                                }
                            }
                        }
                        else
                        {
                            // The import file exists but cannot be opened, which fails the whole
                            // call even though the properties are already loaded.
                            AusStatus = string.Format("kann nicht mit {0} verbinden\n{1}", ExcelImportPfad, DBF.AusStatus);
                            return false;
                        }
                    }
                }
            }

            // The root entry gets index "0001" at level 1, and the tree grows from it.
            if (fgTabellenStrukturAusgeben)
                TabellenStrukturAufbauen(1, "0001", TabInfo);

            return true;
        }



        /// <summary>
        /// Returns metadata for one table, with its configured field names replaced by their
        /// aliases and types. On a cache hit it returns a copy. After a first load it returns the
        /// object stored in the cache itself. It returns null when a required field cannot be
        /// resolved, when the query fails, or when an exception occurs; the exception is shown in a
        /// message window.
        /// </summary>
        public TabellenInfo TabellenInfoLesen(String TabId)
        {
            if (m_TabInfoMap.ContainsKey(TabId))
                return new TabellenInfo(m_TabInfoMap[TabId]);

            TabellenInfo Result = new TabellenInfo();

            // Reopens the connection when this method is called before Ausgeben, or after the
            // connection was closed.
            if (m_DBSQLite.Verbindung.State == ConnectionState.Closed)
            {
                {

                    m_DBSQLite.FehlerMeldungAusgeben = false;

                    String ConnectionString = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);

                    m_DBSQLite.FehlerMeldungAusgeben = false;
                    if (!m_DBSQLite.Verbinden(ConnectionString))
                    {
                        AusStatus = m_DBSQLite.AusStatus;
                        return null;
                    }
                }
            }


            SQLiteDataReader Reader;

            try
            {

                String SQL = String.Format("SELECT * FROM [_UDV:T_Sachdaten_Tabellen] WHERE [Id] = '{0}'", SQLText(TabId));
                if (!m_DBSQLite.SQLAbfrage(SQL))
                    return null;

                Reader = m_DBSQLite.Reader;

                if (Reader.Read())
                {

                    Result.Id = Reader["Id"].ToString().Trim();
                    Result.DatenQuelle = Reader["DatenQuelle"].ToString().Trim();
                    Result.MutterId = Reader["MutterId"].ToString().Trim();
                    Result.MutterIdFeld = Reader["MutterIdFeld"].ToString().Trim();
                    Result.SchluesselFeld = Reader["SchlüsselFeld"].ToString().Trim();
                    Result.Tabelle = Reader["Tabelle"].ToString().Trim();
                    Result.SQL = Reader["SQL"].ToString().Trim();
                    Result.SQL_MutterIdKlausel = Reader["SQL_MutterIdKlausel"].ToString().Trim();
                    Result.SQL_Neu = Reader["SQL_Neu"].ToString().Trim();
                    Result.Titel = Reader["Titel"].ToString().Trim();
                    Result.Bezeichner = Reader["Bezeichner"].ToString().Trim();
                    Result.Bezeichner_Mz = Reader["Bezeichner_Mz"].ToString().Trim();
                    Result.BezeichnerFeld = Reader["BezeichnerFeld"].ToString().Trim();
                    // When a long label field is configured, it replaces BezeichnerFeld.
                    // BezeichnerKurzFeld below always takes the plain BezeichnerFeld column.
                    string BezeichnerLang = Reader["BezeichnerLangFeld"].ToString().Trim();
                    if (BezeichnerLang != "")
                        Result.BezeichnerFeld = BezeichnerLang;
                    Result.BezeichnerKurzFeld = Reader["BezeichnerFeld"].ToString().Trim(); ;
                    Result.BezeichnerPfadFeld = Reader["BezeichnerPfadFeld"].ToString().Trim();
                    Result.DeskriptorFeld = Reader["DeskriptorFeld"].ToString().Trim();
                    Result.NurLesen = Convert.ToBoolean(Reader["NurLesen"]);
                    Result.StartFilter = Reader["StartFilter"].ToString().Trim();
                    Result.DALSAREX_ENumFeld = Reader["DALSAREX_ENumFeld"].ToString().Trim();
                    Result.DALSAREX_ENum2Feld = Reader["DALSAREX_ENum2Feld"].ToString().Trim();
                    Result.DALSAREX_RechtswertFeld = Reader["DALSAREX_RechtswertFeld"].ToString().Trim();
                    Result.DALSAREX_HochwertFeld = Reader["DALSAREX_HochwertFeld"].ToString().Trim();
                    Result.SYVELIOFormularFeld = Reader["DALSAREX_SYVELIOFormularFeld"].ToString().Trim();

                }

                Reader.Close();


                String FeldNameOriginal = "";
                String FeldNameTyp = "";


                // The key field is required. If it is unknown, the whole lookup fails. This also
                // happens when no row was found for the table, since the key field name stays
                // unset.
                if (!FeldInfo(TabId, Result.SchluesselFeld, ref FeldNameOriginal, ref FeldNameTyp))
                    return null;
                Result.SchluesselFeld = FeldNameOriginal;
                Result.SchluesselFeld_Typ = FeldNameTyp;

                // The descriptor field is optional. If it is not found, the configured name is
                // kept as it is.
                if (FeldInfo(TabId, Result.DeskriptorFeld, ref FeldNameOriginal, ref FeldNameTyp))
                {
                    Result.DeskriptorFeld = FeldNameOriginal;
                    Result.DeskriptorFeld_Typ = FeldNameTyp;
                }



                // Optional fields are resolved only when configured. Once configured, an unknown
                // name fails the lookup.
                if (Result.MutterIdFeld != "")
                {
                    if (!FeldInfo(TabId, Result.MutterIdFeld, ref FeldNameOriginal, ref FeldNameTyp))
                        return null;
                    Result.MutterIdFeld = FeldNameOriginal;
                    Result.MutterIdFeld_Typ = FeldNameTyp;
                }

                // Both label fields are required, and both report the same message when they are
                // missing.
                if (!FeldInfo(TabId, Result.BezeichnerFeld, ref FeldNameOriginal, ref FeldNameTyp))
                {
                    AusStatus = String.Format("Tabelle: '{0}' Bezeichnerfeld nicht definiert", TabId);
                    return null;
                }
                Result.BezeichnerFeld = FeldNameOriginal;

                if (!FeldInfo(TabId, Result.BezeichnerKurzFeld, ref FeldNameOriginal, ref FeldNameTyp))
                {
                    AusStatus = String.Format("Tabelle: '{0}' Bezeichnerfeld nicht definiert", TabId);
                    return null;
                }
                Result.BezeichnerKurzFeld = FeldNameOriginal;


                if (Result.BezeichnerPfadFeld != "")
                {
                    if (!FeldInfo(TabId, Result.BezeichnerPfadFeld, ref FeldNameOriginal, ref FeldNameTyp))
                        return null;
                    Result.BezeichnerPfadFeld = FeldNameOriginal;
                }


                if (Result.DALSAREX_ENumFeld != "")
                {
                    if (!FeldInfo(TabId, Result.DALSAREX_ENumFeld, ref FeldNameOriginal, ref FeldNameTyp))
                        return null;
                    Result.DALSAREX_ENumFeld = FeldNameOriginal;
                }

                if (Result.DALSAREX_ENum2Feld != "")
                {
                    if (!FeldInfo(TabId, Result.DALSAREX_ENum2Feld, ref FeldNameOriginal, ref FeldNameTyp))
                        return null;
                    Result.DALSAREX_ENum2Feld = FeldNameOriginal;
                }

                if (Result.DALSAREX_RechtswertFeld != "")
                {
                    if (!FeldInfo(TabId, Result.DALSAREX_RechtswertFeld, ref FeldNameOriginal, ref FeldNameTyp))
                        return null;
                    Result.DALSAREX_RechtswertFeld = FeldNameOriginal;
                }

                if (Result.DALSAREX_HochwertFeld != "")
                {
                    if (!FeldInfo(TabId, Result.DALSAREX_HochwertFeld, ref FeldNameOriginal, ref FeldNameTyp))
                        return null;
                    Result.DALSAREX_HochwertFeld = FeldNameOriginal;
                }

                if (Result.SYVELIOFormularFeld != "")
                {
                    if (!FeldInfo(TabId, Result.SYVELIOFormularFeld, ref FeldNameOriginal, ref FeldNameTyp))
                        return null;
                    Result.SYVELIOFormularFeld = FeldNameOriginal;
                }


            }
            catch (Exception E)
            {
                MeldungsFenster.Zeigen(E);
                return null;
            }

            // Only fully resolved metadata is cached, so a failed lookup is retried on the next
            // call.
            m_TabInfoMap[TabId] = Result;
            return Result;

        }

        /// <summary>
        /// Per table Id, maps each field name to its alias and type. It is loaded once per table
        /// with a single query.
        /// </summary>
        Dictionary<string, Dictionary<string, UDVFeldInfo>> m_FeldInfoMap = new Dictionary<string, Dictionary<string, UDVFeldInfo>>();

        public class UDVFeldInfo
        {
            public string FeldAlias;
            public string FeldTyp;
        }

        /// <summary>
        /// Looks up FeldNameEin under its original name. Dictionary keys compare case-sensitively.
        /// It returns true and fills the two ref values only when the field exists. Otherwise the
        /// ref values keep whatever they held before, which the caller must not use.
        /// </summary>
        private bool FeldInfo(string TabIdEin, string FeldNameEin, ref string FeldAliasAus, ref string FeldTypAus)
        {
            if (!m_FeldInfoMap.ContainsKey(TabIdEin))
            {
                var x_dict = new Dictionary<string, UDVFeldInfo>();

                string SQL = "SELECT FeldName, CASE " +
                                    " WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName " +
                                    " ELSE FeldAlias END FeldAlias, FeldTyp FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' ";

                SQL = String.Format(SQL, SQLText(TabIdEin));

                // On a failed query nothing is cached, so the next call runs the query again.
                if (!m_DBSQLite.SQLAbfrage(SQL))
                {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }

                while (m_DBSQLite.Reader.Read())
                {
                    var x_feldname = m_DBSQLite.Reader["FeldName"].ToString().Trim();
                    UDVFeldInfo x_feldInfo = new UDVFeldInfo();
                    x_feldInfo.FeldAlias = m_DBSQLite.Reader["FeldAlias"].ToString().Trim();
                    x_feldInfo.FeldTyp = m_DBSQLite.Reader["FeldTyp"].ToString().Trim();
                    // A duplicate field name keeps the last row read.
                    x_dict[x_feldname] = x_feldInfo;
                }
                m_DBSQLite.Reader.Close();

                m_FeldInfoMap[TabIdEin] = x_dict;
            }

            if (!m_FeldInfoMap.ContainsKey(TabIdEin))
                return false;

            var x_feldDict = m_FeldInfoMap[TabIdEin];
            if (x_feldDict.ContainsKey(FeldNameEin))
            {
                UDVFeldInfo x_info = x_feldDict[FeldNameEin];
                FeldAliasAus = x_info.FeldAlias;
                FeldTypAus = x_info.FeldTyp;
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// Adds the entry for one record at Index. For each visible child table that has matching
        /// records, it adds a folder entry and then recurses into every record. Folders are
        /// numbered Index.0001, Index.0002 and so on, in the order the child tables are sorted, and
        /// records inside a folder are numbered in the same way. It returns false on a failed query
        /// or lookup. The results of the recursive calls are not checked.
        /// </summary>
        private bool TabellenStrukturAufbauen(int Stufe, string Index, TabellenInfo TIEin)
        {

            TabellenInfo TI = new TabellenInfo(TIEin);
            string TabId = TI.Id;
            string SchluesselWert = TI.SchluesselWert;
            String SuchWert = "";



            TabellenStruktur TS = new TabellenStruktur();
            TS.Index = Index;
            TS.UDVTabId = TI.Id;
            TS.UDVSchluesselWert = TI.SchluesselWert;
            TS.Punkt = TI.Punkt;

            // An entry that already exists at this index is kept. Repeated calls on the same
            // instance therefore do not overwrite it.
            if (!m_TabStrukt.ContainsKey(Index))
            {
                m_TabStrukt.Add(Index, TS);
            }

            List<string> Untertabellen = new List<string>();

            // The children are the tables with this MutterId plus the referenced subtables,
            // limited to DALSAREX_SQLiteExport = 1. UNION drops duplicates.
            string SQL = @"SELECT * FROM
	                (
	                SELECT
	                 Id, UTab_SortierIndex, Bezeichner
	                FROM
	                 [_UDV:T_Sachdaten_Tabellen] 
	                WHERE
	                 MutterId = '{0}'
                     AND DALSAREX_SQLiteExport = 1 
	                 
	                UNION
	
	                SELECT 
	                 utr.id_untertabelle, t.UTab_SortierIndex, t.Bezeichner
	                FROM 
	                 [_UDV:T_Untertabellen_Referenzen] utr
	                  JOIN [_UDV:T_Sachdaten_Tabellen] t
	                   ON t.id = utr.id_Untertabelle
                       AND t.DALSAREX_SQLiteExport = 1
	                  
	                WHERE
	                 id_muttertabelle = '{0}'
	                ) 
	
	                ORDER BY UTab_SortierIndex, Bezeichner";
            // Replace is used instead of String.Format, because the query text is long and
            // contains the placeholder twice.
            SQL = SQL.Replace("{0}", SQLText(TI.Id));

            if (!m_DBSQLite.SQLAbfrage(SQL))
                return false;

            while (m_DBSQLite.Reader.Read())
            {
                string UTabId = m_DBSQLite.Reader["Id"].ToString().Trim();

                if (Ein_Recht_TabellenAusblenden != null &&
                    Ein_Recht_TabellenAusblenden.Exists(item => item.Id == UTabId))
                    continue;


                Untertabellen.Add(UTabId);
            }

            m_DBSQLite.Reader.Close();



            // Only the root label includes the table name. Deeper entries show the record's label
            // value alone.
            if (Stufe == 1)
            {
                TS.Bezeichner = TI.Bezeichner + ": " + TI.BezeichnerWert;
            }
            else
            {
                TS.Bezeichner = TI.BezeichnerWert;
            }
            TS.IstOrdner = false;

            List<TabellenInfo> UTabellen = new List<TabellenInfo>();
            int Anforderungen = 0;
            Dictionary<string, string> Ordner = new Dictionary<string, string>();

            foreach (string UTId in Untertabellen)
            {
                UTabellen.Clear();

                // TI is reused for the child table. The parent's key was saved in SchluesselWert
                // beforehand.
                TI = TabellenInfoLesen(UTId);
                if (TI == null)
                    return false;

                TI.MutterIdWert = SchluesselWert;


                // Quotes the parent key for text and Guid mother fields. Any other type goes
                // through SQLZahl.
                if (TI.MutterIdFeld_Typ == "String")
                {
                    SuchWert = "'" + SQLText(SchluesselWert) + "'";
                }
                else if (TI.MutterIdFeld_Typ == "Guid")
                {
                    SuchWert = "'" + SQLText(SchluesselWert) + "'";
                }
                else
                {
                    SuchWert = SQLZahl(SchluesselWert);
                }

                // Child records are ordered by the data table's _UDVSortierIndex column, which
                // each child table must have.
                SQL = String.Format("SELECT * FROM [{0}] WHERE [{1}] = {2} ORDER BY [_UDVSortierIndex]",
                    TI.Id,
                    TI.MutterIdFeld,
                    SuchWert);

                if (!m_DBSQLite.SQLAbfrage(SQL))
                {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }

                try
                {
                    List<string> SchluesselWerte = new List<string>();
                    List<string> Bezeichnungswerte = new List<string>();
                    List<Punkt> Punkte = new List<Punkt>();
                    while (m_DBSQLite.Reader.Read())
                    {
                        string TISchluesselWert = m_DBSQLite.Reader[TI.SchluesselFeld].ToString().Trim();
                        string TIBezeichnerWert = m_DBSQLite.Reader[TI.BezeichnerFeld].ToString().Trim();

                        SchluesselWerte.Add(TISchluesselWert);
                        Bezeichnungswerte.Add(TIBezeichnerWert);

                        // A point is added only when both coordinate fields are configured and
                        // filled. Otherwise null is added, so Punkte stays aligned by position
                        // with the key and label lists.
                        if (TI.DALSAREX_RechtswertFeld != "" && TI.DALSAREX_HochwertFeld != "" &&
                            m_DBSQLite.Reader[TI.DALSAREX_RechtswertFeld].ToString().Trim() != "" &&
                            m_DBSQLite.Reader[TI.DALSAREX_HochwertFeld].ToString().Trim() != "")
                        {
                            Punkt p = new Punkt();
                            p.x = Convert.ToDouble(m_DBSQLite.Reader[TI.DALSAREX_RechtswertFeld]);
                            p.y = Convert.ToDouble(m_DBSQLite.Reader[TI.DALSAREX_HochwertFeld]);
                            Punkte.Add(p);
                        }
                        else
                        {
                            Punkte.Add(null);
                        }

                    }
                    m_DBSQLite.Reader.Close();

                    if (SchluesselWerte.Count > 0)
                    {
                        Anforderungen++;
                        // Anforderungen counts only the child tables that have records, so folder
                        // numbers have no gaps. For example, the second such table under "0001"
                        // gets "0001.0002".
                        string Index1 = Index + Format.sprintf(".%04d", Anforderungen);

                        TS = new TabellenStruktur(); TS.Index = Index;
                        TS.UDVTabId = TI.Id;
                        TS.MutterIdWert = TI.MutterIdWert;


                        // Shows the count with the plural name, for example "< 3 Leitungen >". A
                        // single record uses the singular name.
                        if (SchluesselWerte.Count != 1)
                            TS.Bezeichner = String.Format("< {0} {1} >", SchluesselWerte.Count, TI.Bezeichner_Mz);
                        else
                            TS.Bezeichner = String.Format("< 1 {0}>", TI.Bezeichner);



                        TS.IstOrdner = true;
                        // Add throws on a duplicate index. The catch below turns that into
                        // AusStatus and a false result.
                        m_TabStrukt.Add(Index1, TS);
                        Ordner[TI.Id] = Index1;
                    }

                    for (int I = 0; I < SchluesselWerte.Count; I++)
                    {
                        // Loads a fresh TabellenInfo for each record, so each recursive call gets
                        // its own key, label and point.
                        TabellenInfo TabInfo = TabellenInfoLesen(UTId);
                        if (TabInfo == null)
                            return false;
                        TabInfo.MutterIdWert = SchluesselWert;
                        TabInfo.SchluesselWert = SchluesselWerte[I];
                        TabInfo.BezeichnerWert = Bezeichnungswerte[I];
                        TabInfo.Punkt = Punkte[I];

                        UTabellen.Add(TabInfo);
                    }


                }
                catch (Exception ex)
                {
                    AusStatus = ex.Message;
                    return false;
                }
                finally
                {
                    // Closes the reader in every case, including after an exception, before the
                    // next query runs on the shared connection.
                    m_DBSQLite.Reader.Close();
                }


                // Continues numbering from the stored last number of this folder, or starts at 1.
                // For example, the records in folder "0001.0002" become "0001.0002.0001",
                // "0001.0002.0002" and so on.
                int IIndex = 1;
                foreach (TabellenInfo tabInfo in UTabellen)
                {
                    // Every record in UTabellen belongs to a table whose folder was just
                    // registered, because the list is filled only when that table returned
                    // records.
                    String SX = Ordner[tabInfo.Id];
                    if (m_TabStruktIndex.ContainsKey(SX))
                    {
                        IIndex = m_TabStruktIndex[SX] + 1;
                        m_TabStruktIndex.Remove(SX);
                    }
                    m_TabStruktIndex[SX] = IIndex;
                    string Index1 = Format.sprintf("%s.%04d", Ordner[tabInfo.Id], IIndex);
                    TabellenStrukturAufbauen(Stufe + 1, Index1, tabInfo);
                }
            }
            return true;
        }



        public class DokuInfo
        {
            public string UDVBezeichnerPfad;
            public int AnzahlDoku;
        }



        public class SYVELIOFormularInfo
        {
            public string SYVELIOFormularURL;
        }

        /// <summary>
        /// Any exception while disposing the connection is ignored.
        /// </summary>
        private void Schliessen()
        {
            try
            {
                if (m_DBSQLite != null)
                    m_DBSQLite.Dispose();
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            Schliessen();
        }

        /// <summary>
        /// Also runs the cleanup when the object is not disposed explicitly.
        /// </summary>
        ~UDVEigenschaften()
        {
            Dispose();
        }
    }
}
