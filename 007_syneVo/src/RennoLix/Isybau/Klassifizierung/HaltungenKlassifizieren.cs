/*
 * Computes an Isybau condition class for sewer pipe inspections and writes it, together with a
 * text protocol, back into the inspection table. Ausfuehren picks the run mode from whichever
 * input list is filled. Init then opens the parameter database and an in-memory SQLite database,
 * loads the classification lookup tables into the member collections and prepares three reusable
 * parameterized commands, so it must run before any inspection is handled. For each inspection id,
 * InspektionKlassifizieren reads the header and collects extra points from site conditions. It
 * then reads the damage records in station order and rates each one for tightness, stability and
 * operational safety, evaluating table conditions as SQL expressions in SQLite. The per-damage
 * numbers are combined into an object number and class, and the first inspection that fails stops
 * the whole run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using System.IO;
using System.Data.Common;
using System.Data;
using System.Globalization;
using System.Diagnostics.Eventing.Reader;
using Oracle.ManagedDataAccess.Client;
using System.Windows.Forms;

namespace RennoLix.Isybau.Klassifizierung
{
    /// <summary>
    /// Klasse für das Isybau-Klassifizierungsverfahren Haltungen/Leitungen
    /// verschiedene Modi:
    /// a) der Benutzer wählt im Inspektionsfenster eine oder mehrere Inspektionen aus der Datenbank aus: Sonderfunktion
    /// 
    /// b) Import aus CyraRia
    /// </summary>
    public class HaltungenKlassifizieren : IDisposable
    {
        /// <summary>
        /// Result state of one inspection. Its enum name is written as text into the status column,
        /// so renaming a member changes the stored value. Warnungen is set by fallbacks such as an
        /// unknown material, a missing Q1 or an unfound stretch end. A run without any rated damage
        /// resets the state to ok.
        /// </summary>
        private enum ErgebnisStatus { ok, Warnungen, Fehler };
        /// <summary>
        /// Chosen in Ausfuehren: Stapelbetrieb when the SInspInfo list is not empty, ExternerAufruf
        /// when only the id list is filled, otherwise Sonderfunktion. Init reads it to decide where
        /// Parameter.mdb is looked for, and Ausfuehren reads it for grid, wait form and progress
        /// handling.
        /// </summary>
        private enum ModusAusführung { Sonderfunktion, ExternerAufruf, Stapelbetrieb};
        /// <summary>
        /// liefert Fehlermeldung aus wenn der Aufruf nicht erfolgreich ist
        /// </summary>
        public string AusFehler { get; set; }

        /// <summary>
        /// Referenz auf FormHaupt
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;
        
        /// <summary>
        /// DB-Verbindung
        /// </summary>
        private SYVELIO.DBFactory m_DB;

        /// <summary>
        /// Kürzel des Kunden
        /// </summary>
        private string m_KundenKürzel;

        /// <summary>
        /// Pfad der UDV-MDB im Stapelbetrieb
        /// </summary>
        private string m_StapeUdvMdbPfad;

        /// <summary>
        /// aktueller Ausführungsmodus
        /// </summary>
        private ModusAusführung m_ModusAusführung;

        /// <summary>
        /// Fortschrittsanzeige im Stapelbetrieb
        /// </summary>
        private ProgressBar m_StapelProgressBar { get; set; }

        /// <summary>
        /// Statusanzeige im Stapelbetrieb
        /// </summary>
        private Label m_StapelLabel { get; set; }

        /// <summary>
        /// DB Verbindung SQLLite in memory
        /// </summary>
        private SYVELIO.DBSQLite m_DbSQLiteMemory = new SYVELIO.DBSQLite();

        /// <summary>
        /// Liste mit Inspektions-Ids wenn Import aus CyraRia vorhanden
        /// </summary>
        private List<String> m_InspIdListe = new List<string>();
        
        /// <summary>
        /// Liste mit Inspektions-Info wenn Stapelbetrieb
        /// </summary>
        private List<SInspInfo> m_InspInfoListe = new List<SInspInfo>();

        /// <summary>
        ///  Verbindung Parameter
        /// </summary>
        private SYVELIO.DB m_DbPara = new SYVELIO.DB();
        
        /// <summary>
        /// Usercommand für das Lesen der HaltungInfo
        /// </summary>
        private DbCommand m_CmdHaltungInfo;

        /// <summary>
        /// Usercommand für das Lesen der HZ-Info
        /// </summary>
        private DbCommand m_CmdHZLesen;
        
        /// <summary>
        /// Usercommand für das Schreiben der Klassifizierungsergebnisse in die Inspektion-Tabelle
        /// </summary>
        private DbCommand m_CmdErgebnisSchreiben;

        /// <summary>
        /// Datenstruktur für Zusatzpunkte nach Randbedingungen/Kriterium Zusatzpkte
        /// </summary>
        private Zusatzpunkte m_ZPLageUmfangUnten = new Zusatzpunkte();
        /// <summary>
        /// Like m_ZPLageUmfangUnten, these start as all-zero objects and are replaced in Init by
        /// the table values for their Randbedingung/Kriterium pair; Init returns false if any of
        /// the four pairs has no row. InspektionKlassifizieren stores these same instances in its
        /// per-inspection map, so they are shared across all inspections of a run and must not be
        /// changed there.
        /// </summary>
        private Zusatzpunkte m_ZPLageUmfangOben = new Zusatzpunkte();
        /// <summary>
        /// Used both for a damage without clock position and for the position pair 12 to 12.
        /// </summary>
        private Zusatzpunkte m_ZPLageUmfangGesamt = new Zusatzpunkte();
        /// <summary>
        /// Added to the map only for damages whose joint flag is exactly J in any case; every other
        /// non-BDB damage removes the entry again.
        /// </summary>
        private Zusatzpunkte m_ZPLageAnVerbindung = new Zusatzpunkte();

        /// <summary>
        /// DS für Zuordnung HZ Schäden zu Schadensklassen für outputfile.txt (t_kanal_klass_isy_es/cvkan_fs_klas_eins)
        /// </summary>
        private Dictionary<string, List<EinzelschadensklassenDefinition>> m_EinzelschadenMap = new Dictionary<string, List<EinzelschadensklassenDefinition>>();

        /// <summary>
        /// DS für Zuordnung Einzelschaden zu Einzelschadenszahl für outputfile.txt (t_kanal_klass_isy_esk/cvkan_fs_klas_esknr)
        /// </summary>
        private List<EinzelschadenszahlDefinition> m_EinzelschadenzahlListe = new List<EinzelschadenszahlDefinition>();

        /// <summary>
        /// DS für Zuordnung Randbedingung/Kriterium zu Zusatzpunkten (t_kanal_klass_isy_rb/cvkan_fs_klas_rb)
        /// </summary>
        private List<RandbedingungDefinition> m_RandbedingungListe = new List<RandbedingungDefinition>();
        
        /// <summary>
        /// DS für Zuordnung Schadensklasse vorläufig zu Schadenszahl für outputfile.txt (t_kanal_klass_isy_szv/cvkan_fs_klas_szvnr)
        /// </summary>
        private Dictionary<int, int> m_SchadensklasseVorläufigMap = new Dictionary<int, int>();

        /// <summary>
        /// s.Material
        /// </summary>
        private Dictionary<string, string> m_MaterialMap = new Dictionary<string, string>();

        /// <summary>
        /// DS für Zuordnung Anlagenart/Kanalnutzung/Wasserg.Stoffe (t_si_klass_isy_kanutz/cvkan_fs_klas_zuord_knutz)
        /// </summary>
        private Dictionary<string, KanalnutzungDefinition> m_ZuordnungKanalnutzungMap = new Dictionary<string, KanalnutzungDefinition>();

        /// <summary>
        /// DS für Zuordnung Randbedingung zu Randbedingung/Kriterium (t_si_klass_isy_randbeding/cvkan_fs_klas_zuord_rb)
        /// </summary>
        private Dictionary<string, IsybauRandbedingung> m_ZuordnungRennoLixReferenzMap = new Dictionary<string, IsybauRandbedingung>();

        /// <summary>
        /// DS für Zuordnung Unbekannte Randbedingung zu Zusatzpunkten (t_si_klass_isy_rb_unbekannt/cvkan_fs_klas_zuord_rb_unb)
        /// eine Ausprägen der unbekannten Randbedingung wird wie bekannte Randbedingung behandelt und eine (fiktive) Kriterium gebildet
        /// </summary>
        private Dictionary<string, RandbedingungUnbekannt> m_ZuordnungRandbedingungUnbekanntMap = new Dictionary<string, RandbedingungUnbekannt>();
        
        /// <summary>
        /// der Konstruktur wird beim "normalen" Aufruf aus den Inspektionstabellen verwendet
        /// </summary>
        /// <param name="FormHauptEin"></param>
        public HaltungenKlassifizieren(syneVo.FormHaupt FormHauptEin)
        {
            // Sonderfunktion and external call both need the main form: it supplies the parameter
            // path for Init and, in Sonderfunktion, the grid with the selected inspections. The
            // class works on its own clone of the form's database object, connected with the same
            // provider and connection string, and Schliessen disposes that clone.
            m_FormHaupt = FormHauptEin;
            m_DB = m_FormHaupt.m_DB.Klonen();
            m_DB.Verbinden(m_DB.Provider, m_DB.VerbindungsString);
        }
        
        /// <summary>
        /// der Konstruktor wird beim externen Aufruf durch CyraRia verwendet
        /// </summary>
        /// <param name="InspIdListeEin"></param>
        public HaltungenKlassifizieren(List<String> InspIdListeEin, syneVo.FormHaupt FormHauptEin)
        {
            // The ids given here make Ausfuehren choose ExternerAufruf instead of reading the
            // grid; the list is kept by reference, so the caller's list is the one iterated.
            m_InspIdListe = InspIdListeEin;
            m_FormHaupt = FormHauptEin;
            m_DB = m_FormHaupt.m_DB.Klonen();
            m_DB.Verbinden(m_DB.Provider, m_DB.VerbindungsString);
        }

        /// <summary>
        /// Konstruktor für Aufruf im Stapelbetrieb
        /// </summary>
        public HaltungenKlassifizieren(List<SInspInfo> InspInfoListeEin, SYVELIO.DBFactory DbEin, string UdvMdbPfadEin, ProgressBar ProgressBarEin, Label LabelEin)
        {
            // Batch use has no main form: m_FormHaupt stays null, the given database object is
            // used as it is without a new connection, and Init locates Parameter.mdb relative to
            // UdvMdbPfadEin. Progress bar and label may be null; Ausfuehren checks both before
            // each use. Ausfuehren selects Stapelbetrieb only when InspInfoListeEin has at least
            // one entry, and Schliessen disposes DbEin along with the other resources.
            m_InspInfoListe = InspInfoListeEin;
            m_DB = DbEin;
            m_StapelProgressBar = ProgressBarEin;
            m_StapelLabel = LabelEin;
            m_StapeUdvMdbPfad = UdvMdbPfadEin;
        }

        /// <summary>
        /// Prepares all state that InspektionKlassifizieren reads: parameter and SQLite
        /// connections, customer key, classification tables, the three commands and the four fixed
        /// position point sets. It returns false at the first failing step; some steps put a text
        /// into AusFehler, others show a message window or return without setting it. It depends on
        /// m_ModusAusführung, which is why Ausfuehren sets the mode before calling it.
        /// </summary>
        private bool Init()
        {
            // Cleared so a text from an earlier call does not carry over; InspektionKlassifizieren
            // later appends to it with += on one path.
            AusFehler = "";

            //-- Parameter-DB verbinden
            string Isybau_OleDbProvider;
            // The Jet OLE DB provider name forms the first part of the connection string built
            // below for the Access parameter file.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out Isybau_OleDbProvider);

            //-- die Repro-DB
            string dbFile_Para;
            if (m_ModusAusführung == ModusAusführung.Stapelbetrieb)
            {
                // Parameter.mdb is expected one directory above the folder of the given file.
                // Path.Combine keeps the '..' segment literally: directory A\B gives
                // A\B\..\Parameter.mdb, which resolves to A\Parameter.mdb. Batch runs take the
                // folder from the UDV path, the other modes from the main form's parameter path.
                dbFile_Para = Path.Combine(Path.GetDirectoryName(m_StapeUdvMdbPfad), @"..\Parameter.mdb");
            }
            else
            {
                dbFile_Para = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), @"..\Parameter.mdb");
            }

            string ConnectionStringRepro = string.Format("{0};Data Source={1};Persist Security Info=False",
                Isybau_OleDbProvider, dbFile_Para);

            if (!m_DbPara.Verbinden(ConnectionStringRepro))
            {
                return false;
            }

            // The in-memory SQLite database has no tables; SQLiteBedingungAuswerten only sends
            // constant SELECT CASE expressions to it, and it lives only as long as this object.
            if (!m_DbSQLiteMemory.Verbinden("Data Source=:memory:"))
            {
                return false;
            }

            // The customer key read here becomes the schema prefix {key}_Fachschalen_Para in later
            // queries, so the definition, material and header statements all depend on this row.
            string sSql = "SELECT ParameterWert FROM T_AllgemeinePara WHERE Thema = '_KUNDE' AND ParameterName = 'KENNUNG'";

            if (!m_DbPara.SQLAbfrage(sSql))
            {
                return false;
            }

            // Only the first matching row counts; with no row Init sets AusFehler and stops.
            if (m_DbPara.Reader.Read())
            {
                m_KundenKürzel = m_DbPara.Reader[0].ToString();
            }
            else
            {
                AusFehler = $"kann Kundenkürzel nicht in Parameter.mdb finden";
                return false;
            }

            m_DbPara.Reader.Close();

            #region lesen IsybauKlassifizierung-Tabellen
            //-----------------------------------------------------
            // IsybauKlassifizierung-Tabellen lesen
            //-----------------------------------------------------
            // Einzelschäden (Tabelle im Output-File "EINZELSCHADENSKLASSEN")
            sSql = $@"
    SELECT
        hauptkode,
        ch1,
        ch2,
        schutzziel,
        ref.Wert as steifigkeit,
        nennweite,
        einheit,
        klasse1,
        klasse2,
        klasse3,
        klasse4,
        klasse5
    FROM
        cyraria_global.t_kanal_klass_isy_es
         LEFT JOIN {m_KundenKürzel}_Fachschalen_Para.T_Kanal_Referenz_cvKanal ref
          ON ref.Thema = 'Klassifizierung > Rohr > Steifigkeit'
           AND ref.Schluessel = steifigkeit
    ";

            // Loads every single-damage definition. The left join turns the stored stiffness key
            // into its text; where no reference row matches, the column is DBNull, which ToString
            // turns into an empty string and therefore into no stiffness filter later. Columns 0
            // to 5 are read by position and the class columns by name, so the SELECT list order
            // must match these reads.
            if (!m_DB.SQLAbfrage(sSql))
            {
                return false;
            }

            while (m_DB.Reader.Read())
            {
                EinzelschadensklassenDefinition E = new EinzelschadensklassenDefinition();
                E.Hauptkode = m_DB.Reader[0].ToString().Trim();
                E.Ch1 = m_DB.Reader[1].ToString().Trim(); ;
                E.Ch2 = m_DB.Reader[2].ToString().Trim(); ;
                E.Schutzziel = m_DB.Reader[3].ToString().Trim(); ;
                E.Steifigkeit = m_DB.Reader[4].ToString().Trim(); ;
                E.Nennweite = m_DB.Reader[5].ToString().Trim(); ;

                #region Nennweite [nennweite] ...mehrere Nennweitenbezeichner (z.B. 050DN150 oder 200DN125dn175) durch and getrennt
                if (E.Nennweite != "")
                {
                    string TestBedingung = "";
                    // Nennweite becomes a SQL template with the literal DN as placeholder. Each DN
                    // is replaced by # and split, and blank pieces are dropped: 'DN<=250' gives
                    // one piece and the template 'SELECT CASE WHEN DN<=250 THEN 1 ELSE 0 END AS
                    // Wert', while '100<DN<=300' gives '100<' and '<=300' and the condition
                    // '100<DN AND DN<=300'. At classification time DN is replaced by the pipe
                    // width.
                    string[] Val0 = E.Nennweite.Replace("DN", "#").Split('#');
                    List<String> ValList = new List<string>();
                    foreach (string Val in Val0)
                    {
                        if (Val.Trim() != "")
                        {
                            ValList.Add(Val);
                        }
                    }
                    if (ValList.Count() == 1)
                    {
                        TestBedingung = $"SELECT CASE WHEN DN{ValList[0]} THEN 1 ELSE 0 END AS Wert";
                    }
                    else if (ValList.Count() == 2)
                    {
                        TestBedingung = $"SELECT CASE WHEN {ValList[0]}DN AND DN{ValList[1]} THEN 1 ELSE 0 END AS Wert";
                    }
                    else
                    {
                        // Zero pieces, as for a bare DN, or three and more pieces land here and
                        // stop Init for the whole run.
                        AusFehler = $"Fehler in den globalen Einzelschäden. Bedingung für Nennweite nicht korrekt, Hauptkode:{E.Hauptkode} Bedingung: {E.Nennweite}";
                        return false;
                    }

                    E.Nennweite = TestBedingung;
                }
                #endregion

                #region bedingte Klassenzuordnung [busituation, class11, class21, class31, class41, class50]...bedingte Klassenzuordnung für max fünf Klassen
                for (int Klasse = 1; Klasse <= 5; Klasse++)
                {
                    // Klasse1 to Klasse5 are read by name and an empty column adds no entry, so
                    // EinzelschadenklasseListe holds at most five entries in ascending class
                    // order. EinzelschadensklasseErmitteln relies on that order to return the
                    // lowest class whose condition holds.
                    string BusBed = m_DB.Reader[$"Klasse{Klasse}"].ToString().Trim();
                    if (BusBed != "")
                    {
                        string TestBedingung = "";
                        // The exact word pauschal, in any case, means the class always applies and
                        // becomes a constant SELECT yielding 1.
                        if (Regex.IsMatch(BusBed, @"^pauschal$", RegexOptions.IgnoreCase))
                        {
                            TestBedingung = "SELECT 1 AS Wert";
                        }
                        //---- x in der Bedingung, z.B. 0.9x5^5
                        else if (Regex.IsMatch(BusBed, @"x", RegexOptions.IgnoreCase))
                        {
                            //--  einfache Bedingung
                            string[] Val0 = BusBed.Split('x', 'X');
                            // The quantity condition is split on x or X like the width: 'x>=25'
                            // gives 'SELECT CASE WHEN x>=25 ...', '5<x<=10' gives '5<x AND x<=10'.
                            // The rebuilt template only contains a lowercase x, which is the
                            // letter EinzelschadensklasseErmitteln replaces with Q1.
                            List<String> ValList = new List<string>();
                            foreach (string Val in Val0)
                            {
                                if (Val.Trim() != "")
                                {
                                    ValList.Add(Val);
                                }
                            }
                            if (ValList.Count() == 1)
                            {
                                TestBedingung = $"SELECT CASE WHEN x{ValList[0]} THEN 1 ELSE 0 END AS Wert";
                            }
                            else if (ValList.Count() == 2)
                            {
                                TestBedingung = $"SELECT CASE WHEN {ValList[0]}x AND x{ValList[1]} THEN 1 ELSE 0 END AS Wert";
                            }
                            else
                            {
                                AusFehler = $"Fehler in den globalen Einzelschäden. Bedingung nicht korrekt, Hauptkode:{E.Hauptkode} Klasse:{Klasse} Bedingung: {BusBed}";
                                return false;
                            }
                        }
                        else
                        {
                            // Any non-empty value that is neither pauschal nor contains an x is
                            // rejected, and Init fails for the whole run.
                            AusFehler = $"Fehler in den globalen Einzelschäden. Bedingung nicht korrekt, Hauptkode:{E.Hauptkode} Klasse:{Klasse}";
                            return false;
                        }

                        Einzelschadensklasse Ek = new Einzelschadensklasse();
                        Ek.Klasse = Klasse;
                        Ek.Bedingung = TestBedingung;
                        E.EinzelschadenklasseListe.Add(Ek);
                    }
                }
                #endregion

                // Definitions are grouped by Hauptkode; several rows of one code keep their
                // reading order, and EinzelschadensklasseErmitteln walks them in that order and
                // stops at the first one that yields a class.
                if (!m_EinzelschadenMap.ContainsKey(E.Hauptkode))
                {
                    List<EinzelschadensklassenDefinition> L = new List<EinzelschadensklassenDefinition>();
                    L.Add(E);
                    m_EinzelschadenMap[E.Hauptkode] = L;
                }
                else
                {
                    m_EinzelschadenMap[E.Hauptkode].Add(E);
                }
            }
            m_DB.Reader.Close();

            // Einzelschaden zu Einzelschadenszahl aus Tabelle (im Output-File "EINZELSCHADENSZAHLEN:)
            sSql = $@"
    SELECT
        sz_von,
        sz_bis,
        sk
        
    FROM
        cyraria_global.t_kanal_klass_isy_esk
    ";

            // Ranges of final single damage numbers mapped to a class. Both bounds are inclusive
            // and InspektionKlassifizieren takes the first range in reading order that contains
            // the number, so overlapping rows are decided by order.
            if (!m_DB.SQLAbfrage(sSql))
            {
                return false;
            }

            while (m_DB.Reader.Read())
            {
                EinzelschadenszahlDefinition E = new EinzelschadenszahlDefinition();
                E.Schadenzahl_von = Convert.ToInt32(m_DB.Reader[0]);
                E.Schadenzahl_bis = Convert.ToInt32(m_DB.Reader[1]);
                E.Schadenklasse = Convert.ToInt32(m_DB.Reader[2]);
                m_EinzelschadenzahlListe.Add(E);
            }
            m_DB.Reader.Close();

            // Zuordnung Randbedingung zu Randbedingung/Kriterium (im Output-File "ERGAENZUNGSWERTE_LAGE":)
            sSql = $@"
    SELECT
        randbedingung,
        kriterium,
        schutzziel,
        zusatzpunkte
    
    FROM
        cyraria_global.t_kanal_klass_isy_rb
    ";

            // One row per Randbedingung, Kriterium and Schutzziel letter with its points;
            // ZusatzpunkteNachRandbedingung merges the rows of one pair into a single
            // Zusatzpunkte.
            if (!m_DB.SQLAbfrage(sSql))
            {
                return false;
            }

            while (m_DB.Reader.Read())
            {
                RandbedingungDefinition R = new RandbedingungDefinition();
                R.Randbedingung = m_DB.Reader[0].ToString().Trim();
                R.kriterium = m_DB.Reader[1].ToString().Trim();
                R.schutzziel = m_DB.Reader[2].ToString().Trim();
                R.zusatzpunkte = Convert.ToInt32(m_DB.Reader[3]);
                m_RandbedingungListe.Add(R);
            }
            m_DB.Reader.Close();

            // Schadensklasse vorläufig zu Schadenszahl ("SCHADENSZAHLEN"):)
            sSql = $@"
    SELECT
        skv,
        szv
        
    FROM
        cyraria_global.t_kanal_klass_isy_szv
    ";

            // Maps a preliminary class to a preliminary number; a repeated class overwrites the
            // earlier row. InspektionKlassifizieren looks up every class above 0 here with the
            // indexer.
            if (!m_DB.SQLAbfrage(sSql))
            {
                return false;
            }

            while (m_DB.Reader.Read())
            {
                SchadenszahlVorläufigDefinition S = new SchadenszahlVorläufigDefinition();
                S.SchadensklasseVorläufig = Convert.ToInt32(m_DB.Reader[0]);
                S.SchadenszahlVorläufig = Convert.ToInt32(m_DB.Reader[1]);
                m_SchadensklasseVorläufigMap[S.SchadensklasseVorläufig] = S.SchadenszahlVorläufig;
            }
            m_DB.Reader.Close();
            #endregion

            //-- Zeug für RennoLix

            sSql = $@"
    SELECT
        Schluessel as Material,
        Eigenschaften as Steifigkeit
    
    FROM
        {m_KundenKürzel}_fachschalen_para.t_kanal_referenz_cvkanal
    WHERE
       thema = 'Material'
       and Eigenschaften in ( 'biegesteif', 'biegeweich' )
    ";

            // Material key to stiffness text, limited to biegesteif and biegeweich; the text is
            // later matched against each definition's stiffness pattern. A material without a row
            // falls back to biegesteif with a warning.
            if (!m_DB.SQLAbfrage(sSql))
            {
                return false;
            }

            while (m_DB.Reader.Read())
            {
                string Material = m_DB.Reader[0].ToString().Trim();
                string Steifigkeit = m_DB.Reader[1].ToString().Trim();
                m_MaterialMap[Material] = Steifigkeit;
            }
            m_DB.Reader.Close();

            sSql = $@"
    SELECT
        ck_kanalnutzung,
        isy_kanalnutzung,
        isy_wassergefaehrd_stoffe
    FROM
        t_si_klass_isy_kanutz
    ";

            // This table name has no schema prefix, so it is read from the default schema of the
            // main connection. The map key is the channel usage value from the pipe geometry, and
            // a repeated key keeps the last row.
            if (!m_DB.SQLAbfrage(sSql))
            {
                return false;
            }

            while (m_DB.Reader.Read())
            {
                KanalnutzungDefinition K = new KanalnutzungDefinition();
                K.ck_kanalnutzung = m_DB.Reader[0].ToString().Trim();
                K.isy_kanalnutzung = m_DB.Reader[1].ToString().Trim();
                K.isy_wassergefaehrd_stoffe = m_DB.Reader[2].ToString().Trim();
                m_ZuordnungKanalnutzungMap[K.ck_kanalnutzung] = K;
            }
            m_DB.Reader.Close();

            sSql = $@"
    SELECT
        ck_ref_id,
        isy_randbedingung,
        isy_kriterium
    FROM
        t_si_klass_isy_randbeding
        
    WHERE
      isy_randbedingung is not null
    ";

            // Rows without an Isybau condition are left out. Keyed by ck_ref_id;
            // RandbedingungBehandeln uses only the kriterium of a found entry and looks up its
            // points under the Randbedingung name it was called with.
            if (!m_DB.SQLAbfrage(sSql))
            {
                return false;
            }

            while (m_DB.Reader.Read())
            {
                IsybauRandbedingung I = new IsybauRandbedingung();
                string id_guid = m_DB.Reader[0].ToString().Trim();
                I.Randbedingung = m_DB.Reader[1].ToString().Trim();
                I.kriterium = m_DB.Reader[2].ToString().Trim();
                m_ZuordnungRennoLixReferenzMap[id_guid] = I;
            }
            m_DB.Reader.Close();

            sSql = $@"
    SELECT
        randbedingung,
        zusatzpkte_dichtheit,
        zusatzpkte_standsich,
        zusatzpkte_betriebsich,
        hinweis
    FROM
        t_si_klass_isy_rb_unbekannt
    ";

            // Fallback points per condition name for values that have no mapping; the points stay
            // text here and are converted later, with an empty text counting as 0.
            if (!m_DB.SQLAbfrage(sSql))
            {
                return false;
            }

            while (m_DB.Reader.Read())
            {
                RandbedingungUnbekannt R = new RandbedingungUnbekannt();
                R.randbedingung = m_DB.Reader[0].ToString().Trim();
                R.zusatzpkte_dichtheit = m_DB.Reader[1].ToString().Trim();
                R.zusatzpkte_standsich = m_DB.Reader[2].ToString().Trim();
                R.zusatzpkte_betriebsich = m_DB.Reader[3].ToString().Trim();
                R.hinweis = m_DB.Reader[4].ToString().Trim();
                m_ZuordnungRandbedingungUnbekanntMap[R.randbedingung] = R;
            }
            m_DB.Reader.Close();

            //-- erstellen Usercommands für das spätere Lesen/Schreiben
            m_CmdHaltungInfo = m_DB.Verbindung.CreateCommand();
            {
                // The header query unites Haltungen, which carry soil, water protection zone and
                // groundwater references, with Leitungen, which carry NULL for all three. All
                // joins are left joins, so an inspection without matching pipe or reference still
                // returns one row, with empty fields that later fall through to the
                // unknown-condition points. The date is formatted in SQL as DD.MM.YYYY for the
                // protocol.
                DbCommand Cmd = m_CmdHaltungInfo;
                sSql = $@"

WITH 
V_Rohr as
(
  /* Haltungen */
  SELECT
   g.Nummer,
   g.Kanalnutzung,
   ha.Bodenart,
   ha.wasserschutzzone,
   ha.grundwasser_abstand
   
  FROM
   MV_Grafik_Haltungen g
     JOIN t_si_haltungen ha
      on ha.nummer = g.Nummer
         
  UNION ALL
  
  /* Leitungen */
  SELECT
   g.Nummer,
   g.Kanalnutzung,
   NULL as Bodenart,
   NULL as wasserschutzzone,
   NULL as grundwasser_abstand
   
  FROM
   MV_Grafik_Leitungen g
     JOIN t_si_leitungen ha
      on ha.nummer = g.Nummer

)      

