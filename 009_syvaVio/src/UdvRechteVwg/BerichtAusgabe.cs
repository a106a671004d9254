/*
 * Builds a numbered HTML report of the properties of one or more elements given by ENum. For each
 * ENum, BerichtEinzelnAusgeben loads the element through UDVEigenschaften, then loads each
 * dependent table entry and works out a hierarchical index such as 1.2.1. UnterBerichtAusgeben
 * turns each loaded object into flat BerichtEintrag rows in m_EintragFeld. Once all ENums are
 * done, HTMLSchreiben renders that list in order into AusHTML. The input properties are copied
 * into every UDVEigenschaften, so they must be set before BerichtAusgeben runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Xml.XPath;
using syvaVio;
using SYVELIO;
using System.Text.RegularExpressions;

namespace syvaVio.UdvRechteVwg
{
    #region Klasse BerichtAusgabe

    /// <summary>
    /// BerichtAusagbe
    /// </summary>
    public class BerichtAusgabe : IDisposable
    {
        #region private Membervariablen

        /// <summary>
        /// Created with the object and disposed only in Schliessen.
        /// </summary>
        private DBSQLite m_DBSQLite = new DBSQLite();

        /// <summary>
        /// Flat, ordered report rows shared by the building methods and HTMLSchreiben. Nothing here
        /// clears the list, so repeated calls on one instance append to it.
        /// </summary>
        private List<BerichtEintrag> m_EintragFeld = new List<BerichtEintrag>();

        #endregion private Membervariablen

        #region Klasse Properties


        /// <summary>
        /// kompletter Pfadname zur SQLite-Datei
        /// </summary>
        public string EinSQLitePfad { get; set; }

        /// <summary>
        /// SQLite-Dokumentendatei des UDV-Vorhabens
        /// </summary>
        public string EinSDFName { get; set; }

        /// <summary>
        /// Auszublendende TabellenIds
        /// </summary>
        public List<syvaVio.TabellenInfo> Ein_Recht_TabellenAusblenden { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public List<FeldGruppenInfo> Ein_Recht_FeldGruppenAusblenden { get; set; }

        /// <summary>
        /// flag: wird ein Excel-Import in der Ausgabe berücksichtigt?
        /// </summary>
        public bool Ein_Recht_ExcelImport { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string AusStatus { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public List<BerichtEintrag> AusBerichtEintraege
        {
            // Returns the live list, not a copy.
            get { return m_EintragFeld; }
        }

        /// <summary>
        /// Set only by HTMLSchreiben, i.e. after BerichtAusgeben succeeds; null before that.
        /// </summary>
        public string AusHTML { get; set; }

        #endregion Klasse Properties

        #region Teil 1 Berichtausgabe
        /// <summary>
        /// 
        /// </summary>
        /// <returns>true bei Erfolg ansonsten false</returns>
        public bool BerichtAusgeben(string ENumListeEin, string RechteGruppeEin)
        {
            // "12.0, 7" splits into "12.0" and " 7". Everything from the first '.' is then
            // dropped, giving "12", and surrounding spaces are kept.
            string[] ENums = ENumListeEin.Split(',');
            string IndexWert;

            for(int i =0; i < ENums.Length; i++)
            {
                string ENum = ENums[i];
                string[] strENum = ENum.Split('.');
                ENum = strENum[0];
                // The top-level index is the 1-based list position, even when an ENum is later
                // skipped for lack of rights, so the numbering can have gaps.
                IndexWert = Convert.ToString(i+1);
                bool bOK = BerichtEinzelnAusgeben(IndexWert, ENum);
                // The first failing ENum aborts before HTMLSchreiben runs. Rows already added stay
                // in m_EintragFeld.
                if (!bOK) return false;
            }

            // aus m_EintragFeld eine HTML-Datei erzeugen   
            HTMLSchreiben();

            return true;
        }

        private bool BerichtEinzelnAusgeben(string IndexEin, string ENumEin)
        {
            int nPreParId = 0;
            int nParId = 0;
            string StartIndex = IndexEin; // IndexWert für ENum
            // Maps a key depth to the last index issued at that depth, so that returning from
            // deeper levels continues the right sibling numbering.
            Dictionary<int, string> dicParIndexWert = new Dictionary<int, string>();

            using (UDVEigenschaften ue = new UDVEigenschaften())
            {
                ue.EinSQLitePfad = EinSQLitePfad;
                ue.EinSDFName = EinSDFName;
                ue.Ein_Recht_TabellenAusblenden = Ein_Recht_TabellenAusblenden;
                ue.Ein_Recht_FeldGruppenAusblenden = Ein_Recht_FeldGruppenAusblenden;
                ue.Ein_Recht_ExcelImport = Ein_Recht_ExcelImport;
                if (!ue.Ausgeben(UDVEigenschaften.ObjektIdentifizierer.ENum, ENumEin, true)) return false;

                // Having no right on the element is not an error: the element contributes no rows
                // and the method reports success.
                if (ue.AusRechteStatus == "kein Recht")
                    return true;

                // alle Sachdatenfelder ausgeben
                if (!UnterBerichtAusgeben(StartIndex, ue)) return false;


                #region alle untergeordneten Sachdaten zu dieser ENum ausgeben
                int nAnzahl = 0;
                // The first table-structure entry is skipped, and entries without a key value have
                // no object to load.
                foreach (KeyValuePair<string, TabellenStruktur> p in ue.AusTabellenStruktur)
                {
                    nAnzahl++;
                    if (nAnzahl == 1)
                        continue;
                    TabellenStruktur ts = p.Value;

                    if (ts.UDVSchluesselWert == "")
                        continue;

                    // The depth of an entry is the number of '.'-separated parts in its key.
                    nPreParId = p.Key.Split('.').Length;

                    using (UDVEigenschaften ue2 = new UDVEigenschaften())
                    {
                        ue2.EinSQLitePfad = EinSQLitePfad;
                        ue2.EinUDVTabId = ts.UDVTabId;
                        ue2.Ein_Recht_TabellenAusblenden = Ein_Recht_TabellenAusblenden;
                        ue2.Ein_Recht_FeldGruppenAusblenden = Ein_Recht_FeldGruppenAusblenden;
                        ue2.Ein_Recht_ExcelImport = Ein_Recht_ExcelImport;
                        if (!ue2.Ausgeben(UDVEigenschaften.ObjektIdentifizierer.Schlüsselwert, ts.UDVSchluesselWert, false)) return false;
                        // Dependent objects without rights are skipped without using an index.
                        // Otherwise the first object, or one deeper than the last, appends ".1".
                        // The same depth increments the last part. A shallower one increments the
                        // index stored for its depth, or for the nearest deeper depth recorded.
                        // E.g. depths 2, 3, 3, 2 under "1" give 1.1, 1.1.1, 1.1.2, 1.2.
                        if (ue2.AusRechteStatus == "kein Recht")
                            continue;

                        // IndexWert inkrementieren
                        if (nParId == 0)
                            StartIndex = StartIndex + ".1";
                        else if (nPreParId > nParId)
                            StartIndex = StartIndex + ".1";
                        else if (nPreParId == nParId)
                            StartIndex = BerichtIndexInkrement(StartIndex);
                        else if (dicParIndexWert.ContainsKey(nPreParId))
                            StartIndex = BerichtIndexInkrement(dicParIndexWert[nPreParId]);
                        else
                            StartIndex = BerichtIndexInkrement(dicParIndexWert[dicParIndexWert.Keys.Where(k => k > nPreParId).Min()]);

                        // Records the index just issued for this depth. The Min lookup above
                        // always finds a key, because it only runs when the previous, deeper depth
                        // was stored here.
                        if (dicParIndexWert.ContainsKey(nPreParId))
                            dicParIndexWert.Remove(nPreParId);
                        dicParIndexWert[nPreParId] = StartIndex;


                        // alle Sachdatenfelder ausgeben
                        if (!UnterBerichtAusgeben(StartIndex, ue2)) return false;

                        // nParId holds the depth of the last object actually written.
                        nParId = nPreParId;
                    }
                }
                #endregion alle untergeordneten Sachdaten zu dieser ENum ausgeben
            }
            return true;
        }

        private bool UnterBerichtAusgeben(string StartIndex, UDVEigenschaften ue)
        {
            #region starte zu Tabelleninhalt Ausgabe des HTML-Berichtes

            // Writes one heading row that carries the index and the object's identifier value,
            // then a sub-heading per new field group and a row per field. Always returns true.
            BerichtEintrag be;                                                              // zu kreierende Tabelleneintrag
            Dictionary<string, int> FeldGruppen = new Dictionary<string, int>();            // zum Aufbau der Überschrift der HTML-Seite

            #region Itereieren der Eigenschaften und schreibe die Ausgabe in die HTML-Datei rein

            string IndexWert = StartIndex;

            be = new BerichtEintrag();
            be.Index = IndexWert;
            be.IstOrdner = true;
            be.FeldName = ue.AusIdentWert;
            m_EintragFeld.Add(be);
            FeldGruppen.Clear();

            // Hidden fields are left out, as are groups whose name ends in "-CyraRia" in any case.
            foreach (UDVEigenschaft i in ue.AusEigenschaften)
            {
                // Anpassung ZALVAREN-Bezug
                if (!i.sichtbar || Regex.IsMatch(i.FeldGruppe, @"\-CyraRia$", RegexOptions.IgnoreCase))
                    continue;

                // filtert die Feldgruppen die sich wiederholen
                if (!FeldGruppen.ContainsKey(i.FeldGruppe))
                {
                    // A group's sub-heading is added only at its first field, with an empty Index.
                    // If a group's fields are not consecutive, the later ones appear under
                    // whichever sub-heading precedes them.
                    FeldGruppen[i.FeldGruppe] = 1;

                    // IndexWert inkrementieren
                    if (FeldGruppen.Count == 1)
                        IndexWert = IndexWert + ".1";
                    else
                        IndexWert = BerichtIndexInkrement(IndexWert);

                    be = new BerichtEintrag();
                    be.Index = "";
                    be.IstOrdner = true;
                    be.FeldName = i.FeldGruppe;
                    m_EintragFeld.Add(be);
                }
                be = new BerichtEintrag();
                be.IstOrdner = false;
                be.FeldName = i.FeldName;
                be.FeldWert = i.FeldWert;
                // Boolean values read "nein" only for exactly 0, nein or false in any case.
                // Anything else, including an empty value, reads "ja".
                if (i.FeldTyp == "Boolean")
                {
                    if (Regex.IsMatch(i.FeldWert, @"^0$|^nein$|^false$", RegexOptions.IgnoreCase))
                        be.FeldWert = "nein";
                    else
                        be.FeldWert = "ja";
                }
                // Other empty values are shown as "-".
                if (be.FeldWert == "")
                    be.FeldWert = "-";

                be.FeldBeschreibung = i.FeldBeschreibung;
                m_EintragFeld.Add(be);
            }
            #endregion Itereieren der Eigenschaften und schreibe die Ausgabe in die HTML-Datei rein


            #endregion starte zu Tabelleninhalt Ausgabe des HTML-Berichtes


            return true;
        }

        #region BerichtIndexInkrement
        /// <summary>
        /// 
        /// </summary>
        /// <param name="EinIndex"></param>
        /// <returns></returns>
        private string BerichtIndexInkrement(string EinIndex)
        {
            // Increments the last numeric part: "1.2.3" gives "1.2.4". The input needs at least
            // one '.', which every index built by the callers has. A non-numeric last part throws
            // a FormatException.
            StringBuilder sb = new StringBuilder();
            string[] s = Regex.Split(EinIndex, @"\.");
            //EniId immer die letzte Ziffer
            int nLetzteInt = Convert.ToInt32(s[s.Length - 1]);
            for (int i = 0; i < s.Length - 1; i++)
            {
                if (sb.Length != 0)
                    sb.Append(".");

                sb.Append(s[i]);
            }

            sb.AppendFormat(".{0}", nLetzteInt + 1);
            return sb.ToString();
        }
        #endregion

        #region HTMLSchreiben
        /// <summary>
        /// 
        /// </summary>
        /// <returns>HTML Dokument</returns>
        private bool HTMLSchreiben()
        {
            // Row kinds map to markup: a dotless index becomes h1, a dotted index h2, a group
            // sub-heading (empty Index) an indented h3, and a field an indented "name: value"
            // paragraph.
            StringBuilder sb = new StringBuilder();


            #region HTML-Dokument aufbauen
            sb.AppendLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\" \"http://www.w3.org/TR/html4/strict.dtd\">");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine("<title>Titel der Webseite</title>");
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");


            foreach (BerichtEintrag be in AusBerichtEintraege)
            {
                if (be.IstOrdner)
                {
                    if (be.Index != "")
                    {
                        //Hauptkapitel
                        if (be.Index.IndexOf('.') < 0)
                            sb.AppendFormat("<h1>{0}\t\t{1}</h1>", HtmlText(be.Index), HtmlText(be.FeldName));
                        else
                            sb.AppendFormat("<h2>{0}\t\t{1}</h2>", HtmlText(be.Index), HtmlText(be.FeldName));
                    }
                    else
                        sb.AppendFormat("<h3 style=\"text-indent:2em;\">{0}</h3>", HtmlText(be.FeldName));
                }
                else
                    sb.AppendFormat("<p style=\"text-indent:2em;\">{0}: {1}</p>\n", HtmlText(be.FeldName), HtmlText(be.FeldWert));
            }
            AusHTML = sb.ToString();
            #endregion

            return true;
        }

        /// <summary>
        /// Text für die Ausgabe im HTML-Dokument kodieren
        /// </summary>
        private static string HtmlText(string Wert)
        {
            // Null becomes empty text, and characters such as <, > and & are entity-encoded so
            // that values show as literal text.
            return System.Net.WebUtility.HtmlEncode(Wert ?? "");
        }
        #endregion

        #endregion

        #region Schliessen

        /// <summary>
        /// alle offenen Datenbankverbindungen schließen
        /// </summary>
        private void Schliessen()
        {
            // Exceptions while disposing are swallowed, and the field is not reset, so this can
            // run from both Dispose and the finalizer.
            try
            {
                if (m_DBSQLite != null)
                {
                    m_DBSQLite.Dispose();
                }
            }
            catch (Exception)
            { }

        }

        #endregion Schliessen

        #region IDisposable-Implementierung

        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
            Schliessen();                   // eigenes Object freigeben
        }

        #endregion IDisposable-Implementierung

        #region Konstruktoren/Destruktoren

        /// <summary>
        /// Destruktor
        /// </summary>
        ~BerichtAusgabe()
        {
            // Dispose does not suppress finalization, so the finalizer calls it again.
            Dispose();                  // eigenes Object freigeben
        }

        #endregion konstruktoren/Destruktoren
        #region Klasse BerichtEintrag
        /// <summary>
        /// One report row: IstOrdner marks headings, Index is non-empty only for object headings,
        /// and FeldWert is filled only for field rows.
        /// </summary>
        public class BerichtEintrag
        {
            /// <summary>
            /// 
            /// </summary>
            public bool IstOrdner;
            /// <summary>
            /// 
            /// </summary>
            public string Index = "";
            /// <summary>
            /// 
            /// </summary>
            public string FeldName = "";
            /// <summary>
            /// 
            /// </summary>
            public string FeldWert = "";
            /// <summary>
            /// 
            /// </summary>
            public string FeldBeschreibung = "";
        }
        #endregion
    }

    #endregion Klasse BerichtAusagbe
}
