/*
 * Builds a report of data records and renders it as HTML. BerichtAusgeben takes a comma-separated
 * ENum list; for each ENum it loads the record and its linked child records through
 * UDVEigenschaften and appends BerichtEintrag rows to one shared list, numbered with dotted
 * indexes such as "2.1.3". When every ENum has been handled, HTMLSchreiben turns the list into
 * AusHTML. Set the Ein properties before calling BerichtAusgeben. The list is not cleared between
 * calls, so a second call adds its rows after those of the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Net;


namespace syvaVio {
public class BerichtAusgabe : IDisposable {
    public string EinSQLitePfad {get; set;}
    public string EinSDFName {get; set;}
    public string EinUDVTabIdMusterRecht {get; set;}
    /// <summary>
    /// Passed only to the top-level record's UDVEigenschaften, not to the child records.
    /// </summary>
    public bool EinExcelImportRecht = false;
    public string AusStatus {get; set;}
    /// <summary>
    /// Returns the internal list itself, so callers see and can change the report rows.
    /// </summary>
    public List<BerichtEintrag> AusBerichtEintraege {
        get {return m_EintragFeld;}
    }
    public string AusHTML {get; set;}

    SYVELIO.DBSQLite m_DBSQLite = new SYVELIO.DBSQLite();
    List<BerichtEintrag> m_EintragFeld = new List<BerichtEintrag>();
    /// <summary>
    /// Rights group of the current BerichtAusgeben call, passed to every UDVEigenschaften.Ausgeben
    /// call.
    /// </summary>
    string m_RechteGruppe;

    /// <summary>
    /// One report row. IstOrdner with a non-empty Index is a record heading. IstOrdner with an
    /// empty Index is a field-group heading. Otherwise it is a field/value row. HTMLSchreiben does
    /// not output FeldBeschreibung.
    /// </summary>
    public class BerichtEintrag {
        public bool IstOrdner = false;
        public string Index = "";
        public string FeldName = "";
        public string FeldWert = "";
        public string FeldBeschreibung = "";
    }

    public bool BerichtAusgeben (string ENumListeEin, string RechteGruppeEin) {
        /// gibt ein Bericht abhängig von der Einstellung aus
        ///
        string[] mArr;
        string m_ENum;

        // An empty pattern becomes ".", which as a regular expression matches any non-empty text.
        if (string.IsNullOrEmpty(EinUDVTabIdMusterRecht)) {
            EinUDVTabIdMusterRecht = ".";
        }

        m_RechteGruppe = RechteGruppeEin;

        // Each list item gets a 1-based top-level index, and anything after a dot is dropped.
        // Example: "12.0,15" handles ENum "12" as "1" and "15" as "2". The first failing ENum ends
        // the run before any HTML is written.
        mArr = ENumListeEin.Split(',');
        for (int j = 0; j < mArr.Length; j++) {
            m_ENum = mArr[j].Split('.') [0];
            if (BerichtEinzelnAusgeben (Convert.ToString(j + 1), m_ENum) == false) {
                return false;
            }
        }
        HTMLSchreiben();
        return true;
    }

    private bool BerichtEinzelnAusgeben (string IndexEin, string ENumEin) {
        /// gibt einen einzelnen UDV-Datensatz formatiert aus
        ///
        int mUeberOrdnerNr = 0;

        int mJetztNr;
        string mNumStrg;
        string mIndexJetzt = IndexEin;

        #region ZwischenKinderIndex
        // ein Dictionary das der Tiefe des Knotens den Index zuweist
        Dictionary<int, string> mDirZwischenKinder = new Dictionary<int, string>();
        #endregion ZwischenKinderIndex


        using (UDVEigenschaften mUDVEigenschaften = new UDVEigenschaften()) {
            mUDVEigenschaften.EinSQLitePfad = this.EinSQLitePfad;
            mUDVEigenschaften.EinSDFName = this.EinSDFName;
            mUDVEigenschaften.EinUDVTabIdMusterRecht = this.EinUDVTabIdMusterRecht;
            mUDVEigenschaften.EinExcelImportRecht = this.EinExcelImportRecht;
            // A record the rights group may not see yields "kein Recht" and is skipped without
            // counting as an error.
            if (mUDVEigenschaften.Ausgeben(UDVEigenschaften.ObjektIdentifizierer.ENum, ENumEin, true, m_RechteGruppe) == false) {
                return false;
            }
            if (mUDVEigenschaften.AusRechteStatus == "kein Recht") {
                return true;
            }

            if (UnterBerichtAusgeben (mIndexJetzt, mUDVEigenschaften) == false) {
                return false;
            }

            #region Zwischen-Kinder

            int mNr = 0;
            // Keys of AusTabellenStruktur are dotted paths, and the number of parts is taken as
            // the child's depth. The first entry is skipped, and only entries with a key value are
            // loaded.
            foreach(System.Collections.Generic.KeyValuePair<string, TabellenStruktur> mKinder in mUDVEigenschaften.AusTabellenStruktur) {
                mNr++;
                if (mNr == 1) {continue;}
                TabellenStruktur mTabStr = mKinder.Value;

                if (mTabStr.UDVSchluesselWert != "") {
                    mNumStrg = mKinder.Key;
                    // Example: key "1.2.3" gives depth 3.
                    mJetztNr = mNumStrg.Split('.').Length;

                    using (UDVEigenschaften mKind = new UDVEigenschaften()) {
                        mKind.EinSQLitePfad = this.EinSQLitePfad;
                        mKind.EinUDVTabId = mTabStr.UDVTabId;
                        mKind.EinUDVTabIdMusterRecht = this.EinUDVTabIdMusterRecht;
                        if (mKind.Ausgeben(UDVEigenschaften.ObjektIdentifizierer.Schlüsselwert, mTabStr.UDVSchluesselWert, false, m_RechteGruppe) == false) {
                            return false;
                        }
                        if (mKind.AusRechteStatus == "kein Recht") {
                            continue;
                        }

                        // The first child, or a deeper one, appends ".1". The same depth
                        // increments the last part. A shallower one continues from the last index
                        // stored for that depth, or else for the nearest deeper one.
                        // Example: from "1", depths 2,3,3,2 give "1.1", "1.1.1",
                        // "1.1.2", "1.2".
                        if (mUeberOrdnerNr == 0) {
                            mIndexJetzt += ".1";
                        } else if (mJetztNr > mUeberOrdnerNr) {
                            mIndexJetzt += ".1";
                        } else if (mJetztNr == mUeberOrdnerNr) {
                            mIndexJetzt = BerichtIndexInkrement(mIndexJetzt);
                        } else if (mDirZwischenKinder.ContainsKey(mJetztNr)) {
                            mIndexJetzt = BerichtIndexInkrement(mDirZwischenKinder[mJetztNr]);
                        } else {
                            // A stored index deeper than the current depth always exists here,
                            // because the previous child's depth is both stored and greater.
                            // Example: depths 2,4,3 give "1.1", "1.1.1", then "1.1.2" from the
                            // depth-4 entry.
                            mIndexJetzt = BerichtIndexInkrement(mDirZwischenKinder[mDirZwischenKinder.Keys.Where(k => k > mJetztNr).Min()]);
                        }
                        if (mDirZwischenKinder.ContainsKey(mJetztNr)) {
                            mDirZwischenKinder.Remove(mJetztNr);
                        }
                        mDirZwischenKinder[mJetztNr] = mIndexJetzt;
                        if (UnterBerichtAusgeben (mIndexJetzt, mKind) == false) {
                            return false;
                        }
                        // Updated only after a child is written, so children hidden by "kein
                        // Recht" do not affect numbering.
                        mUeberOrdnerNr = mJetztNr;
                    }
                }
            }
            #endregion Zwischen-Kinder
        }


        return true;
    }

    /// <summary>
    /// Adds the record heading at StartIndex, then one row per visible property. Before the first
    /// property of each new field group it adds an unnumbered group heading. Properties keep the
    /// order of AusEigenschaften.
    /// </summary>
    private bool UnterBerichtAusgeben (string StartIndex, UDVEigenschaften ue) {
        BerichtEintrag be;

        Dictionary<string, int> mAufVorhandenprüfung = new Dictionary<string, int>();

        string mIndex = StartIndex;
        be = new BerichtEintrag();
        be.Index = mIndex;
        be.IstOrdner = true;
        be.FeldName = ue.AusIdentWert;
        m_EintragFeld.Add(be);

        mAufVorhandenprüfung.Clear();
        // nimmt die Datensatzdaten entgegen
        foreach(UDVEigenschaft mEig in ue.AusEigenschaften) {
            if (mEig.sichtbar == false) {
                continue;
            }
            // Field groups ending in "-CyraRia", in any case, are left out of the report.
            if (Regex.IsMatch(mEig.FeldGruppe, @"\-CyraRia$", RegexOptions.IgnoreCase) == true) {
                continue;
            }

            // A group heading is added only at the first occurrence of its name.
            if (mAufVorhandenprüfung.ContainsKey(mEig.FeldGruppe) == false) {
                mAufVorhandenprüfung[mEig.FeldGruppe] = 1;
                if (mAufVorhandenprüfung.Count == 1) {
                    mIndex += ".1";
                } else {
                    mIndex = BerichtIndexInkrement(mIndex);
                }
                be = new BerichtEintrag();
                be.Index = "";
                be.IstOrdner = true;
                be.FeldName = mEig.FeldGruppe;
                m_EintragFeld.Add(be);
            }

            be = new BerichtEintrag();
            be.IstOrdner = false;
            be.FeldName = mEig.FeldName;
            be.FeldWert = mEig.FeldWert;
            // Only "0", "nein" or "false", in any case, become "nein"; every other value,
            // including empty, becomes "ja".
            if (mEig.FeldTyp == "Boolean") {
                if (Regex.IsMatch(mEig.FeldWert, "^0$|^nein$|^false$", RegexOptions.IgnoreCase)) {
                    be.FeldWert = "nein";
                } else {
                    be.FeldWert = "ja";
                }
            }
            // Empty values are shown as "-", so a row never has a blank value.
            if (be.FeldWert == "") {
                be.FeldWert = "-";
            }
            be.FeldBeschreibung = mEig.FeldBeschreibung;
            m_EintragFeld.Add(be);
        }
        return true;
    }

    /// <summary>
    /// Adds one to the last dotted part and keeps the others, e.g. "1.2.3" becomes "1.2.4". A
    /// non-numeric last part makes Convert.ToInt32 throw.
    /// </summary>
    private string BerichtIndexInkrement (string EinIndex) {
        StringBuilder sb = new StringBuilder();
        string [] mzeichen = Regex.Split(EinIndex, @"\.");
        int mNummer = Convert.ToInt32(mzeichen[mzeichen.Length - 1]);
        for (int j = 0; j < mzeichen.Length - 1; j++) {
            if (sb.Length != 0) {
                sb.Append(".");
            }
            sb.Append (mzeichen [j]);
        }
        sb.AppendFormat(".{0}", mNummer + 1);
        return sb.ToString();
    }

    /// <summary>
    /// A record heading without a dot is a top-level record and becomes h1, and one with a dot
    /// becomes h2. Group headings become indented h3 and fields become indented paragraphs. All
    /// text is HTML-encoded.
    /// </summary>
    private bool HTMLSchreiben () {
        StringBuilder sbString = new StringBuilder ();
        sbString.AppendLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\" \"http://www.w3.org/TR/html4/strict.dtd\">");
        sbString.AppendLine("<html>");
        sbString.AppendLine("<head>");
        sbString.AppendLine("<title>Titel der Webseite</title>");
        sbString.AppendLine("</head>");
        sbString.AppendLine("<body>");

        foreach (BerichtEintrag be in this.AusBerichtEintraege) {
            if (be.IstOrdner == true) {
                if (be.Index != "") {                        if (be.Index.IndexOf('.') < 0) {
                        sbString.AppendFormat("<h1>{0}\t\t{1}</h1>", WebUtility.HtmlEncode(be.Index), WebUtility.HtmlEncode(be.FeldName));
                    } else {
                        sbString.AppendFormat("<h2>{0}\t\t{1}</h2>", WebUtility.HtmlEncode(be.Index), WebUtility.HtmlEncode(be.FeldName));
                    }
                } else {
                    sbString.AppendFormat("<h3 style=\"text-indent:2em;\">{0}</h3>", WebUtility.HtmlEncode(be.FeldName));
                }
            } else {
                sbString.AppendFormat("<p style=\"text-indent:2em;\">{0}: {1}</p>\n", WebUtility.HtmlEncode(be.FeldName), WebUtility.HtmlEncode(be.FeldWert));
            }
        }
        this.AusHTML = sbString.ToString();
        return true;
    }

    /// <summary>
    /// Exceptions from releasing the connection are swallowed, so Dispose and the finalizer never
    /// throw from here.
    /// </summary>
    private void Schliessen () {
        try {
            if (m_DBSQLite != null) {
                m_DBSQLite.Dispose();
            }
        } catch (Exception) {
        }
    }

    public void Dispose () {
        Schliessen();
    }

    ~BerichtAusgabe () {
        Dispose();
    }
}

}