SELECT
    hi.haltungsnummer as Halt_Leit_Nr,
    hi.HI101_INSPEKTIONSRICHTUNG as insp_richtung,
    to_char(hi.HI104_INSPEKTIONSDATUM, 'DD.MM.YYYY') as insp_datum,
    hi.HI901_OBJEKTART as insp_objektart,
    
    hi.hi906_profilhoehe  as insp_profilhoehe,
    hi.hi907_profilbreite as insp_profilbreite,
    hi.hi908_profilart    as insp_profilart,
    hi.hi909_material     as insp_material,
    
    refBodenart.schluessel           as ck_bodenart_schluessel,    
    refBodenart.wert                 as ck_bodenart,    
    rbbodenart.isy_kriterium         as isy_bodenart,
    
    refGrundwasser.schluessel        as ck_grundwasserabstand_key,
    refGrundwasser.wert              as ck_grundwasserabstand,
    rbGrundwasser.isy_kriterium      as isy_grundwasserabstand,


    refWasserschutzZone.schluessel   as ck_wasserschutzzone_schluessel,
    refWasserschutzZone.wert         as ck_wasserschutzzone,
    rbWasserschutzZone.isy_kriterium as isy_wasserschutzzone,
    
    g.Kanalnutzung as ck_kanalnutzung,
    
    hi.id_guid

