/*
 * Nested helper types of the main form: plain record classes for history entries, archive
 * selections, data-source settings, table rights and document links, plus two enums. Fortschritt
 * shows a status-bar label and progress bar when constructed and hides them again in Dispose, so
 * it wraps a piece of work in a using block. TagManager keeps, per table name, a set of marked
 * record keys compared as strings, and each of its marker methods throws unless Aktiviert is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using MoRE;

using StringVerschluesselung;

using ADODB;


using System.Drawing.Printing;

using System.Xml.Linq;
using System.Data.Common;
using System.Data.SqlClient;
using ClosedXML.Excel;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using System.Windows.Forms.VisualStyles;
using log4net.Core;
using System.Data.SqlTypes;
using System.DirectoryServices.AccountManagement;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Data.SQLite;
using System.ServiceModel;
using System.ServiceModel.Channels;
using MelleLor;
using System.Security.Cryptography.X509Certificates;
using static DevExpress.XtraEditors.Mask.MaskSettings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace syneVo
{
    public partial class FormHaupt : Form
    {
        /// <summary>
        /// A single static logger, named after the FormHaupt type, shared by every FormHaupt
        /// instance.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(FormHaupt));

        /// <summary>
        /// Field name, value and type of one history value, all kept as strings.
        /// </summary>
        public class FeldWertHist
        {
            public string m_FeldName;
            public string m_FeldWert;
            public string m_FeldTyp;
        }

        /// <summary>
        /// One history entry of a record, held as strings (date and time included) plus boolean
        /// m_fg flags that all start false; m_HierarchieEintraege starts as an empty list, so
        /// entries can be appended without a null check.
        /// </summary>
        public class DatensatzHist
        {
            public string m_Id_guid;
            public string m_Datenquelle;
            public string m_Tabelle;
            public string m_UDVTabId;
            public string m_DatensatzId;
            public string m_DatensatzBezeichner;
            public string m_Feld;
            public string m_FeldAlias;
            public string m_Schluessel;
            public List<HierarchieEintrag> m_HierarchieEintraege = new List<HierarchieEintrag>();
            public string m_Wert;
            public string m_Aktion;
            public string m_Art;
            public string m_Datum;
            public string m_Uhrzeit;
            public string m_Benutzer;
            public string m_IdTransaktion;
            public string m_Bemerkungen;
            public string m_Bezeichner;
            public bool m_fgWertAenderung;
            public bool m_fgAuswahlHierarchie;
            public bool m_fgReferenzHierarchie;
            public bool m_fgEingefuegterDatensatz;
            public bool m_fgGeloeschterDatensatz;
            public bool m_fgArchivierteDaten;

        }

        ///wird in DatensatzHist verwendet
        public class HierarchieEintrag
        {
            public string m_FeldName;
            public string m_FeldWert;
            public string m_FeldAlias;

        }

        /// <summary>
        /// Groups record keys with a table info, a database access object and a data source name;
        /// each instance creates its own TabellenInfo and DBFactory and starts with DBMS.Oracle
        /// until a caller sets another value.
        /// </summary>
        public class DatensaetzeArchiv
        {
            public List<string> m_Schluessel = new List<string>();
            public TabellenInfo m_TabInfo = new TabellenInfo();
            public DBFactory m_DBArchiv = new DBFactory();
            public string m_DatenquelleArchiv = "";
            public DBMS m_DBMSArchiv = DBMS.Oracle;
        }

        /// <summary>
        /// Datenquelleninfo
        /// </summary>
        public class Datenquelle
        {
            /// <summary>
            /// Connection settings of one data source; none of these strings has an initializer, so
            /// each starts null.
            /// </summary>
            public string m_Name;
            public string m_Provider;
            public string m_Datenquelle;
            public string m_Anmeldename;
            public string m_Kennwort;
            public string m_SQLNachVerbindung;
        }


        /// <summary>
        /// Eigene Klasse, die Fortschrittsanzeige übernimmt und im Statusbar einblendet
        /// Wird verwendet mit using( ... ), damit automatisch Dispose und die Fortschritsanzeige wieder entfernt.
        /// </summary>
        public class Fortschritt : IDisposable
        {

            /// <summary>
            /// Either control may be null. The constructor and Dispose check for that, but
            /// LabelSetzen and ProgressBarSetzen do not, so they need the matching control to have
            /// been passed in.
            /// </summary>
            private ToolStripLabel m_Label;
            private ToolStripProgressBar m_ProgressBar;

            /// <summary>
            /// Verhindert, dass Dispose mehrfach ausgeführt wird
            /// </summary>
            private bool _disposed = false;

            /// <summary>
            /// Makes the label and bar visible at once and sets the bar's Maximum, but leaves its
            /// Value as it is; with a maximum of 50, ProgressBarSetzen(25) later fills half the
            /// bar.
            /// </summary>
            public Fortschritt(ToolStripLabel LabelEin, ToolStripProgressBar ProgressBarEin, int ProgressMaximumEin)
            {

                m_Label = LabelEin;
                if (m_Label != null)
                {
                    m_Label.Visible = true;
                }

                m_ProgressBar = ProgressBarEin;
                if (m_ProgressBar != null)
                {
                    m_ProgressBar.Visible = true;                
                    m_ProgressBar.Maximum = ProgressMaximumEin;
                }
            }

            /// <summary>
            /// Text in der Statusleiste ändern 
            /// </summary>
            /// <param name="TextEin"></param>
            public void LabelSetzen(string TextEin)
            {
                m_Label.Text = TextEin;
                // DoEvents processes pending window messages so the new text is painted while the
                // caller's long work blocks the UI thread; other queued input, such as clicks, can
                // also run at this point.
                Application.DoEvents();
            }

            /// <summary>
            ///ProgressBar setzen 
            /// </summary>
            /// <param name="WertEin"></param>
            public void ProgressBarSetzen(int WertEin)
            {
                // The value must lie between the bar's Minimum and the maximum given to the
                // constructor, otherwise ToolStripProgressBar throws ArgumentOutOfRangeException.
                m_ProgressBar.Value = WertEin;
            }

            #region IDisposable Members

            /// <summary>
            /// Hides the controls only on the Dispose() path, and the IsDisposed checks cover a
            /// status strip that was torn down together with the form. _disposed is set outside the
            /// if, so every later call does nothing.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (_disposed == false)
                {
                    if (disposing == true)
                    {

                        if (m_Label != null && !m_Label.IsDisposed) { m_Label.Visible = false; }
                        if (m_ProgressBar != null && !m_ProgressBar.IsDisposed) { m_ProgressBar.Visible = false; }
                    }
                }
                _disposed = true;
            }

            public void Dispose()
            {
                Dispose(true);
                // The class declares no finalizer, so suppressing finalization only matters for a
                // derived class that adds one.
                GC.SuppressFinalize(this);
            }

            #endregion IDisposable Members

        }

        /// <summary>
        /// Berechtigungen auf eine Tabelle für aktuellen Anwender 
        /// </summary>
        public class TabellenRecht
        {
            /// <summary>
            /// Rights of one table: the two flags start false, and the five field-name lists each
            /// start empty, ready to be filled.
            /// </summary>
            public string m_IdGuid;
            public string m_TabellenId;
            public bool m_fgDatensatzAnlegen;
            public bool m_fgDatensatzLoeschen;
            public List<string> m_FelderEditierbar = new List<string>();
            public List<string> m_FelderNichtEditierbar = new List<string>();
            public List<string> m_FelderSichtbar = new List<string>();
            public List<string> m_FelderNichtSichtbar = new List<string>();
            public List<string> m_FelderEntfernen = new List<string>();

        }

        /// <summary>
        /// File name, path and action of one document link, private to FormHaupt.
        /// </summary>
        private class RefDokVerknuepfung
        {
            public string m_DateiName;
            public string m_UDVBezeichnerPfad;
            public string m_Aktion;
        }

        /// <summary>
        ///Diese Hilfsklasse verwaltet die Markierung von Datensätzen mit einer Marker-Spalte.
        ///Für jede Tabelle können mehrere Datensätze markiert werden.
        ///Mit SpaltenName kann man den Namen der Marker-Spalte beliebig einstellen.
        /// </summary>
        internal class TagManager
        {
            /// <summary>
            /// Stored name of the marker column; it is read through SpaltenName, which hides it
            /// while the manager is deactivated.
            /// </summary>
            private string _spaltenName;

            /// <summary>
            /// Maps a table name to its set of marked keys. Keys are stored as
            /// schluessel.ToString(), so the integer 5 and the string "5" are the same marker. A
            /// table gets its entry on its first SetzeMarker and keeps it even after its set
            /// becomes empty.
            /// </summary>
            private Dictionary<string, System.Collections.Generic.HashSet<string>> _tabellen;

            public string SpaltenName
            {
                // Returns string.Empty while Aktiviert is false; the stored name is kept and comes
                // back when the manager is reactivated.
                get => Aktiviert ? _spaltenName : string.Empty;
                set => _spaltenName = value;
            }

            /// <summary>
            /// Every marker method throws while this is false, and switching it does not clear the
            /// stored markers.
            /// </summary>
            public bool Aktiviert { get; set; }

            /// <summary>
            /// Without an argument the column is named "&lt;Marker&gt;", and the manager starts
            /// active with no markers.
            /// </summary>
            public TagManager(string spaltenName = "<Marker>")
            {
                _spaltenName = spaltenName;
                _tabellen = new Dictionary<string, HashSet<string>>();
                Aktiviert = true;
            }

            /// <summary>
            /// Creates the table's set on first use; marking a key a second time changes nothing
            /// because HashSet ignores duplicates. A null schluessel throws NullReferenceException
            /// at ToString.
            /// </summary>
            public void SetzeMarker(string tabelle, object schluessel) //set entry
            {
                if (!Aktiviert)
                {
                    throw new Exception("TagManager ist nicht aktiviert");
                }

                if (_tabellen.ContainsKey(tabelle) == false)
                {
                    _tabellen.Add(tabelle, new HashSet<string>());
                }

                _tabellen[tabelle].Add(schluessel.ToString());
            }

            /// <summary>
            /// An unknown table or an unmarked key leaves everything unchanged, and no exception is
            /// thrown.
            /// </summary>
            public void EntferneMarker(string tabelle, object schluessel) //remove entry
            {
                if (!Aktiviert)
                {
                    throw new Exception("TagManager ist nicht aktiviert");
                }

                if (_tabellen.ContainsKey(tabelle) == false)
                {
                    return;
                }

                if (_tabellen[tabelle].Contains(schluessel.ToString()) == false)
                {
                    return;
                }

                _tabellen[tabelle].Remove(schluessel.ToString());
            }

            /// <summary>
            /// Returns false for a table that was never marked, without creating an entry for it.
            /// </summary>
            public bool HatDatensatzMarker(string tabelle, object schluessel)
            {
                if (!Aktiviert)
                {
                    throw new Exception("TagManager ist nicht aktiviert");
                }

                if (_tabellen.ContainsKey(tabelle) == false)
                {
                    return false;
                }

                return _tabellen[tabelle].Contains(schluessel.ToString());
            }

            /// <summary>
            /// True only while the table's set holds at least one key, so a table whose markers
            /// were all removed gives false.
            /// </summary>
            public bool HatTabelleMarker(string tabelle)
            {
                if (!Aktiviert)
                {
                    throw new Exception("TagManager ist nicht aktiviert");
                }

                if (_tabellen.ContainsKey(tabelle) == false)
                {
                    return false;
                }

                return _tabellen[tabelle].Any();
            }

            /// <summary>
            /// As an iterator, its body does not run until enumeration starts, so the Aktiviert
            /// check throws on the first MoveNext, not at the call. It yields from the live set, so
            /// marking or unmarking keys of the same table during the loop makes HashSet throw
            /// InvalidOperationException; the order of the keys is not defined.
            /// </summary>
            public IEnumerable<string> GibMarkierteSchluessel(string tabelle)
            {
                if (!Aktiviert)
                {
                    throw new Exception("TagManager ist nicht aktiviert", null);
                }

                if (_tabellen.ContainsKey(tabelle) == false)
                {
                    yield break;
                }

                foreach (var element in _tabellen[tabelle])
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Ausrichtung des Spaltenkopfs bei bestimmten Feldern für den Config der Tabellenanordnung.
        /// </summary>
        internal enum Spaltenkopfausrichtung
        {
            /// <summary>
            /// The explicit values fix each member's integer, and Undefiniert, being 0, is what an
            /// uninitialised field of this type holds.
            /// </summary>
            Undefiniert = 0,
            Horizontal = 1,
            VertikalLinks = 2,
            VertikalMittig = 3,
            VertikalRechts = 4
        }

        private enum Suchrichtung
        {
            /// <summary>
            /// NachUnten is 0 and so is the default value of this enum.
            /// </summary>
            NachUnten,
            NachOben
        }
    }
}