FROM
    t_si_haltungsinspektionen hi
     LEFT JOIN V_Rohr g
      ON g.Nummer = hi.haltungsnummer
     
     
     LEFT JOIN {m_KundenKürzel}_FACHSCHALEN_PARA.t_kanal_referenz_cvkanal refBodenart
      on refBodenart.id_guid = g.Bodenart

     LEFT JOIN T_SI_KLASS_ISY_RANDBEDING  rbBodenart
      on rbBodenart.CK_REF_ID = g.Bodenart
      
     
    
     LEFT JOIN {m_KundenKürzel}_FACHSCHALEN_PARA.t_kanal_referenz_cvkanal refWasserschutzZone
      on refWasserschutzZone.id_guid = g.wasserschutzzone

     LEFT JOIN T_SI_KLASS_ISY_RANDBEDING  rbWasserschutzZone
      on rbWasserschutzZone.CK_REF_ID = g.wasserschutzzone
      
     
     
     LEFT JOIN {m_KundenKürzel}_FACHSCHALEN_PARA.t_kanal_referenz_cvkanal refGrundwasser
      on refGrundwasser.id_guid = g.grundwasser_abstand

     LEFT JOIN T_SI_KLASS_ISY_RANDBEDING  rbGrundwasser
      on rbGrundwasser.CK_REF_ID = g.grundwasser_abstand
    
    
WHERE 
 hi.id_guid = :ID_GUID
";

                Cmd.CommandText = sSql;

                // The parameter is named without the colon used in the SQL text;
                // InspektionKlassifizieren sets its value by this name before each execution.
                DbParameter P = Cmd.CreateParameter();
                P.ParameterName = "ID_GUID";
                P.DbType = DbType.String;
                Cmd.Parameters.Add(P);
            }

            m_CmdHZLesen = m_DB.Verbindung.CreateCommand();
            {
                // Damage records of one inspection ordered by station, the first selected column.
                // For BDB records the remark takes the place of Ch1. The description comes from a
                // join on Hauptkode, Ch1 and Ch2 joined by spaces and trimmed, so trailing blanks
                // from empty characterizations do not prevent a match.
                DbCommand Cmd = m_CmdHZLesen;
                sSql = $@"
SELECT
    hz001_station as Station,

    hz002_kode as Hauptkode,
    CASE
     /* Sonderbehandlung allgemeine Anmerkungen */
     WHEN hz002_kode = 'BDB' THEN HZ999_BEMERKUNG  
     ELSE hz014_charakterisierung1
    END Ch1,
    hz015_charakterisierung2 as Ch2,
    hz003_quantifizierung1 as Q1,
    hz004_quantifizierung2 as Q2,
    
    hzk.Beschreibung as hz_beschreibung,
    
    hz006_position_von as Uhr_von,
    hz007_position_nach as Uhr_bis,

    hz005_streckenschaden as Streckenschaden,
    hz902_streckenschaden_lfdnr as streckenschaden_lfdnr,
    hz011_verbindung as Verbindung,
    HZ999_BEMERKUNG as Bemerkung
    
FROM
    t_si_haltungszustaende hz
     left join v_hz_kodes hzk
      on hzk.code = trim(hz002_kode || ' ' || hz014_charakterisierung1 || ' ' || hz015_charakterisierung2)
    
WHERE
    id_haltungsinspektion = :ID_INSP

ORDER BY
 1
 ";
                // The station order matters: the search for the end of a stretch damage only looks
                // at records after the current one.
                Cmd.CommandText = sSql;

                DbParameter P = Cmd.CreateParameter();
                P.ParameterName = "ID_INSP";
                P.DbType = DbType.String;
                Cmd.Parameters.Add(P);
            }

            m_CmdErgebnisSchreiben = m_DB.Verbindung.CreateCommand();
            {
                // Writes class, object number, status, protocol and a fixed origin text, and takes
                // the evaluation date from the database clock.
                DbCommand Cmd = m_CmdErgebnisSchreiben;
                sSql = $@"
UPDATE t_si_haltungsinspektionen
SET
    hi910_bewert_auto_klasse = :hi910_bewert_auto_klasse,
    hi918_bewert_auto_objektzahl = :hi918_bewert_auto_objektzahl,
    hi911_bewert_auto_datum = sysdate,
    hi912_bewert_auto_status = :hi912_bewert_auto_status,
    hi913_bewert_auto_protokoll = :hi913_bewert_auto_protokoll,
    hi919_bewert_auto_herkunft = 'RennoLix'
    
WHERE
    id_guid = :id_guid
 ";
                Cmd.CommandText = sSql;

                // Parameters are added in the order their placeholders appear in the UPDATE. Keep
                // both orders in step, because a provider that binds by position, as Oracle
                // commands do unless set to bind by name, pairs them by order rather than by name.
                DbParameter P = Cmd.CreateParameter();
                P.ParameterName = "hi910_bewert_auto_klasse";
                P.DbType = DbType.Int32;
                Cmd.Parameters.Add(P);

                P = Cmd.CreateParameter();
                P.ParameterName = "hi918_bewert_auto_objektzahl";
                P.DbType = DbType.Int32;
                Cmd.Parameters.Add(P);

                P = Cmd.CreateParameter();
                P.ParameterName = "hi912_bewert_auto_status";
                P.DbType = DbType.String;
                Cmd.Parameters.Add(P);

                P = Cmd.CreateParameter();
                P.ParameterName = "hi913_bewert_auto_protokoll";
                P.DbType = DbType.String;
                Cmd.Parameters.Add(P);

                P = Cmd.CreateParameter();
                P.ParameterName = "id_guid";
                P.DbType = DbType.String;
                Cmd.Parameters.Add(P);
            }

            #region Zusatzpunkte
            // The four clock-position and joint point sets are resolved once here so the damage
            // loop can reuse them; a missing pair shows a message and stops Init before any
            // inspection is rated.
            if (!ZusatzpunkteNachRandbedingung("Lage am Umfang", "03 bis 09 Uhr", out m_ZPLageUmfangUnten))
            {
                SYVELIO.MeldungsFenster.Zeigen("keine Zusatzpunkte für 'Lage am Umfang' und '03 bis 09 Uhr' definiert!");
                return false;
            }
            if (!ZusatzpunkteNachRandbedingung("Lage am Umfang", "09 bis 03 Uhr", out m_ZPLageUmfangOben))
            {
                SYVELIO.MeldungsFenster.Zeigen("keine Zusatzpunkte für 'Lage am Umfang' und '09 bis 03 Uhr' definiert!");
                return false;
            }
            if (!ZusatzpunkteNachRandbedingung("Lage am Umfang", "Gesamter Umfang", out m_ZPLageUmfangGesamt))
            {
                SYVELIO.MeldungsFenster.Zeigen("keine Zusatzpunkte für 'Lage am Umfang' und 'Gesamter Umfang' definiert!");
                return false;
            }
            if (!ZusatzpunkteNachRandbedingung("Lage an einer Verbindung", "Ja", out m_ZPLageAnVerbindung))
            {
                SYVELIO.MeldungsFenster.Zeigen("keine Zusatzpunkte für 'Lage an einer Verbindung' und 'Ja' definiert!");
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// liefert die Zusatzpunkte für eine Randbedingung/Kriterium aus der Tabelle t_si_klass_isy_rb; Datei cvkan_fs_klas_rb.csv
        /// </summary>
        /// <param name="RandbedingungEin"></param>
        /// <param name="KriteriumEin"></param>
        /// <param name="ZPAus"></param>
        /// <returns></returns>
        private bool ZusatzpunkteNachRandbedingung(string RandbedingungEin, string KriteriumEin, out Zusatzpunkte ZPAus)
        {
            // ZPAus starts at zero for all three goals, so a goal without a row for this pair adds
            // nothing.
            ZPAus = new Zusatzpunkte();

            var L =
                from rb in m_RandbedingungListe
                where rb.Randbedingung == RandbedingungEin && rb.kriterium == KriteriumEin
                select rb;

            // No row for the pair makes the result false, with ZPAus left all zero.
            if (L.Count() == 0)
            {
                return false;
            }

            // Each row fills one goal by its letter D, S or B; rows with any other letter are
            // ignored, and a repeated letter overwrites the earlier value. Example: rows D=5, S=0,
            // B=10 give Dichtheit 5, Standsicherheit 0, Betriebssicherheit 10.
            foreach (RandbedingungDefinition R in L)
            {
                if (R.schutzziel == "D")
                {
                    ZPAus.Dichtheit = R.zusatzpunkte;
                }
                else if (R.schutzziel == "S")
                {
                    ZPAus.Standsicherheit = R.zusatzpunkte;
                }
                else if (R.schutzziel == "B")
                {
                    ZPAus.Betriebssicherheit = R.zusatzpunkte;
                }
            }

            return true;
        }

        /// <summary>
        /// Behandelung einer vorgegebenen Randbedingung
        /// </summary>
        /// <param name="RandbedingungEin"></param>
        /// <param name="ProtokollEin"></param>
        /// <param name="HIEin"></param>
        /// <param name="FehlerAus"></param>
        /// <param name="ZPAus"></param>
        /// <returns></returns>
        private bool RandbedingungBehandeln(string RandbedingungEin, 
                                            ref string ProtokollEin, 
                                            HaltungInfo HIEin,
                                            out string FehlerAus, 
                                            out Zusatzpunkte ZPAus)
        {
            // Resolves the points for one site condition in two steps: first through the stored
            // reference key and the mapping table, then through the unknown-condition fallback.
            // The protocol is extended in place through the ref parameter, and on false FehlerAus
            // says why. A mapped key whose Isybau kriterium has no points row fails at once and
            // does not try the fallback.
            bool IsybauRandbedingungGefunden = false;
            string CK_ReferenzEin = "";
            string CK_ReferenzIdGuidEinKey = "";
            ZPAus = new Zusatzpunkte();
            FehlerAus = "";
            ProtokollEin += $"\nRandbedingung: {RandbedingungEin}\n";

            //-- in RennoLix ist für die verschiedenen Randbedingungen ein Feld in der HI-Tabelle verfügbar, CK_ReferenzWertEin enthält das Ergebnis
            switch (RandbedingungEin)
            {
                // Only the three site conditions read from the pipe header are handled; any other
                // name ends with an error text.
                case "Bodenart":
                    CK_ReferenzEin = HIEin.ck_bodenart;
                    CK_ReferenzIdGuidEinKey = HIEin.ck_bodenart_schluessel;
                    break;
                case "Grundwasserabstand":
                    CK_ReferenzEin = HIEin.ck_grundwasserabstand;
                    CK_ReferenzIdGuidEinKey = HIEin.ck_grundwasserabstand_key;
                    break;
                case "Wasserschutzzone":
                    CK_ReferenzEin = HIEin.ck_wasserschutzzone;
                    CK_ReferenzIdGuidEinKey = HIEin.ck_wasserschutzzone_schluessel;
                    break;
                default:
                    FehlerAus = $"Randbedingung: {RandbedingungEin} nicht definiert";
                    return false;
            }

            //-- im ersten Schritt wird versucht, die RennoLix-Randbedingung in Abhängigkeit vom Datenwert zu ermiteln
            if (CK_ReferenzIdGuidEinKey != "")
            {
                // An empty key, as for Leitungen or unset fields, skips this step; a key without
                // mapping only writes a note to the protocol and continues with the fallback.
                if (m_ZuordnungRennoLixReferenzMap.ContainsKey(CK_ReferenzIdGuidEinKey))
                {
                    IsybauRandbedingung IB = m_ZuordnungRennoLixReferenzMap[CK_ReferenzIdGuidEinKey];

                    if (!ZusatzpunkteNachRandbedingung(RandbedingungEin, IB.kriterium, out ZPAus))
                    {
                        FehlerAus = $" keine Definition für Randbedingung: {RandbedingungEin} und Kriterium gefunden";
                        return false;
                    }

                    ProtokollEin += $" RennoLix-{RandbedingungEin}: {CK_ReferenzEin} zugeordnet Isybau-{RandbedingungEin}: {IB.kriterium}\n";
                    ProtokollEin += $" Zusatzpunkte {RandbedingungEin}\n  Dichtheit: {ZPAus.Dichtheit}, Standsicherheit: {ZPAus.Standsicherheit}, Betriebssicherheit: {ZPAus.Betriebssicherheit}\n";
                    IsybauRandbedingungGefunden = true;
                }
                else
                {
                    ProtokollEin += $" keine Zuordnung für {RandbedingungEin}: {CK_ReferenzEin} gefunden\n";
                }
            }

            //-- im zweiten Schritt wird versucht, die RennoLix-Randbedingung in der unbekannten Randbedingung zu finden
            if (!IsybauRandbedingungGefunden)
            {
                // Fallback: the same fixed points for every unmapped value of this condition, with
                // empty point texts counting as 0; without a fallback row the inspection cannot be
                // rated.
                if (m_ZuordnungRandbedingungUnbekanntMap.ContainsKey(RandbedingungEin))
                {
                    RandbedingungUnbekannt RU = m_ZuordnungRandbedingungUnbekanntMap[RandbedingungEin];

                    ZPAus.Dichtheit = RU.zusatzpkte_dichtheit == "" ? 0 : Convert.ToInt32(RU.zusatzpkte_dichtheit);
                    ZPAus.Standsicherheit = RU.zusatzpkte_standsich == "" ? 0 : Convert.ToInt32(RU.zusatzpkte_standsich);
                    ZPAus.Betriebssicherheit = RU.zusatzpkte_betriebsich == "" ? 0 : Convert.ToInt32(RU.zusatzpkte_betriebsich);

                    ProtokollEin += $" folgende Zusatzpunkte wurden für unbekannte Randbedingung '{RandbedingungEin}' definiert: Dichtheit={ZPAus.Dichtheit}, Standsicherheit={ZPAus.Standsicherheit}, Betriebssicherheit={ZPAus.Betriebssicherheit}\n";
                    ProtokollEin += $"  Hinweis: {RU.hinweis}\n";
                }
                else
                {
                    FehlerAus = $"keine Definition für unbekannte Randbedingung: {RandbedingungEin} gefunden!";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs one prepared condition in SQLite and reads the first column of the first row:
        /// exactly 1 sets ErfülltAus, any other number leaves it false. The return value only
        /// reports whether evaluation worked; a failed query or an empty result gives false, which
        /// callers pass on as failure of the inspection. Example: 'SELECT CASE WHEN 300&lt;=250
        /// THEN 1 ELSE 0 END AS Wert' returns true with ErfülltAus false.
        /// </summary>
        private bool SQLiteBedingungAuswerten(string BedingungEin, out bool ErfülltAus)
        {
            ErfülltAus = false;

            if (!m_DbSQLiteMemory.SQLAbfrage(BedingungEin))
            {
                return false;
            }
            if (m_DbSQLiteMemory.Reader.Read())
            {
                int W = Convert.ToInt32(m_DbSQLiteMemory.Reader[0]);
                // The reader is closed before the next condition is sent over the same connection.
                m_DbSQLiteMemory.Reader.Close();
                if (W == 1)
                {
                    ErfülltAus = true;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the single damage class of one damage for one goal. Definitions of the damage's
        /// Hauptkode are tried in order: goal and characterization checks first, then width,
        /// stiffness and quantity conditions, and the first definition whose class list yields a
        /// class ends the search. EinzelschadensklasseAus stays 0 when no definition applies, which
        /// the caller reads as no damage for that goal. WarnungAus only reports a missing Q1, while
        /// a Q1 that is not a number sets AusFehler and returns false.
        /// </summary>
        private bool EinzelschadensklasseErmitteln(Schutzziel SchutzzielEin, HZInfo HZEin, List<EinzelschadensklassenDefinition> DefListeEin, int DNEin, string SteifigkeitEin, out int EinzelschadensklasseAus, out string WarnungAus)
        {
            EinzelschadensklasseAus = 0;
            WarnungAus = "";

            bool Erfüllt;

            foreach (EinzelschadensklassenDefinition D in DefListeEin)
            {
                // Only definitions whose letter D, S or B matches the requested goal take part.
                if ((SchutzzielEin == Schutzziel.Dichtheit && D.Schutzziel != "D")
                    || (SchutzzielEin == Schutzziel.Standsicherheit && D.Schutzziel != "S")
                    || (SchutzzielEin == Schutzziel.Betriebssicherheit && D.Schutzziel != "B"))
                {
                    continue;
                }

                //-- zwei drei schnelle Vorfilter, um die teuren SQLite-Auswertungen einzusparen...
                if (D.Ch1 != "")
                {
                    // The definition's Ch1 text must contain the damage's Ch1, so a definition
                    // text such as 'AB' admits damages with Ch1 'A' or 'B', and an empty damage
                    // Ch1 passes every definition because each string contains the empty string.
                    // An empty definition Ch1 admits every damage; Ch2 is checked the same way.
                    if (!D.Ch1.Contains(HZEin.Ch1))
                    {
                        continue;
                    }
                }

                if (D.Ch2 != "")
                {
                    if (!D.Ch2.Contains(HZEin.Ch2))
                    {
                        continue;
                    }
                }

                if (D.Nennweite != "")
                {
                    // The width template gets the pipe width in place of DN: with DN 300, '100<DN
                    // AND DN<=300' becomes '100<300 AND 300<=300' and holds. An inspection without
                    // profile width passes DN 0.
                    string TestBedingung = D.Nennweite.Replace("DN", DNEin.ToString());
                    if (!SQLiteBedingungAuswerten(TestBedingung, out Erfüllt))
                    {
                        return false;
                    }
                    if (!Erfüllt)
                    {
                        continue;
                    }
                }
                //---

                //-- die eigentlichen Filter
                if (D.Steifigkeit != "")
                {
                    // The definition's stiffness text is used as a case-insensitive regular
                    // expression against the material's stiffness, so it matches anywhere inside
                    // that text unless anchored.
                    if (!Regex.IsMatch(SteifigkeitEin, D.Steifigkeit, RegexOptions.IgnoreCase))
                    {
                        continue;
                    }
                }

                bool Erfüllt2 = false;
                string GrenzeDurch23 = null;

                {
                    // Takes the condition of the highest class that has one and reads the first
                    // digit run that follows an x with at least one character in between: 'SELECT
                    // CASE WHEN x>=25 ...' gives 25, '5<x AND x<=10' gives 10. When Q1 is empty
                    // this number, or 90 if none is found, replaces x in every condition of this
                    // definition.
                    Match match = Regex.Match(D.EinzelschadenklasseListe
                        .Where(kd => !string.IsNullOrEmpty(kd.Bedingung))
                        .OrderByDescending(kd => kd.Klasse).First().Bedingung, @"(?<=x.+)\d+");

                    if (match.Success)
                    {
                        GrenzeDurch23 = match.Value;
                    }
                }

                foreach (Einzelschadensklasse EKD in D.EinzelschadenklasseListe)
                {
                    // Only conditions containing an x use Q1. An empty Q1 gives a warning but no
                    // failure; a Q1 that does not parse even after comma-to-point conversion fails
                    // the inspection. The parse only checks the value, and the text itself goes
                    // into the SQL.
                    if (Regex.IsMatch(EKD.Bedingung, "x", RegexOptions.IgnoreCase))
                    {
                        double Q1Zahl;
                        if (HZEin.Q1 == "")
                        {
                            WarnungAus = $"Q1 nicht vorhanden! Wert {GrenzeDurch23 ?? "90"} für Berechnung Schutzziel {SchutzzielEin} angenommen";
                        }
                        else if (!double.TryParse(HZEin.Q1.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out Q1Zahl))
                        {
                            AusFehler = $"Q1 '{HZEin.Q1}' ist keine gültige Zahl";
                            return false;
                        }
                    }

                    // Example: Q1 '12,5' turns 'SELECT CASE WHEN x>=10 THEN 1 ELSE 0 END AS Wert'
                    // into '... WHEN 12.5>=10 ...', which holds. Conditions without x, such as
                    // pauschal, stay unchanged.
                    string TestBedingung = EKD.Bedingung.Replace("x", HZEin.Q1 == "" ? GrenzeDurch23 ?? "90" : HZEin.Q1.ToString().Replace(",", "."));
                    if (!SQLiteBedingungAuswerten(TestBedingung, out Erfüllt))
                    {
                        return false;
                    }
                    // Classes are tried in ascending order, so the lowest class whose condition
                    // holds wins.
                    if (Erfüllt)
                    {
                        EinzelschadensklasseAus = EKD.Klasse;
                        Erfüllt2 = true;
                        break;
                    }
                    //---
                }
                // A found class ends the search over definitions; otherwise the next definition of
                // the same Hauptkode is tried.
                if (Erfüllt2)
                {
                    break;
                }

            }

            return true;
        }

        /// <summary>
        /// Inspektion klassifizieren
        /// </summary>
        /// <returns></returns>
        private bool InspektionKlassifizieren(string InspIdEin, out Ergebnis ErgebnisAus)
        {
            // Rates one inspection end to end: header, site-condition points, damage records,
            // per-damage numbers, object number and class, then the UPDATE. The write is the last
            // step, so every false return leaves the inspection row unchanged. AusFehler is set on
            // some failure paths, while others only show a message window or extend the local
            // protocol text.
            bool Schutzzielerfüllt;
            string hi913_bewert_auto_protokoll = "";
            // Defaults used when the header has no usable value: biegesteif for a material without
            // stiffness row and width 0 for an empty profile width.
            string Material = "biegesteif";
            int DN = 0;
            int Objektzahl = 0;
            ErgebnisAus = new Ergebnis();
            ErgebnisAus.Status = ErgebnisStatus.ok;

            // There is one map per inspection, keyed by condition name. Site-condition entries are
            // set once. 'Lage am Umfang' is overwritten per damage but never removed, so a value
            // set for one damage stays in the sums of later damages until it is overwritten.
            // 'Lage an einer Verbindung' is removed for non-BDB damages not at a joint. Each
            // target's sum adds up every entry in the map.
            Dictionary<String, Zusatzpunkte> ZusatzpunkteMap = new Dictionary<string, Zusatzpunkte>();

            //-- Haltungsinspektion lesen
            HaltungInfo HaltungInfoDaten = new HaltungInfo();
            try
            {
                // Only the first header row is read; a missing row stops the run with an error
                // naming the id.
                m_CmdHaltungInfo.Parameters["ID_GUID"].Value = InspIdEin;
                DbDataReader R = m_CmdHaltungInfo.ExecuteReader();
                if (R.Read())
                {
                    HaltungInfoDaten.insp_material = R["insp_material"].ToString().Trim();
                    HaltungInfoDaten.insp_profilart = R["insp_profilart"].ToString().Trim();
                    HaltungInfoDaten.insp_profilbreite = R["insp_profilbreite"].ToString().Trim();
                    HaltungInfoDaten.insp_profilhoehe = R["insp_profilhoehe"].ToString().Trim();

                    HaltungInfoDaten.isy_bodenart = R["isy_bodenart"].ToString().Trim();
                    HaltungInfoDaten.isy_grundwasserabstand = R["isy_grundwasserabstand"].ToString().Trim();
                    HaltungInfoDaten.isy_wasserschutzzone = R["isy_wasserschutzzone"].ToString().Trim();

                    HaltungInfoDaten.ck_bodenart = R["ck_bodenart"].ToString().Trim();
                    HaltungInfoDaten.ck_bodenart_schluessel = R["ck_bodenart_schluessel"].ToString().Trim();
                    HaltungInfoDaten.ck_grundwasserabstand = R["ck_grundwasserabstand"].ToString().Trim();
                    HaltungInfoDaten.ck_grundwasserabstand_key = R["ck_grundwasserabstand_key"].ToString().Trim();
                    HaltungInfoDaten.ck_wasserschutzzone = R["ck_wasserschutzzone"].ToString().Trim();
                    HaltungInfoDaten.ck_wasserschutzzone_schluessel = R["ck_wasserschutzzone_schluessel"].ToString().Trim();

                    HaltungInfoDaten.ck_kanalnutzung = R["ck_kanalnutzung"].ToString().Trim();

                    HaltungInfoDaten.Halt_Leit_Nr = R["Halt_Leit_Nr"].ToString().Trim();
                    HaltungInfoDaten.insp_richtung = R["insp_richtung"].ToString().Trim();
                    HaltungInfoDaten.insp_datum = R["insp_datum"].ToString().Trim();
                    HaltungInfoDaten.insp_objektart = R["insp_objektart"].ToString().Trim();

                    R.Close();
                }
                else
                {
                    AusFehler = $"Inspektion mit Id: {InspIdEin} nicht gefunden";
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Database errors are shown in a message window and end this inspection with
                // false.
                SYVELIO.MeldungsFenster.Zeigen(ex);
                return false;
            }

            // Object type '0' is written as Haltung and every other value as Leitung; direction
            // 'I' is in flow direction and every other value against it.
            hi913_bewert_auto_protokoll = $"{(HaltungInfoDaten.insp_objektart == "0" ? "Haltung" : "Leitung")}: {HaltungInfoDaten.Halt_Leit_Nr}\n";
            hi913_bewert_auto_protokoll += $"Inspektionsdatum: {HaltungInfoDaten.insp_datum}\n";
            hi913_bewert_auto_protokoll += $"Inspektionsrichtung: {(HaltungInfoDaten.insp_richtung == "I" ? "in Fließrichtung" : "gegen Fließrichtung")}\n";
            hi913_bewert_auto_protokoll += $"\nKlassifizierungsdatum: {DateTime.Now.ToShortDateString()}\n\n";

            hi913_bewert_auto_protokoll += $"Profilbreite aus Inspektion: {HaltungInfoDaten.insp_profilbreite}\n";
            if (HaltungInfoDaten.insp_profilbreite != "")
            {
                // The width used in width conditions is the profile width from the inspection,
                // converted as a whole number.
                DN = Convert.ToInt32(HaltungInfoDaten.insp_profilbreite);
            }

            // An unknown material still allows classification but marks the result with warnings.
            if (m_MaterialMap.ContainsKey(HaltungInfoDaten.insp_material))
            {
                Material = m_MaterialMap[HaltungInfoDaten.insp_material];
                hi913_bewert_auto_protokoll += $"Material aus Inspektion: {HaltungInfoDaten.insp_material} ({Material})\n";
            }
            else
            {
                hi913_bewert_auto_protokoll += $"Material aus Inspektion: {HaltungInfoDaten.insp_material}\n Steifigkeit nicht definiert, biegesteif angenommen\n";
                ErgebnisAus.Status = ErgebnisStatus.Warnungen;
            }

            #region weitere Randbedingung (Entwässerungssystem, Abwasserart)
            // Schutzzielerfüllt serves here as the flag for a found usage mapping, and is later
            // reset and reused for a found class range.
            Schutzzielerfüllt = false;
            string Randbedingung = "Entwässerungssystem";
            hi913_bewert_auto_protokoll += $"\n\nRandbedingung: {Randbedingung}\n";
            if (HaltungInfoDaten.ck_kanalnutzung != "")
            {
                if (m_ZuordnungKanalnutzungMap.ContainsKey(HaltungInfoDaten.ck_kanalnutzung))
                {
                    KanalnutzungDefinition KD = m_ZuordnungKanalnutzungMap[HaltungInfoDaten.ck_kanalnutzung];

                    Zusatzpunkte ZPTmp = new Zusatzpunkte();
                    // A mapped usage whose Isybau value has no points row fails the inspection
                    // instead of using the fallback.
                    if (!ZusatzpunkteNachRandbedingung(Randbedingung, KD.isy_kanalnutzung, out ZPTmp))
                    {
                        AusFehler = $"keine Definition für Randbedingung: {Randbedingung} und Kriterium: {KD.isy_kanalnutzung} gefunden";
                        return false;
                    };
                    hi913_bewert_auto_protokoll += $" RennoLix-Kanalnutzung: {HaltungInfoDaten.ck_kanalnutzung} zugeordnet Isybau-Entwässerungssystem: {KD.isy_kanalnutzung}";
                    if (KD.isy_wassergefaehrd_stoffe != "")
                    {
                        hi913_bewert_auto_protokoll += $" mit wassergefährdenden Stoffen\n";
                    }
                    else
                    {
                        hi913_bewert_auto_protokoll += "\n";
                    }

                    ZusatzpunkteMap[Randbedingung] = ZPTmp;

                    hi913_bewert_auto_protokoll += $"  Zusatzpunkte: Dichtheit: {ZPTmp.Dichtheit}, Standsicherheit: {ZPTmp.Standsicherheit}, Betriebssicherheit: {ZPTmp.Betriebssicherheit}\n";
                    // Abwasserart is added only for usages marked as carrying water-hazardous
                    // substances, with the kriterium 'Wassergefährdende Stoffe'; for other mapped
                    // usages the map gets no Abwasserart entry.
                    if (KD.isy_wassergefaehrd_stoffe != "")
                    {
                        Randbedingung = "Abwasserart";
                        ZPTmp = new Zusatzpunkte();
                        if (!ZusatzpunkteNachRandbedingung(Randbedingung, "Wassergefährdende Stoffe", out ZPTmp))
                        {
                            hi913_bewert_auto_protokoll += $"keine Definition für Randbedingung: {Randbedingung} gefunden";
                            return false;
                        };
                        ZusatzpunkteMap[Randbedingung] = ZPTmp;
                        hi913_bewert_auto_protokoll += $"\nRandbedingung: {Randbedingung}\n";
                        hi913_bewert_auto_protokoll += $"  Zusatzpunkte: Dichtheit: {ZPTmp.Dichtheit}, Standsicherheit: {ZPTmp.Standsicherheit}, Betriebssicherheit: {ZPTmp.Betriebssicherheit}\n";
                    }
                    Schutzzielerfüllt = true;
                }
                else
                {
                    hi913_bewert_auto_protokoll += $" keine Zuordnung für Kanalnutzung: {HaltungInfoDaten.ck_kanalnutzung} gefunden\n";
                }
            }

            //-- kein Mapping der Kanalnutzung gefunden
            if (!Schutzzielerfüllt)
            {
                // Without a mapping, both Entwässerungssystem and Abwasserart take the fallback
                // points, and a missing fallback row for either stops the inspection.
                Randbedingung = "Entwässerungssystem";
                if (m_ZuordnungRandbedingungUnbekanntMap.ContainsKey(Randbedingung))
                {
                    RandbedingungUnbekannt RU = m_ZuordnungRandbedingungUnbekanntMap[Randbedingung];
                    Zusatzpunkte ZPTmp = new Zusatzpunkte();
                    ZPTmp.Dichtheit = RU.zusatzpkte_dichtheit == "" ? 0 : Convert.ToInt32(RU.zusatzpkte_dichtheit);
                    ZPTmp.Standsicherheit = RU.zusatzpkte_standsich == "" ? 0 : Convert.ToInt32(RU.zusatzpkte_standsich);
                    ZPTmp.Betriebssicherheit = RU.zusatzpkte_betriebsich == "" ? 0 : Convert.ToInt32(RU.zusatzpkte_betriebsich);
                    ZusatzpunkteMap[Randbedingung] = ZPTmp;
                    hi913_bewert_auto_protokoll += $" folgende Zusatzpunkte wurden für unbekanntes Entwässerungssystem definiert: Dichtheit={ZPTmp.Dichtheit}, Standsicherheit={ZPTmp.Standsicherheit}, Betriebssicherheit={ZPTmp.Betriebssicherheit}\n";
                    hi913_bewert_auto_protokoll += $"  Hinweis: {RU.hinweis}\n";
                }
                else
                {
                    hi913_bewert_auto_protokoll += " keine Definition für unbekanntes Entwässerungssystem gefunden!";
                    AusFehler += " keine Definition für unbekanntes Entwässerungssystem gefunden!";
                    return false;
                }

                //-- auch noch die Abwasserart
                Randbedingung = "Abwasserart";
                if (m_ZuordnungRandbedingungUnbekanntMap.ContainsKey(Randbedingung))
                {
                    RandbedingungUnbekannt RU = m_ZuordnungRandbedingungUnbekanntMap[Randbedingung];
                    Zusatzpunkte ZPTmp = new Zusatzpunkte();
                    ZPTmp.Dichtheit = RU.zusatzpkte_dichtheit == "" ? 0 : Convert.ToInt32(RU.zusatzpkte_dichtheit);
                    ZPTmp.Standsicherheit = RU.zusatzpkte_standsich == "" ? 0 : Convert.ToInt32(RU.zusatzpkte_standsich);
                    ZPTmp.Betriebssicherheit = RU.zusatzpkte_betriebsich == "" ? 0 : Convert.ToInt32(RU.zusatzpkte_betriebsich);
                    ZusatzpunkteMap[Randbedingung] = ZPTmp;
                    hi913_bewert_auto_protokoll += $" folgende Zusatzpunkte wurden für unbekannte Abwasserart definiert: Dichtheit={ZPTmp.Dichtheit}, Standsicherheit={ZPTmp.Standsicherheit}, Betriebssicherheit={ZPTmp.Betriebssicherheit}\n";
                    hi913_bewert_auto_protokoll += $"  Hinweis: {RU.hinweis}\n";
                }
                else
                {
                    hi913_bewert_auto_protokoll += $" keine Definition für unbekannte Abwasserart gefunden!";
                    return false;
                }

            }

            // ---------------
            //-- weitere Randbedinungen: Bodenart; Grundwasserabstand und Wasserschutzzone
            // ---------------

            foreach (string R in new string[] { "Bodenart", "Grundwasserabstand", "Wasserschutzzone" })
            {
                // Bodenart, Grundwasserabstand and Wasserschutzzone each add one map entry, so
                // every damage's sum per goal includes them.
                string sFehler = "";
                Zusatzpunkte ZP = new Zusatzpunkte();
                if (!RandbedingungBehandeln(R, ref hi913_bewert_auto_protokoll, HaltungInfoDaten, out sFehler, out ZP))
                {
                    AusFehler = sFehler;
                    return false;
                }
                ZusatzpunkteMap[R] = ZP;
            }
            #endregion

            #region HZ-Zustände lesen
            List<HZInfo> HZListe = new List<HZInfo>();
            try
            {
                // Damage records arrive in station order; a record whose station cannot be
                // converted to a number ends in the catch and stops the inspection.
                m_CmdHZLesen.Parameters["ID_INSP"].Value = InspIdEin;
                DbDataReader R = m_CmdHZLesen.ExecuteReader();
                while (R.Read())
                {
                    HZInfo R2 = new HZInfo();
                    R2.Station = Convert.ToDouble(R["Station"]);
                    R2.Hauptkode = R["Hauptkode"].ToString().Trim();
                    R2.Ch1 = R["Ch1"].ToString().Trim();
                    R2.Ch2 = R["Ch2"].ToString().Trim();
                    R2.Q1 = R["Q1"].ToString().Trim();
                    R2.Q2 = R["Q2"].ToString().Trim();
                    R2.HZ_Beschreibung = R["HZ_Beschreibung"].ToString().Trim();
                    R2.Uhr_von = R["Uhr_von"].ToString().Trim();
                    R2.Uhr_bis = R["Uhr_bis"].ToString().Trim();
                    R2.Streckenschaden = R["Streckenschaden"].ToString().Trim();
                    R2.Streckenschaden_LfdNr = R["Streckenschaden_LfdNr"].ToString().Trim();
                    R2.Verbindung = R["Verbindung"].ToString().Trim();
                    R2.Bemerkung = R["Bemerkung"].ToString().Trim();
                    HZListe.Add(R2);
                }
                R.Close();
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex);
                return false;
            }
            #endregion

            #region Untersuchungslängen
            // Untersuchungslänge Haltung HL, UL-Anfang und UL-Ende aus den Zuständen ermitteln
            // Untersuchungslänge Rohr UL: zwischen Anfang und Ende des Rohrs (kann gleich HL sein oder kleiner). 
            // Die UL kann größer sein als die Länge des Rohrs (GIS-Neuzeichnungsfall)
            double HL = -99999999;
            double UL = 0;
            double UL_Anfang = -1;
            double UL_Ende = -1;

            // HL starts far below any station, so the first record replaces it and it ends as the
            // largest station; with no records it keeps its start value.
            foreach (HZInfo HZ in HZListe)
            {
                if (HZ.Station > HL)
                {
                    HL = HZ.Station;
                }

                // BDB remarks containing Rohranfang or Rohrende mark pipe start and end; a later
                // matching remark overwrites an earlier one.
                if (HZ.Hauptkode == "BDB")
                {
                    if (Regex.IsMatch(HZ.Bemerkung, "Rohranfang", RegexOptions.IgnoreCase))
                    {
                        UL_Anfang = HZ.Station;
                    }
                    else if (Regex.IsMatch(HZ.Bemerkung, "Rohrende", RegexOptions.IgnoreCase))
                    {
                        UL_Ende = HZ.Station;
                    }
                }
            }

            // UL is set only when both marks exist and the end lies after the start, e.g. start
            // 2.0 and end 47.5 give 45.5; otherwise UL stays 0 and whole-pipe damages use HL.
            if (UL_Anfang != -1 && UL_Ende != -1 && UL_Ende > UL_Anfang)
            {
                UL = UL_Ende - UL_Anfang;
            }
            //---

            hi913_bewert_auto_protokoll += $"\n\nUntersuchungslänge: {HL:0.00}\n";
            if (UL > 0)
            {
                hi913_bewert_auto_protokoll += $"Untersuchungslänge Rohr: {UL:0.00}\n";
            }
            #endregion

            #region HZ-Zustände klassifizieren
            // Running values over all rated damages: the largest final single damage number and
            // the sum of number times length.
            double ObjektzahlVorläufig = 0;
            double Streckenschadenszahl = 0;
            int AnzahlHZMitSchäden = 0;

            // HashSet zur Verfolgung von bereits verarbeiteten Schäden
            HashSet<int> processedIndices = new HashSet<int>();

            // Schleife über alle HZ-Zustände
            for (int i = 0; i < HZListe.Count; i++)
            {
                // processedIndices holds records already used as the end of a stretch damage, so
                // they are not rated again; records whose code has no definition are skipped
                // entirely.
                HZInfo HZ = HZListe[i];
                // Prüfen, ob die Schadensklasse (Haupt und Nebencode zusammen) in der Tabelle vorkommen
                if (m_EinzelschadenMap.ContainsKey(HZ.Hauptkode) && !processedIndices.Contains(i))
                {
                    int EinzelschadenszahlA = 0;
                    int EinzelschadenszahlB = 0;
                    int EinzelschadenszahlC = 0;

                    string ProtokollErgänzung = "\n\n*---------*\n* Schaden *\n*---------*\n";
                    ProtokollErgänzung += $"Art: {(HZ.Hauptkode + " " + HZ.Ch1 + " " + HZ.Ch2).Trim()} - {HZ.HZ_Beschreibung}\n Station: {HZ.Station:0.00}  Lage am Umfang: {(HZ.Uhr_bis != "" ? "von " + HZ.Uhr_von : HZ.Uhr_von)} {(HZ.Uhr_bis != "" ? "bis " + HZ.Uhr_bis : "")}\n";
                    ProtokollErgänzung += $" Q1: {(string.IsNullOrEmpty(HZ.Q1) ? "—" : HZ.Q1)}, Q2: {(string.IsNullOrEmpty(HZ.Q2) ? "—" : HZ.Q2)}\n";

                    // BDB records set no position or joint entry of their own, so their sums
                    // include whatever such entries an earlier damage left in the map.
                    if (HZ.Hauptkode != "BDB")
                    {
                        Randbedingung = "Lage am Umfang";

                        if (HZ.Uhr_von == "")
                        {
                            ProtokollErgänzung += $" Lage am Umfang nicht definiert: Kriterium 'Gesamter Umfang' angenommen\n";
                            ZusatzpunkteMap["Lage am Umfang"] = m_ZPLageUmfangGesamt;
                        }
                        //--- der häufig Standardfall
                        else if (HZ.Uhr_von == "12" && HZ.Uhr_bis == "12")
                        {
                            ZusatzpunkteMap[Randbedingung] = m_ZPLageUmfangGesamt;
                        }
                        else
                        {
                            // Clock hours become a range; when the end lies before the start, the
                            // end is moved by 12 so the range wraps past 12. Example: 10 to 2
                            // becomes 10 to 14, which walks 10, 11, 12, 1, 2.
                            int L_Von = Convert.ToInt32(HZ.Uhr_von);
                            int L_Bis = L_Von;

                            if (HZ.Uhr_bis != "")
                            {
                                L_Bis = Convert.ToInt32(HZ.Uhr_bis);
                            }

                            if (L_Bis < L_Von)
                            {
                                L_Bis += 12;
                            }

                            bool L1;
                            bool L2;
                            #region Kriterium
                            //-- 03-09 Uhr und 09-03 Uhr kann sich überlappen ⇒ Betriebssicherheit: 20, Standsicherheit: 10, Dichtheit: 10
                            L1 = false;
                            L2 = false;
                            // Each hour is sorted into the lower band 3 to 9 (L1) or the upper
                            // band 9 to 12 and 1 to 3 (L2), and hours 3 and 9 belong to both. So
                            // 10 to 2 sets only L2 and takes the upper points, 6 alone sets only
                            // L1, while 8 to 10 or 3 alone set both.
                            for (int VonUhr = L_Von; VonUhr <= L_Bis; VonUhr++)
                            {
                                //-- die Uhr von 13 bis 24 auf 1 bis 12 abbilden
                                int VonUhr2 = VonUhr;
                                if (VonUhr2 > 12)
                                {
                                    VonUhr2 -= 12;
                                }

                                if (VonUhr2 >= 3 && VonUhr2 <= 9)
                                {
                                    L1 = true;
                                }
                                if (VonUhr2 >= 9 && VonUhr2 <= 12)
                                {
                                    L2 = true;
                                }
                                if (VonUhr2 >= 1 && VonUhr2 <= 3)
                                {
                                    L2 = true;
                                }

                            }

                            // Both bands give the fixed triple; a single band takes the table
                            // points for that band.
                            if (L2 && L1)
                            {
                                Zusatzpunkte ZP = new Zusatzpunkte();
                                ZP.Dichtheit = 10;
                                ZP.Standsicherheit = 10;
                                ZP.Betriebssicherheit = 20;
                                ZusatzpunkteMap[Randbedingung] = ZP;
                            }
                            else if (L1)
                            {
                                ZusatzpunkteMap[Randbedingung] = m_ZPLageUmfangUnten;
                            }
                            else if (L2)
                            {
                                ZusatzpunkteMap[Randbedingung] = m_ZPLageUmfangOben;
                            }
                            #endregion

                            // The protocol shows the entry the map holds for this damage after the
                            // band decision.
                            Zusatzpunkte Zp = ZusatzpunkteMap[Randbedingung];
                            ProtokollErgänzung += $"\n Zusatzpunkte 'Lage am Umfang'\n  Dichtheit: {Zp.Dichtheit}, Standsicherheit: {Zp.Standsicherheit}, Betriebssicherheit: {Zp.Betriebssicherheit}\n";
                        }

                        //-- Lage an einer Verbindung
                        if (Regex.IsMatch(HZ.Verbindung, "^J$", RegexOptions.IgnoreCase))
                        {
                            Randbedingung = "Lage an einer Verbindung";
                            ZusatzpunkteMap[Randbedingung] = m_ZPLageAnVerbindung;
                            ProtokollErgänzung += $"\n Zusatzpunkte 'Lage an einer Verbindung'\n  Dichtheit: {m_ZPLageAnVerbindung.Dichtheit}, Standsicherheit: {m_ZPLageAnVerbindung.Standsicherheit}, Betriebssicherheit: {m_ZPLageAnVerbindung.Betriebssicherheit}\n";
                        }
                        else
                        {
                            ZusatzpunkteMap.Remove("Lage an einer Verbindung");
                        }
                    }

                    //-- Schadenslänge ermitteln
                    List<EinzelschadensklassenDefinition> DefListe = m_EinzelschadenMap[HZ.Hauptkode];

                    // Length 0.3 applies when the record marks no stretch damage or its end record
                    // is not found.
                    double Länge = 0.3;
                    if (HZ.Streckenschaden != "")
                    {
                        // R or G means the damage covers the whole pipe: UL when pipe start and
                        // end were found, otherwise HL.
                        if (Regex.IsMatch(HZ.Streckenschaden, "^R$|^G$", RegexOptions.IgnoreCase))
                        {
                            Länge = UL > 0 ? UL : HL;
                            ProtokollErgänzung += $"\n Schadenslänge über gesamte Rohrlänge: {Länge}\n";
                        }
                        else
                        {
                            // Other values start a stretch damage: the end is the next later
                            // record with the same code, Ch1 and Ch2 whose stretch mark plus
                            // running number reads B or E followed by this record's number.
                            // Example: a start at 12.0 with number 1 and a later matching 'E1' at
                            // 15.5 give length 3.5, and the end record's index is marked as
                            // processed.
                            string Suchausdruck = $"^[BE]{HZ.Streckenschaden_LfdNr}$";
                            int suchen = -1;
                            for (int s = i + 1; s < HZListe.Count; s++)
                            {
                                HZInfo HZS = HZListe[s];
                                if (HZ.Hauptkode + " " + HZ.Ch1 + " " + HZ.Ch2 != HZS.Hauptkode + " " + HZS.Ch1 + " " + HZS.Ch2)
                                {
                                    continue;
                                }

                                if (Regex.IsMatch(HZS.Streckenschaden + HZS.Streckenschaden_LfdNr, Suchausdruck, RegexOptions.IgnoreCase))
                                {
                                    Länge = HZS.Station - HZ.Station;
                                    suchen = s;
                                    processedIndices.Add(suchen);
                                    break;
                                }
                            }
                            if (suchen >= 0)
                            {
                                ProtokollErgänzung += $"\n Schadenslänge: {Länge:0.00}\n";
                            }
                            else
                            {
                                ProtokollErgänzung += $"\n Schadensende nicht gefunden! Schadenslänge: 0.3m angenommen\n";
                                // The damage is still rated with 0.3 m, but the result is marked
                                // with warnings.
                                ErgebnisAus.Status = ErgebnisStatus.Warnungen;
                            }
                        }
                    }
                    else
                    {
                        ProtokollErgänzung += $"\n Schadenslänge: 0.3m angenommen\n";
                    }

                    #region Dichtheit
                    string Warnung = "";
                    int IntTmp1 = 0;
                    // Each goal gives a class or 0; class 0 means this goal adds nothing for the
                    // damage, not even the extra points.
                    if (!EinzelschadensklasseErmitteln(Schutzziel.Dichtheit, HZ, DefListe, DN, Material, out IntTmp1, out Warnung))
                    {
                        return false;
                    }
                    if (Warnung != "")
                    {
                        ProtokollErgänzung += $"\n {Warnung}\n";
                        ErgebnisAus.Status = ErgebnisStatus.Warnungen;
                    }

                    if (IntTmp1 > 0)
                    {
                        // The preliminary class becomes a preliminary number, then every map entry
                        // adds its points for this goal. Example: if class 2 maps to 200 and the
                        // map holds Bodenart 5 and Lage am Umfang 10 for Dichtheit, the final
                        // number is 215.
                        int Schadensklasse = m_SchadensklasseVorläufigMap[IntTmp1];
                        EinzelschadenszahlA = Schadensklasse;
                        ProtokollErgänzung += $"\n Schutzziel Dichtheit\n";
                        ProtokollErgänzung += $"  vorläufige Einzelschadensklasse: {IntTmp1}\n";
                        ProtokollErgänzung += $"  vorläufige Einzelschadenszahl: {Schadensklasse}\n";
                        if (ZusatzpunkteMap.Count > 0)
                        {
                            ProtokollErgänzung += $"  Zusatzpunkte:\n";
                        }
                        foreach (KeyValuePair<String, Zusatzpunkte> KV in ZusatzpunkteMap)
                        {
                            EinzelschadenszahlA += KV.Value.Dichtheit;
                            ProtokollErgänzung += $"   {KV.Key}: {KV.Value.Dichtheit}\n";
                        }
                        ProtokollErgänzung += $"  endgültige Einzelschadenszahl: {EinzelschadenszahlA}\n";
                    }
                    #endregion

                    #region Standsicherheit
                    int IntTmp2 = 0;
                    // Same steps as for Dichtheit, summing the Standsicherheit points of the map.
                    if (!EinzelschadensklasseErmitteln(Schutzziel.Standsicherheit, HZ, DefListe, DN, Material, out IntTmp2, out Warnung))
                    {
                        return false;
                    }
                    if (Warnung != "")
                    {
                        ProtokollErgänzung += $"\n {Warnung}\n";
                        ErgebnisAus.Status = ErgebnisStatus.Warnungen;
                    }

                    if (IntTmp2 > 0)
                    {
                        int Schadensklasse = m_SchadensklasseVorläufigMap[IntTmp2];
                        EinzelschadenszahlB = Schadensklasse;
                        ProtokollErgänzung += $"\n Schutzziel Standsicherheit\n";
                        ProtokollErgänzung += $"  vorläufige Einzelschadensklasse: {IntTmp2}\n";
                        ProtokollErgänzung += $"  vorläufige Einzelschadenszahl: {Schadensklasse}\n";
                        if (ZusatzpunkteMap.Count > 0)
                        {
                            ProtokollErgänzung += $"  Zusatzpunkte:\n";
                        }
                        foreach (KeyValuePair<String, Zusatzpunkte> KV in ZusatzpunkteMap)
                        {
                            EinzelschadenszahlB += KV.Value.Standsicherheit;
                            ProtokollErgänzung += $"   {KV.Key}: {KV.Value.Standsicherheit}\n";
                        }
                        ProtokollErgänzung += $"  endgültige Einzelschadenszahl: {EinzelschadenszahlB}\n";
                    }
                    #endregion

                    #region Betriebssicherheit
                    int IntTmp3 = 0;
                    // Same steps again, summing the Betriebssicherheit points of the map.
                    if (!EinzelschadensklasseErmitteln(Schutzziel.Betriebssicherheit, HZ, DefListe, DN, Material, out IntTmp3, out Warnung))
                    {
                        return false;
                    }
                    if (Warnung != "")
                    {
                        ProtokollErgänzung += $"\n {Warnung}\n";
                        ErgebnisAus.Status = ErgebnisStatus.Warnungen;
                    }

                    if (IntTmp3 > 0)
                    {
                        int Schadensklasse = m_SchadensklasseVorläufigMap[IntTmp3];
                        EinzelschadenszahlC = Schadensklasse;
                        ProtokollErgänzung += $"\n Schutzziel Betriebssicherheit\n";
                        ProtokollErgänzung += $"  vorläufige Einzelschadensklasse: {IntTmp3}\n";
                        ProtokollErgänzung += $"  vorläufige Einzelschadenszahl: {Schadensklasse}\n";
                        if (ZusatzpunkteMap.Count > 0)
                        {
                            ProtokollErgänzung += $"  Zusatzpunkte:\n";
                        }
                        foreach (KeyValuePair<String, Zusatzpunkte> KV in ZusatzpunkteMap)
                        {
                            EinzelschadenszahlC += KV.Value.Betriebssicherheit;
                            ProtokollErgänzung += $"   {KV.Key}: {KV.Value.Betriebssicherheit}\n";
                        }
                        ProtokollErgänzung += $"  endgültige Einzelschadenszahl: {EinzelschadenszahlC}\n";
                    }
                    #endregion

                    // The damage counts with the highest of its three final numbers; e.g. 215, 180
                    // and 0 give 215.
                    int EinzelschadenszahlFinal = Math.Max(EinzelschadenszahlA, Math.Max(EinzelschadenszahlB, EinzelschadenszahlC));

                    // A damage whose final number is 0 leaves no trace in the protocol or the
                    // sums.
                    if (EinzelschadenszahlFinal != 0)
                    {
                        AnzahlHZMitSchäden++;
                        hi913_bewert_auto_protokoll += ProtokollErgänzung;
                        hi913_bewert_auto_protokoll += $"\n\n maximale endgültige Einzelschadenszahl: {EinzelschadenszahlFinal}\n";
                        // Number times length: 215 over 3.5 m gives 752.50 for the damage length
                        // number, which is added to the running sum.
                        double Schadenklassenzahl = EinzelschadenszahlFinal * Länge;
                        hi913_bewert_auto_protokoll += $" maximale endgültige Einzelschadenslängenzahl: {Schadenklassenzahl:0.00} ({EinzelschadenszahlFinal:0.00} * {Länge:0.00})\n";

                        Streckenschadenszahl += Schadenklassenzahl;

                        if (EinzelschadenszahlFinal > ObjektzahlVorläufig)
                        {
                            ObjektzahlVorläufig = EinzelschadenszahlFinal;
                        }

                        int Einzelschadenklasse = 0;
                        Schutzzielerfüllt = false;
                        // The final number must fall into a class range; if none fits, the
                        // inspection stops with false before anything is written.
                        foreach (EinzelschadenszahlDefinition ESZ in m_EinzelschadenzahlListe)
                        {
                            if (EinzelschadenszahlFinal >= ESZ.Schadenzahl_von && EinzelschadenszahlFinal <= ESZ.Schadenzahl_bis)
                            {
                                Schutzzielerfüllt = true;
                                Einzelschadenklasse = ESZ.Schadenklasse;
                                break;
                            }
                        }
                        if (Schutzzielerfüllt)
                        {
                            hi913_bewert_auto_protokoll += $" maximale endgültige Einzelschadensklasse: {Einzelschadenklasse}\n";
                        }
                        else
                        {
                            hi913_bewert_auto_protokoll += $" keine Einzelschadensklasse für Einzelschadenszahl: {EinzelschadenszahlFinal} definiert\n";
                            ErgebnisAus.Status = ErgebnisStatus.Fehler;
                            return false;
                        }
                    }
                }
            }
            #endregion

            #region Zustandsbeurteilung
            if (AnzahlHZMitSchäden > 0)
            {
                hi913_bewert_auto_protokoll += "\n\n*---------------------*\n* Zustandsbeurteilung *\n*---------------------*\n";
                hi913_bewert_auto_protokoll += $"vorläufige Objektzahl: {ObjektzahlVorläufig}\n";
                hi913_bewert_auto_protokoll += $"Schadenslängenzahl: {Streckenschadenszahl:0.00}\n";

                double Loc = 0;
                // Ratio of length number to preliminary object number times pipe length: 752.5 /
                // 215 / 50 = 0.07. Up to 0.1 gives 0 points, above 0.5 gives 40, and in between it
                // rises as ratio × 100 − 10, so 0.3 gives 20.
                double SLZ_OZV_HL = Streckenschadenszahl / ObjektzahlVorläufig / HL;
                hi913_bewert_auto_protokoll += $"SLZ ÷ (OZV × HL): {SLZ_OZV_HL:0.00}\n";
                if (SLZ_OZV_HL <= 0.1)
                {
                    Loc = 0;
                }
                else
                if (SLZ_OZV_HL > 0.1 && SLZ_OZV_HL <= 0.5)
                {
                    Loc = SLZ_OZV_HL * 100 - 10;
                }
                else
                {
                    Loc = 40;
                }
                // Math.Round without a mode rounds halves to the even neighbour: Loc 20 gives 20.5
                // and 20, Loc 21 gives 21.5 and 22, Loc 23.7 gives 24.2 and 24, Loc 0 gives 0.
                int ZPSL = Convert.ToInt32(Math.Round(Loc + 0.5, 0));
                hi913_bewert_auto_protokoll += $"Zusatzpunkte SL: {ZPSL}\n";

                // ObjektzahlVorläufig is always a whole number here, so flooring n + 0.5 gives n:
                // 215 gives 215, 214 gives 214. Adding ZPSL 4 turns 215 into 219.
                Objektzahl = Convert.ToInt32(Math.Floor(ObjektzahlVorläufig + 0.5)) + ZPSL;
                hi913_bewert_auto_protokoll += $"endgültige Objektzahl: {Objektzahl}\n";

                int Objektklasse = 0;
                // Bands of one hundred map to classes 1 to 4; every other value, 400 and above as
                // well as below 10, falls into class 5. Example: 219 gives class 3.
                if (Objektzahl >= 10 && Objektzahl <= 99)
                {
                    Objektklasse = 1;
                }
                else if (Objektzahl >= 100 && Objektzahl <= 199)
                {
                    Objektklasse = 2;
                }
                else if (Objektzahl >= 200 && Objektzahl <= 299)
                {
                    Objektklasse = 3;
                }
                else if (Objektzahl >= 300 && Objektzahl <= 399)
                {
                    Objektklasse = 4;
                }
                else
                {
                    Objektklasse = 5;
                }
                hi913_bewert_auto_protokoll += $"endgültige Objektklasse: {Objektklasse}\n";
                ErgebnisAus.Isybau_Objektklasse = Objektklasse;
            }
            else
            {
                // With no rated damage, class and number are 0 and the state is reset to ok,
                // overriding earlier warnings such as an unknown material.
                hi913_bewert_auto_protokoll += "keine Schäden gefunden\nendgültige Objektzahl: 0\n";
                ErgebnisAus.Isybau_Objektklasse = 0;
                ErgebnisAus.Status = ErgebnisStatus.ok;
            }
            #endregion

            #region Ergebnis in Tabelle t_si_haltungsinspektionen schreiben
            try
            {
                // The status is stored as the enum name, e.g. 'Warnungen'.
                m_CmdErgebnisSchreiben.Parameters["hi910_bewert_auto_klasse"].Value = ErgebnisAus.Isybau_Objektklasse;
                m_CmdErgebnisSchreiben.Parameters["hi918_bewert_auto_objektzahl"].Value = Objektzahl;
                m_CmdErgebnisSchreiben.Parameters["hi912_bewert_auto_status"].Value = ErgebnisAus.Status.ToString();
                m_CmdErgebnisSchreiben.Parameters["hi913_bewert_auto_protokoll"].Value = hi913_bewert_auto_protokoll;
                m_CmdErgebnisSchreiben.Parameters["id_guid"].Value = InspIdEin;
                // Each inspection is updated on its own with no transaction opened here, so
                // inspections handled before a later failure keep their new values.
                m_CmdErgebnisSchreiben.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex);
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Aufrufen
        /// </summary>
        /// <returns></returns>
        public bool Ausfuehren()
        {
            // Picks the mode from the input lists, with the batch list taking precedence, before
            // Init, which needs the mode to find Parameter.mdb. The progress bar is sized to the
            // number of batch entries.
            if (m_InspInfoListe.Count > 0)
            {
                m_ModusAusführung = ModusAusführung.Stapelbetrieb;
                if (m_StapelProgressBar != null)
                {
                    m_StapelProgressBar.Visible = true;
                    m_StapelProgressBar.Minimum = 0;
                    m_StapelProgressBar.Maximum = m_InspInfoListe.Count;
                    m_StapelProgressBar.Value = 0;
                }
            }
            else if (m_InspIdListe.Count > 0)
            {
                m_ModusAusführung = ModusAusführung.ExternerAufruf;
            }
            else
            {
                m_ModusAusführung = ModusAusführung.Sonderfunktion;
            }

            // Init runs once per call, and every lookup and command used below comes from it.
            if (!Init())
            {
                return false;
            }

            //-- Sonderfunktion: erstellen Inspektionsliste vom Datagrid
            if (m_ModusAusführung == ModusAusführung.Sonderfunktion)
            {
                string Bezeichnung = "ID_GUID";
                // In Sonderfunktion the ids come from the selected grid rows. Both columns must
                // exist, and every selected row must have an exchange format containing Isybau,
                // otherwise the run stops before any inspection is rated.
                int SpaltenIndexGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, Bezeichnung, true);
                if (SpaltenIndexGuid == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen($"kann Spalte '{Bezeichnung}' nicht finden!");
                    return false;
                }

                Bezeichnung = "Austauschformat";
                int SpaltenIndexAustauschformat = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, Bezeichnung, true);
                if (SpaltenIndexAustauschformat == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen($"kann Spalte '{Bezeichnung}' nicht finden!");
                    return false;
                }

                foreach (DataGridViewRow R in m_FormHaupt.m_DataGrid.SelectedRows)
                {
                    if (!Regex.IsMatch(R.Cells[SpaltenIndexAustauschformat].Value.ToString(), "Isybau", RegexOptions.IgnoreCase))
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Auswahl enthält Inspektionen, die nicht im Isybau-Format vorliegen");
                        return false;
                    }

                    // Ids are appended to m_InspIdListe, which the finally block also uses to
                    // reposition the grid.
                    m_InspIdListe.Add(R.Cells[SpaltenIndexGuid].Value.ToString());
                }
            }
            //---

            try
            {
                if (m_ModusAusführung == ModusAusführung.Sonderfunktion)
                {
                    // A wait form is shown only in Sonderfunktion; the finally block closes it
                    // again even when classification fails.
                    m_FormHaupt.SplashScreenManager.ShowWaitForm();
                    m_FormHaupt.SplashScreenManager.SetWaitFormCaption("Klassifiziere nach Isybau");
                    m_FormHaupt.SplashScreenManager.SetWaitFormDescription(string.Empty);
                }

                if (m_ModusAusführung == ModusAusführung.Sonderfunktion || m_ModusAusführung == ModusAusführung.ExternerAufruf)
                {
                    // The first inspection that fails ends the loop with false; inspections
                    // handled before it are already written.
                    foreach (string IdGuid in m_InspIdListe)
                    {
                        Ergebnis E = new Ergebnis();

                        if (!InspektionKlassifizieren(IdGuid, out E))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    foreach (SInspInfo I in m_InspInfoListe)
                    {
                        if (m_StapelLabel != null)
                        {
                            m_StapelLabel.Text = $"{I.ObjektTyp}: {I.Nummer}";
                        }
                        if (m_StapelProgressBar != null)
                        {
                            // The bar is advanced before the inspection runs, and DoEvents lets
                            // label and bar repaint during the loop.
                            m_StapelProgressBar.Value++;
                        }
                        Application.DoEvents();

                        Ergebnis E = new Ergebnis();

                        if (!InspektionKlassifizieren(I.IdGuid, out E))
                        {
                            return false;
                        }
                    }

                  }
            }
            finally
            {
                if (m_ModusAusführung == ModusAusführung.Sonderfunktion && (m_FormHaupt.SplashScreenManager != null && m_FormHaupt.SplashScreenManager.IsSplashFormVisible))
                {
                    m_FormHaupt.SplashScreenManager.CloseWaitForm();
                }

                // The grid is refilled from the database and positioned on the last selected id,
                // also after a failure.
                if (m_ModusAusführung == ModusAusführung.Sonderfunktion && m_InspIdListe.Count > 0)
                {
                    //-- DataGrid (über die reale DB) neu auffüllen; Cursor im Grid auf der letzten Inspektion positionieren
                    m_FormHaupt.DataGridFuellen(m_InspIdListe.Last(), true);
                }
            }
            return true;
        }

        #region IDisposable
        /// <summary>
        /// Schließt noch offene externe Resourcen, die Erledigung erfolgt durch GC.
        /// </summary>
        private void Schliessen()
        {
            // Disposes the SQLite connection, the three commands, the main database object and the
            // parameter connection, swallowing any exception. The null-conditional calls cover
            // commands that Init never created.
            try
            {
                m_DbSQLiteMemory?.Dispose();
                m_CmdHaltungInfo?.Dispose();
                m_CmdHZLesen?.Dispose();
                m_CmdErgebnisSchreiben?.Dispose();
                m_DB?.Dispose();
                m_DbPara?.Dispose();
            }
            catch { }
        }
        private bool _disposed = false;
        /// <summary>
        /// Schließt noch offene externe Resourcen, die Erledigung erfolgt durch GC.
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless; on the finalizer path it is only set
            // and managed objects are left to their own finalizers.
            if (!_disposed)
            {
                if (disposing)
                {
                    Schliessen();
                }
                _disposed = true;
            }
        }

        #region Dispose Pattern implementation
        public void Dispose()
        {
            // The finalizer is suppressed because Schliessen has already run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Finalizer für Garbage Collector
        /// </summary>
        ~HaltungenKlassifizieren()
        {
            Dispose(false);
        }
        #endregion
        #endregion

        /// <summary>
        /// Datenstruktur für Schutzziele...
        /// </summary>
        private enum Schutzziel { Dichtheit, Standsicherheit, Betriebssicherheit };

        /// <summary>
        /// Batch input entry: IdGuid selects the inspection, while ObjektTyp and Nummer are only
        /// shown in the status label.
        /// </summary>
        public class SInspInfo
        {
            public string ObjektTyp;
            public string Nummer;
            public string IdGuid;
        }

        /// <summary>
        /// Datenstruktur für Einzelschadensklasse
        /// </summary>
        private class Einzelschadensklasse
        {
            public int Klasse;
            /// <summary>
            /// A complete SELECT statement yielding 1 or 0, with a lowercase x where Q1 goes;
            /// pauschal conditions contain no x.
            /// </summary>
            public string Bedingung;
        }

        /// <summary>
        /// Datenstruktur für Einzelschadensklasse aus IsysbauKlassifizierung-Tabelle: t_kanal_klass_isy_es
        /// </summary>
        private class EinzelschadensklassenDefinition
        {
            public string Hauptkode;
            public string Ch1;
            public string Ch2;
            /// <summary>
            /// One letter D, S or B, compared with the requested goal.
            /// </summary>
            public string Schutzziel;
            /// <summary>
            /// Stiffness text used as a regular expression; empty means any material.
            /// </summary>
            public string Steifigkeit;
            /// <summary>
            /// After Init this holds the SQL template with DN as placeholder, not the raw width
            /// text; empty means no width restriction.
            /// </summary>
            public string Nennweite;
            public List<Einzelschadensklasse> EinzelschadenklasseListe = new List<Einzelschadensklasse>();
        }

        /// <summary>
        /// Datenstruktur für vorläufige Einzelschaden aus IsysbauKlassifizierung-Tabelle: t_kanal_klass_isy_esk
        /// </summary>
        private class EinzelschadenszahlDefinition
        {
            /// <summary>
            /// Inclusive bounds of a final single damage number range.
            /// </summary>
            public int Schadenzahl_von;
            public int Schadenzahl_bis;
            public int Schadenklasse;
        }

        /// <summary>
        /// Datenstruktur für Randbedingung aus IsysbauKlassifizierung-Tabelle: t_kanal_klass_isy_rb
        /// </summary>
        private class RandbedingungDefinition
        {
            public string Randbedingung;
            public string kriterium;
            public string schutzziel;
            /// <summary>
            /// Points for the goal named by the schutzziel letter.
            /// </summary>
            public int zusatzpunkte;
        }

        private class SchadenszahlVorläufigDefinition
        {
            public int SchadensklasseVorläufig;
            public int SchadenszahlVorläufig;
        }

        private class KanalnutzungDefinition
        {
            public string ck_kanalnutzung;
            public string isy_kanalnutzung;
            /// <summary>
            /// Any non-empty text marks the usage as carrying water-hazardous substances and adds
            /// the Abwasserart points.
            /// </summary>
            public string isy_wassergefaehrd_stoffe;
        }

        private class IsybauRandbedingung
        {
            public string Randbedingung;
            /// <summary>
            /// Only kriterium is used when looking up the points.
            /// </summary>
            public string kriterium;
        }

        /// <summary>
        /// Datenstruktur für unbekannte Randbedingung aus Tabelle: t_si_klass_isy_rb_unbekannt
        /// </summary>
        private class RandbedingungUnbekannt
        {
            public string randbedingung;
            /// <summary>
            /// Point texts; empty counts as 0, any other text goes through Convert.ToInt32.
            /// </summary>
            public string zusatzpkte_dichtheit;
            public string zusatzpkte_standsich;
            public string zusatzpkte_betriebsich;
            public string hinweis;
        }

        /// <summary>
        /// Datenstruktur für HI-Datensatzinfo
        /// </summary>
        private class HaltungInfo
        {
            public string insp_profilhoehe;
            /// <summary>
            /// Profile width as text, converted to the width DN when not empty.
            /// </summary>
            public string insp_profilbreite;
            public string insp_profilart;
            public string insp_material;

            public string ck_bodenart;
            /// <summary>
            /// Key looked up in the condition mapping; empty for Leitungen, whose site fields come
            /// from the query as NULL.
            /// </summary>
            public string ck_bodenart_schluessel;
            public string isy_bodenart;

            public string ck_grundwasserabstand;
            public string ck_grundwasserabstand_key;
            public string isy_grundwasserabstand;

            public string ck_wasserschutzzone;
            public string ck_wasserschutzzone_schluessel;
            public string isy_wasserschutzzone;

            public string ck_kanalnutzung;
            public string insp_richtung;
            public string insp_datum;
            public string insp_objektart;
            public string Halt_Leit_Nr;
        }

        /// <summary>
        /// Datenstruktur für Zusatzpunkte für Dichtheit, Standsicherheit, Betriebssicherheit
        /// </summary>
        private class Zusatzpunkte
        {
            /// <summary>
            /// Extra points per goal; shared instances such as the position sets are stored by
            /// reference in the per-inspection map.
            /// </summary>
            public int Dichtheit;
            public int Standsicherheit;
            public int Betriebssicherheit;
        }

        /// <summary>
        /// Datenstruktur für HZ-Datensatz
        /// </summary>
        private class HZInfo
        {
            public double Station;
            public string Hauptkode;
            public string Ch1;
            public string Ch2;
            /// <summary>
            /// Quantity text as read; a decimal comma is converted to a point before parsing and
            /// substitution.
            /// </summary>
            public string Q1;
            public string Q2;
            public string HZ_Beschreibung;
            /// <summary>
            /// Clock positions as text; an empty Uhr_von means the whole circumference, an empty
            /// Uhr_bis means a single hour.
            /// </summary>
            public string Uhr_von;
            public string Uhr_bis;
            /// <summary>
            /// R or G for the whole pipe; any other non-empty value is a stretch mark matched
            /// together with the running number.
            /// </summary>
            public string Streckenschaden;
            public string Streckenschaden_LfdNr;
            public string Verbindung;
            public string Bemerkung;
        }

        /// <summary>
        /// Datenstruktur für Ergebnis (OK, evtl Warnungen, Fehler)
        /// </summary>
        private class Ergebnis
        {
            public ErgebnisStatus Status;
            /// <summary>
            /// Stays -1 until InspektionKlassifizieren sets a class, which is 0 when no damage was
            /// rated.
            /// </summary>
            public int Isybau_Objektklasse = -1;
        }
    }
}
