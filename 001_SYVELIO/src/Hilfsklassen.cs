/*
 * Helpers for a desktop tool: a polyline type measures length, finds the point and direction at a
 * station, and projects points onto it to get station and offset. Message boxes and a file log
 * read an encrypted setting from the executable's config and decrypt it, then mask or remove that
 * value from the text they show or write. Other classes check command-line arguments against
 * declared parameters, track a 2D bounding box, read and write INI files through kernel32, look up
 * an OLE DB provider name once and cache it, and walk every item of a PropertyGrid.
 * Protokollierung collects Ereignis entries and later writes them as an indented text protocol,
 * plus a separate file holding only the errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.Data.SQLite;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Runtime.InteropServices;

namespace SYVELIO
{
    /// <summary>
    /// Ordered list of Komplex points forming a polyline; a station is the distance along the line
    /// from the first point, summed over the segments in list order.
    /// </summary>
    public class Punktfolge
    {
        /// <summary>
        /// List order defines the line and every station, so insertion order matters; the list is
        /// public, so callers may also add or change points directly.
        /// </summary>
        public List<Komplex> m_PunktFeld = new List<Komplex>();

        /// <summary>
        /// Returns the point at a given station; this method expects at least one point. Stations
        /// within 0.0001 of the start, including negative ones, snap to the first point, and
        /// stations within 0.0001 of the total length snap to the last. Otherwise it sums segment
        /// lengths until the sum first passes the station. It then hands the segment end, its start
        /// and the overshoot to Geometrie.KleinPunkt. Example: points (0,0),(10,0),(10,10) and
        /// station 15: the sum reaches 10, then 20, so the overshoot 20-15=5 is measured from
        /// (10,10).
        /// </summary>
        public bool KleinPunkt(double StPEin, out Komplex ZAus)
        {
            Int32 i;
            double St = 0;
            // Gives the out value a default, so a call that returns false still hands back a
            // defined value.
            ZAus = new Komplex(); // 27.3.2016

            double UmringsLaenge = Laenge();
            if (StPEin <= 0.0001)
            {
                ZAus = m_PunktFeld[0];
                return true;
            }
            else if (StPEin > UmringsLaenge - 0.0001 && StPEin < UmringsLaenge + 0.0001)
            {
                ZAus = m_PunktFeld[m_PunktFeld.Count - 1];
                return true;
            }
            // The test is strictly greater, so a station that lands exactly on an inner vertex
            // goes to the next segment with the whole segment length as overshoot. Example:
            // station 10 above gives sum 20 and overshoot 10 on the second segment.
            for (i = 0; i < m_PunktFeld.Count - 1; i++)
            {
                Komplex Z1 = m_PunktFeld[i];
                Komplex Z2 = m_PunktFeld[i + 1];
                St += Komplex.Abs(Z1 - Z2);
                if (St > StPEin) // 27.3.2016
                {
                    ZAus = Geometrie.KleinPunkt(Z2, Z1, (St - StPEin), 0);
                    return true;
                }
            }
            // Reached only when the station lies beyond the total length plus the 0.0001
            // tolerance.
            return false;
        }

        public void Hinzu(Komplex ZEin)
        {
            m_PunktFeld.Add(ZEin);
        }

        public void Hinzu(List<Komplex> PunktFeldEin)
        {
            m_PunktFeld.AddRange(PunktFeldEin);
        }

        /// <summary>
        /// Sums the distances between neighbouring points; with zero or one point the result is 0.
        /// ZLast is only read after the first pass has set it.
        /// </summary>
        public double Laenge()
        {
            double ptStrecke = 0;
            Komplex Z;
            Komplex ZLast = new Komplex();
            for (Int32 i = 0; i < m_PunktFeld.Count; i++)
            {
                Z = m_PunktFeld[i];

                if (i > 0) // nur sinnvoll wenn mindedstens 2 Punkte im Array sind
                {
                    ptStrecke += Komplex.Abs(Z - ZLast);
                }
                ZLast = Z;
            }

            return ptStrecke;
        }

        /// <summary>
        /// Returns false only for an empty list. A perpendicular foot found by Station wins
        /// outright; the nearest vertex is used only when no segment accepts a foot, and the two
        /// distances are not compared.
        /// </summary>
        public bool MinimalerAbstand(Komplex ZEin, out double AbstandAus)
        {
            AbstandAus = 0;
            if (m_PunktFeld.Count() == 0)
            {
                return false;
            }
            double Angle;
            if (Station(ZEin, out Angle, out AbstandAus))
            {
                AbstandAus = Math.Abs(AbstandAus);
                return true;
            }
            // der Geometrische Abstand zum kürzesten Eckpunkt der Folge ist gefragt
            double ptAbstandDelta = 99999999.0;
            foreach (Komplex Z in m_PunktFeld)
            {
                if (Komplex.Abs(Z - ZEin) < ptAbstandDelta)
                {
                    ptAbstandDelta = Komplex.Abs(Z - ZEin);
                }
            }
            AbstandAus = ptAbstandDelta;
            return true;
        }

        /// <summary>
        /// Needs at least two points. Besides the distance, it returns the nearest point and
        /// whether that point lies inside the line (true) or at one of its two ends (false).
        /// </summary>
        public bool MinimalerAbstand(Komplex ZEin, out double AbstandAus, out Komplex ZNextAus, out bool ZNextInKanteAus)
        {
            // mit ztNext wird der am nächsten gelegene Projektionspunkt/Eckpunkt auf der Polylinie zurückgegeben

            AbstandAus = 0;
            ZNextAus = new Komplex();
            ZNextInKanteAus = false;
            if (m_PunktFeld.Count() < 2)
            {
                return false;
            }        // mindestens zwei Punkte sind nötig
            double St;
            double V;
            // ermittle ob Punkt in Liniendefinierter Kante liegt
            if (Station(ZEin, out St, out V))
            {
                AbstandAus = Math.Abs(V);
                Komplex NächsterPunkt;
                // The bool result of KleinPunkt is ignored here; the two branches below can still
                // replace the point.
                KleinPunkt(St, out NächsterPunkt);
                ZNextAus = NächsterPunkt;
                // Feet within 1 unit of either end are snapped to that end vertex and count as not
                // inside. Example: total length 20, St 0.4 gives the first point, St 19.5 (greater
                // than 19) gives the last.
                if (St < 1)
                {
                    ZNextAus = m_PunktFeld[0]; // erster Punkt der Polylinie
                    ZNextInKanteAus = false;
                }
                else if (St > Laenge() - 1)
                {
                    ZNextAus = m_PunktFeld[m_PunktFeld.Count - 1]; // letzer Punkt der Polylinie
                    ZNextInKanteAus = false;
                }
                else
                {
                    ZNextInKanteAus = true;
                }
                return true;
            }

            // der Geometrische Abstand zum kürzesten Eckpunkt der Folge ist gefragt
            double ptAbstandDelta = 99999999.0;
            // Sentinel index; it stays 999999 only if no vertex comes closer than the distance
            // sentinel.
            int Index = 999999;
            for (Int32 i = 0; i < m_PunktFeld.Count; i++)
            {
                Komplex Z = m_PunktFeld[i];
                if (Komplex.Abs(Z - ZEin) < ptAbstandDelta)
                {
                    ptAbstandDelta = Komplex.Abs(Z - ZEin);
                    Index = i;
                    ZNextAus = Z;
                }
            }
            AbstandAus = ptAbstandDelta;
            // A nearest vertex at either end counts as not inside; any inner vertex counts as
            // inside.
            if (Index == 0 || Index == (m_PunktFeld.Count - 1))
            {
                ZNextInKanteAus = false;
            }
            else
            {
                ZNextInKanteAus = true;
            }
            return true;
        }

        /// <summary>
        /// Projects ZEin onto every segment for which Geometrie.PunktAufGeradeAbloten succeeds. It
        /// keeps the result with the smallest absolute offset, and on ties (strict &lt;) the
        /// earlier segment. HStat is local to the segment, so StrStg, the length of all earlier
        /// segments, is added to it. Example: points (0,0),(10,0),(10,10) with a foot at HStat 3 on
        /// the second segment gives station 13. The offset keeps its sign; callers take Math.Abs
        /// where they need a distance.
        /// </summary>
        public bool Station(Komplex ZEin, out double StAus, out double VAus)
        {
            // Liefert den nächstgelegen Abstand von dem Anfang der Line-Felds -- neu 27.3.2016

            StAus = VAus = 0;
            Komplex Z;
            Komplex ZLast = new Komplex();
            double HStat = 0.0;
            double HAbst = 0.0;
            double StrStg = 0.0;
            double ptDelta = 99999999.0;
            Komplex ptErg = new Komplex();
            bool Erfolg = false;
            for (Int32 i = 0; i < m_PunktFeld.Count; i++)
            {
                Z = m_PunktFeld[i];

                if (i > 0) // nur sinnvoll wenn mindedstens 2 Punkte im Array sind
                {
                    if (
                       Geometrie.PunktAufGeradeAbloten(ZLast, Z, ZEin, ref HStat, ref HAbst, true)
                       )
                    {
                        if (Math.Abs(HAbst) < ptDelta)
                        {
                            ptDelta = Math.Abs(HAbst);
                            // The Komplex serves only as a pair: the real part holds the station
                            // and the imaginary part holds the signed offset.
                            ptErg = new Komplex((StrStg + HStat), HAbst);
                            Erfolg = true;
                        }
                    }
                    // StrStg grows only after the test, so during the test it holds the start
                    // station of the current segment.
                    StrStg += Komplex.Abs(Z - ZLast);
                }
                ZLast = Z;
            }
            if (Erfolg)
            {
                StAus = ptErg.Real;
                VAus = ptErg.Imag;
            }

            return Erfolg;
        }

        /// <summary>
        /// Estimates the direction from two points 0.001 apart. It looks ahead first and, if that
        /// fails, looks back, keeping the same sense of travel. Example: at station = length, the
        /// point ahead lies beyond length+0.0001, so KleinPunkt fails, and the point behind gives
        /// Arg(Z - Z2).
        /// </summary>
        public bool RiWi(double StationEin, out double RiWiAus)
        {
            // Ergibt den Bewegungswinkel [in rad] am Ort der Station Sp (in [m])

            RiWiAus = 0;
            Komplex Z;
            if (!KleinPunkt(StationEin, out Z))
            {
                return false;
            } // end if
            Komplex Z2;
            if (KleinPunkt(StationEin + 0.001, out Z2))
            {
                RiWiAus = Komplex.Arg(Z2 - Z);
                return true;
            } // end if
            if (KleinPunkt(StationEin - 0.001, out Z2))
            {
                RiWiAus = Komplex.Arg(Z - Z2);
                return true;
            } // end if Minus
            return false;
        }
    }

    /// <summary>
    /// Static message-box helpers; the window title is the calling assembly's name unless one is
    /// passed in.
    /// </summary>
    public class MeldungsFenster
    {

        /// <summary>
        /// Static initializers run in textual order, so the path must come before the config read,
        /// and the config read before the decryption. An exception in any of them surfaces on first
        /// use of the class as a TypeInitializationException.
        /// </summary>
        private static string _programmPfad = Assembly.GetExecutingAssembly().Location;

        /// <summary>
        /// Reads the setting PasswortParameterMdb from the config file of the executing assembly.
        /// </summary>
        private static string _verschluesselt = ConfigurationManager.OpenExeConfiguration(_programmPfad).AppSettings.Settings["PasswortParameterMdb"].Value;

        /// <summary>
        /// Holds the decrypted value; most of the Zeigen methods replace it with *** before showing
        /// any text.
        /// </summary>
        private static string m_Pw = StringVerschluesselung.TripleDes.Decrypt(_verschluesselt);


        /// <summary>
        /// A null or empty message is replaced by a fixed German fallback text before masking.
        /// </summary>
        public static void Zeigen(string Meldung)
        {
            if (string.IsNullOrEmpty(Meldung))
            {
                Meldung = "unbekannter Fehler!";
            }

            MessageBox.Show(Meldung.Replace(m_Pw, "***"), Assembly.GetCallingAssembly().GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Shows the message and stack trace separated by a blank line, with each part masked on
        /// its own.
        /// </summary>
        public static void Zeigen(System.Exception ex)
        {
            MessageBox.Show(ex.Message.Replace(m_Pw, "***") + "\n\n" + ex.StackTrace.Replace(m_Pw, "***"), Assembly.GetCallingAssembly().GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public static void Zeigen(string Meldung, string Titel)
        {
            MessageBox.Show(Meldung.Replace(m_Pw, "***"), Titel, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// A null exception adds nothing after the separator line, because exe?.ToString() yields
        /// null and string concatenation treats null as empty.
        /// </summary>
        public static void ZeigeFehler(string Meldung, System.Exception exe)
        {
            // The text and exception are shown with the password masked.
            MessageBox.Show((Meldung + "\n------------------\n" + exe?.ToString()).Replace(m_Pw, "***"), Assembly.GetCallingAssembly().GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Masks first and then forwards, so the masked text reaches the invoke check below.
        /// </summary>
        public static void ZeigeIgnorierbarenFehler(string Meldung, System.Exception exe)
        {
            Meldung = (Meldung + "\n------------------\n" + exe?.ToString()).Replace(m_Pw, "***");
            ZeigeWennNichtGestartetPerInvoke(Meldung);
        }

        /// <summary>
        /// Shows the box only when Allgemein.GestartetPerInvoke() returns false; this method and
        /// Zeigen(string, bool) pass their text on without masking.
        /// </summary>
        public static void ZeigeWennNichtGestartetPerInvoke(string Meldung)
        {
            if (!Allgemein.GestartetPerInvoke())
                MessageBox.Show(Meldung, Assembly.GetCallingAssembly().GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// With stumm true nothing is shown; otherwise the text is displayed unchanged.
        /// </summary>
        public static void Zeigen(string Meldung, bool stumm)
        {
            if (stumm)
            {
                return;
            }

            MessageBox.Show(Meldung, Assembly.GetCallingAssembly().GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    /// <summary>
    /// Holds declared parameters and the messages from the last check; Prüfen must run before
    /// HoleParaIndex returns meaningful indexes.
    /// </summary>
    public class Programmparameter
    {
        private List<Einzelparameter> _einzelprogParas = new List<Einzelparameter>();
        private List<Protokollierung.Ereignis> _meldungsliste = new List<Protokollierung.Ereignis>();

        #region Eigenschaften
        public List<Einzelparameter> EinzelprogParas
        {
            get => _einzelprogParas; internal set => _einzelprogParas = value;
        }

        public List<Protokollierung.Ereignis> Meldungsliste
        {
            get => _meldungsliste; internal set => _meldungsliste = value;
        }
        #endregion

        /// <summary>
        /// Returns false for an empty array, or at the first required parameter that is missing;
        /// later parameters then keep their old Index. For each name found, "F" means a value
        /// follows, so Index points one past the name; any other marker points at the name itself.
        /// Example: args {"-a","x","-b"}, with "-a" as F and "-b" alone, gives Index 1 and 2. If a
        /// name occurs twice, the last occurrence wins. An F name given as the last argument gets
        /// Index = argus.Length.
        /// </summary>
        public bool Prüfen(string[] argus)
        {
            // The message list is replaced on every call, so messages from an earlier check are
            // dropped.
            _meldungsliste = new List<Protokollierung.Ereignis>();
            if (argus.Length == 0)
            {
                _meldungsliste.Add(new Protokollierung.Ereignis(true, "Fehler! Dem Mail-Programm wurden keine Parameter übergeben!", false, true, 1));
                return false;
            }
            foreach (var ParaNi in EinzelprogParas)
            {
                if (!argus.Contains(ParaNi.Name) && ParaNi.MussOderKannFeld == true)
                {
                    _meldungsliste.Add(new Protokollierung.Ereignis(true, "Fehler! " + ParaNi.FehlermeldungWennsfehlt, false, true, 1));
                    return false;
                }
                int count = 0;
                foreach (string argu in argus)
                {
                    if (argu == ParaNi.Name)
                    {
                        if (ParaNi.ParameterFolgtOderAlleinstehend == "F")
                        {
                            ParaNi.Index = count + 1;
                        }
                        else
                        {
                            // Index is never reset here, so an optional parameter that is absent
                            // keeps its earlier value, initially -1.
                            ParaNi.Index = count;
                        }
                    }
                    count++;
                }

            }
            return true;
        }

        /// <summary>
        /// Returns -1 when no parameter has this name, because First throws and the catch turns
        /// that into -1. A declared but unfound parameter also returns its own Index, which may be
        /// -1.
        /// </summary>
        public int HoleParaIndex(string Paraname)
        {
            try
            {
                return EinzelprogParas.Where(x => x.Name == Paraname).First().Index;
            }
            catch
            {
                return -1;
            }
        }

        public class Einzelparameter
        {
            /// <summary>
            /// Index starts at -1 and is set only by Prüfen when the name appears among the
            /// arguments.
            /// </summary>
            public Einzelparameter(string name, bool Muss_Oder_Kann_Feld, string Para_F_olgtoder_A_lleinstehend, string fehlermeldung)
            {
                Name = name;
                FehlermeldungWennsfehlt = fehlermeldung;
                ParameterFolgtOderAlleinstehend = Para_F_olgtoder_A_lleinstehend;
                MussOderKannFeld = Muss_Oder_Kann_Feld;
                Index = -1;
            }

            public string Name { get; set; }
            public string FehlermeldungWennsfehlt { get; set; }
            public int Index { get; set; }
            public string ParameterFolgtOderAlleinstehend { get; set; }
            public bool MussOderKannFeld { get; set; }
        }
    }

    /// <summary>
    /// Axis-aligned bounding box built point by point; the two corners are updated on each axis
    /// separately.
    /// </summary>
    public class PunktMinMax
    {
        private Punkt m_Plu;
        private Punkt m_Pro;

        /// <summary>
        /// Starts with inverted extremes (min at +99999999, max at -99999999), so the first point
        /// sets both corners. Before any point is added, the lower-left corner lies above and to
        /// the right of the upper-right corner.
        /// </summary>
        public PunktMinMax()
        {
            m_Plu = new Punkt(99999999.0, 99999999.0);
            m_Pro = new Punkt(-99999999.0, -99999999.0);
        } // end of Sub New

        public void NeuerPunkt(Punkt P)
        {
            if (P.x < m_Plu.x) { m_Plu.x = P.x; }

            if (P.x > m_Pro.x) { m_Pro.x = P.x; }

            if (P.y < m_Plu.y) { m_Plu.y = P.y; }

            if (P.y > m_Pro.y) { m_Pro.y = P.y; }
        } // end of Sub NeuerPunkt

        /// <summary>
        /// Converts X and Y into a Punkt and reuses the Punkt overload.
        /// </summary>
        public void NeuerPunkt(Komplex P)
        {
            Punkt Q = new Punkt(P.X, P.Y);
            NeuerPunkt(Q);
        } // end of Sub NeuerPunkt

        public Punkt PunktLinksUnten
        {
            get
            {
                return m_Plu;
            }
        }
        public Punkt PunktRechtsOben
        {
            get
            {
                return m_Pro;
            }
        }
    } // end of Class PunktMinMax

    /// <summary>
    /// Thin wrapper over the Win32 private-profile functions for one INI file path.
    /// </summary>
    public class IniFile
    {
        public string m_IniPfad;
        //INI Ini_Zugriff_Declaration
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        //INI CreateINIFile
        public IniFile(string IniPfad)
        {
            m_IniPfad = IniPfad;
        }

        //INI IniReadValue
        public string IniReadValue(string Section, string Key, string Default)
        {
            System.Text.StringBuilder temp = new System.Text.StringBuilder(1024);
            // The size passed is 1024, matching the builder's capacity. A missing key
            // and an empty value both come back as an empty buffer, so both return Default.
            int i = GetPrivateProfileString(Section, Key, string.Empty, temp, 1024, m_IniPfad);
            if (temp.Length > 0)
            {
                return temp.ToString();
            }
            else
            {
                return Default;
            }
        } // end of Private Function IniReadValue

        //INI IniWriteValue
        public void IniWriteValue(string Section, string Key, string Value)
        {
            // The return value of the Win32 call is discarded, so a failed write goes unnoticed.
            WritePrivateProfileString(Section, Key, Value, m_IniPfad);
        } // end of Private Function IniWriteValue
    } // end of Class IniFile

    /// <summary>
    /// Finds an installed OLE DB provider by name pattern and caches the first successful result
    /// for the whole process.
    /// </summary>
    public class OleDbDienste
    {
        private static string m_providerName;
        private static bool m_providerNameGesetzt;

        #region *** ProviderName holen ***
        /// <summary>
        /// funktioniert bis Access 2016
        /// </summary>
        /// <param name="ProviderNameAus"></param>
        /// <returns></returns>
        public static bool GibJetOleDbProvider(out string ProviderNameAus)
        {
            // Tries the first pattern and falls back to the second only if the first finds
            // nothing. On success it returns the name prefixed with "Provider=", ready for a
            // connection string.
            string providername = string.Empty;
            ProviderNameAus = string.Empty;
            if (!GibOleDbProvider("^Microsoft.ACE.OLEDB.", out providername))
            {
                GibOleDbProvider("^Microsoft.Jet.OLEDB.", out providername);
            }
            if (providername != string.Empty)
            {
                ProviderNameAus = "Provider=" + providername;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Once any lookup has succeeded, every later call returns the cached name whatever pattern
        /// it is given. Otherwise it lists the provider names from the enumerator's SOURCES_NAME
        /// column that match the pattern, ignoring case.
        /// </summary>
        public static bool GibOleDbProvider(string ProviderNamenMusterEin, out string ProviderNameAus)
        {
            // ProviderNamenMusterEin z.B. "^Microsoft.Jet.OLEDB." oder "^Microsoft.ACE.OLEDB."
            if (m_providerNameGesetzt)
            {
                ProviderNameAus = m_providerName;
                return true;
            }
            List<string> Liste = new List<string>();
            ProviderNameAus = string.Empty;
            OleDbEnumerator oEnum = new OleDbEnumerator();
            foreach (DataRow dr in oEnum.GetElements().Rows)
            {
                string Anbieter = dr["SOURCES_NAME"].ToString();
                if (Regex.IsMatch(Anbieter, ProviderNamenMusterEin, RegexOptions.IgnoreCase))
                {
                    Liste.Add(Anbieter);
                }
            }
            if (Liste.Count > 0)
            {
                // Sorts the names as strings and takes the last. Example: names ending in 12.0 and
                // 16.0 give the 16.0 one.
                Liste.Sort();
                ProviderNameAus = Liste[Liste.Count - 1];
                m_providerName = ProviderNameAus;
                m_providerNameGesetzt = true;
                return true;
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Text log writing to a single StreamWriter; entries are filtered by the level chosen when the
    /// log is built.
    /// </summary>
    public class Log
    {
        private static string _programmPfad = Assembly.GetExecutingAssembly().Location;

        /// <summary>
        /// Read once per type from the exe config; each instance decrypts it again into m_Pw.
        /// </summary>
        private static string _verschluesselt = ConfigurationManager.OpenExeConfiguration(_programmPfad).AppSettings.Settings["PasswortParameterMdb"].Value;
        private StreamWriter m_Log;
        private string m_Pw = StringVerschluesselung.TripleDes.Decrypt(_verschluesselt);

        public string m_LogDateiPfad;

        public Stufe m_LogStufe;


        public Log()
        {
            m_LogDateiPfad = string.Empty;
            m_Log = null;
            m_LogStufe = Stufe.Information;
        }

        /// <summary>
        /// An empty path or a file that cannot be opened leaves no writer and an empty path, so
        /// Eintrag later returns false. new StreamWriter(path) overwrites an existing file and
        /// writes UTF-8.
        /// </summary>
        public Log(string LogDateiPfad)
        {
            m_LogStufe = Stufe.Information;
            if (!string.IsNullOrEmpty(LogDateiPfad))
            {
                m_LogDateiPfad = LogDateiPfad;

                try
                {
                    m_Log = new StreamWriter(LogDateiPfad);
                } // end of Try
                catch (System.Exception)
                {
                    m_LogDateiPfad = string.Empty;
                    m_Log = null;
                } // end of Catch
            } // end of If
            else
            {
                m_LogDateiPfad = string.Empty;
                m_Log = null;
            } // end of Else
        } // end of Sub New 1

        public Log(string LogDateiPfad, Stufe LogStufe)
        {
            m_LogStufe = LogStufe;
            if (!string.IsNullOrEmpty(LogDateiPfad))
            {
                m_LogDateiPfad = LogDateiPfad;

                try
                {
                    m_Log = new StreamWriter(LogDateiPfad);
                } // end of Try
                catch (System.Exception)
                {
                    m_LogDateiPfad = string.Empty;
                    m_Log = null;
                } // end of Catch
            } // end of If
            else
            {
                m_LogDateiPfad = string.Empty;
                m_Log = null;
            } // end of Else
        } // end of Sub New 2

        /// <summary>
        /// The aliases share the numeric values of the four base levels, so any alias compares
        /// equal to its base. Example: Stufe.Debug == Stufe.Information. Ohne writes nothing
        /// through Eintrag(Wichtigkeit, string).
        /// </summary>
        public enum Stufe
        {
            Ohne,
            Information,
            Warnung,
            Fehler,
            // Weitere Schreibweisen der Aufrufer, jeweils einer der Stufen oben gleich
            Info = Information, INFO = Information, info = Information, Normal = Information, normal = Information,
            Norm = Information, Standard = Information, Ausfuehrlich = Information, ausfuehrlich = Information,
            Detailiert = Information, detailliert = Information, Debug = Information, DEBUG = Information,
            DebugPlus = Information, Trace = Information, Alles = Information, alleEintraege = Information,
            KOMPLETT = Information, Prozedur = Information, Protokoll = Information, Datei = Information, gp1 = Information,
            Mittel = Warnung, MEDIUM = Warnung, WARN = Warnung,
            FEHLER = Fehler, Minimal = Fehler, sHoch = Fehler
        }

        /// <summary>
        /// As with Stufe, every alias equals one of the three base values, so Eintrag sees only
        /// Information, Warnung or Fehler.
        /// </summary>
        public enum Wichtigkeit
        {
            Information,
            Warnung,
            Fehler,
            // Weitere Schreibweisen der Aufrufer, jeweils einer der Wichtigkeiten oben gleich
            Info = Information, INFO = Information, info = Information, INFORMATION = Information, information = Information,
            Informativ = Information, WichtigeInformation = Information, InformationSehrWichtig = Information,
            MehrInformation = Information, Hinweis = Information, HINWEIS = Information, Nachricht = Information,
            Meldung = Information, Mitteilung = Information, FreieMeldung = Information, KeineMeldung = Information,
            Eintrag = Information, Startmeldung = Information, Anfangsmeldung = Information, Initialisierung = Information,
            Normal = Information, normal = Information, Niedrig = Information, niedrig = Information, gering = Information,
            Gering = Information, Klein = Information, K = Information, Schwach = Information, unkritisch = Information,
            keine = Information, kKeine = Information, OK = Information, POSITIV = Information,
            OK_Mit_Fortschrittsinformation = Information, DETAILS = Information, detailliert = Information,
            TabellenDetails = Information, kompakt = Information, Liste1 = Information, DebugEbene1 = Information,
            DEBUG = Information, Debug = Information, debug = Information, Verbose = Information, Entwicklerinfo = Information,
            Immer = Information, ESSENTIELL = Information, Zeitungswichtig = Information, PRODOKOLL = Information,
            g0 = Information, gf = Information,
            WARNUNG = Warnung, warnung = Warnung, Mittel = Warnung, mittel = Warnung, MITTEL = Warnung, Medium = Warnung,
            MittelDeb = Warnung, mittelHoch = Warnung, Wichtig = Warnung, wichtig = Warnung,
            FEHLER = Fehler, fehler = Fehler, Error = Fehler, eFehler = Fehler, kError = Fehler, FehlerInFunktion = Fehler,
            FehlerInXml = Fehler, FehlerGering = Fehler, Fehlerstufe2 = Fehler, Hoch = Fehler, hoch = Fehler,
            Schwer = Fehler, schwer = Fehler, Schwerwiegend = Fehler, schwerwiegend = Fehler, Extrem = Fehler,
            KRITISCH = Fehler, kritisch = Fehler
        }


        /// <summary>
        /// Local time with four fractional-second digits, separated from the seconds by a colon.
        /// </summary>
        private string Zeitstempel()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:ffff");
        } // end of Friend Function Zeitstempel

        /// <summary>
        /// Writes regardless of level and removes the decrypted value entirely rather than masking
        /// it. Returns false only when there is no writer; write errors are swallowed and still
        /// return true.
        /// </summary>
        public bool Eintrag(string s)
        {
            s = s.Replace(m_Pw, "");

            if (m_Log == null)
            {
                return false;
            } // end of If
            try
            {
                m_Log.WriteLine(Zeitstempel() + "\t" + s);
                m_Log.Flush();
            } // end of Try
            catch (System.Exception)
            {
            } // end of Catch

            return true;
        } // end of Sub Eintrag 1

        /// <summary>
        /// Level filter: Information writes all three kinds, Warnung writes WARN and FEHLER, and
        /// Fehler writes only FEHLER. Returns true whenever a writer exists, even if the entry was
        /// filtered out.
        /// </summary>
        public bool Eintrag(Wichtigkeit w, string s)
        {
            s = s.Replace(m_Pw, "");

            if (m_Log == null)
            {
                return false;
            } // end of If
            if (m_LogStufe == Stufe.Information)
            {
                if (w == Wichtigkeit.Information)
                {
                    try
                    {
                        m_Log.WriteLine(Zeitstempel() + "\tINFO:\t" + s);
                        m_Log.Flush();
                    } // end of Try
                    catch (System.Exception)
                    {
                    } // end of Catch
                } // end of If
                if (w == Wichtigkeit.Warnung)
                {
                    try
                    {
                        m_Log.WriteLine(Zeitstempel() + "\tWARN:\t" + s);
                        m_Log.Flush();
                    } // end of Try
                    catch (System.Exception)
                    {
                    } // end of Catch
                } // end of If
                if (w == Wichtigkeit.Fehler)
                {
                    try
                    {
                        m_Log.WriteLine(Zeitstempel() + "\tFEHLER:\t" + s);
                        m_Log.Flush();
                    } // end of Try
                    catch (System.Exception)
                    {
                    } // end of Catch
                } // end of If
            } // end of If
            if (m_LogStufe == Stufe.Warnung)
            {
                if (w == Wichtigkeit.Warnung)
                {
                    try
                    {
                        m_Log.WriteLine(Zeitstempel() + "\tWARN:\t" + s);
                        m_Log.Flush();
                    } // end of Try
                    catch (System.Exception)
                    {
                    } // end of Catch
                } // end of If
                if (w == Wichtigkeit.Fehler)
                {
                    try
                    {
                        m_Log.WriteLine(Zeitstempel() + "\tFEHLER:\t" + s);
                        m_Log.Flush();
                    } // end of Try
                    catch (System.Exception)
                    {
                    } // end of Catch
                } // end of If
            } // end of If
            if (m_LogStufe == Stufe.Fehler)
            {
                if (w == Wichtigkeit.Fehler)
                {
                    try
                    {
                        m_Log.WriteLine(Zeitstempel() + "\tFEHLER:\t" + s);
                        m_Log.Flush();
                    } // end of Try
                    catch (System.Exception)
                    {
                    } // end of Catch
                } // end of If
            } // end of If
            return true;
        } // end of Sub Eintrag 2

        /// <summary>
        /// Reopens the stored path, overwriting the file, with Encoding.Default instead of the
        /// constructors' UTF-8. The current writer is closed first so the file is released. If
        /// m_LogDateiPfad is empty nothing happens, as after the parameterless constructor.
        /// </summary>
        public void Oeffnen()
        {
            if (!string.IsNullOrEmpty(m_LogDateiPfad))
            {
                Schliessen();
                try
                {
                    m_Log = new StreamWriter(m_LogDateiPfad, false, Encoding.Default);
                } // end of Try
                catch (System.Exception)
                {
                } // end of Catch
            } // end of If
        } // end of Sub Oeffnen 1

        /// <summary>
        /// Opens the given path but does not store it in m_LogDateiPfad, so a later Oeffnen() still
        /// uses the old path. If opening fails, m_Log stays null after Schliessen.
        /// </summary>
        public void Oeffnen(string LogDateiPfad)
        {
            if (!string.IsNullOrEmpty(LogDateiPfad))
            {
                Schliessen();
                try
                {
                    m_Log = new StreamWriter(LogDateiPfad, false, Encoding.Default);
                } // end of Try
                catch (System.Exception)
                {
                } // end of Catch
            } // end of If
        } // end of Sub Oeffnen 2

        /// <summary>
        /// Setting m_Log to null makes later Eintrag calls return false until the log is reopened.
        /// </summary>
        public void Schliessen()
        {
            if (!(m_Log == null))
            {
                m_Log.Close();
                m_Log.Dispose();
            }
            m_Log = null;
        } // end of Sub Schliessen
    } // end of Class Log

    /// <summary>
    /// Lists every item of a PropertyGrid tree in depth-first pre-order.
    /// </summary>
    public static class PropertyGridExtensions
    {
        /// <summary>
        /// An iterator: the null check and the climb run only when enumeration starts. It climbs
        /// from the selected item through Parent to the root, so the result covers the whole tree
        /// and not just the selected branch.
        /// </summary>
        public static IEnumerable<GridItem> EnumerateAllItems(this PropertyGrid grid)
        {
            if (grid == null)
                yield break;

            // Magic!  We can pop the root node of the tree just by asking for it's parent!
            // This avoids having to reach into the PropertyGrid's internals
            GridItem root = grid.SelectedGridItem;

            while (root.Parent != null)
                root = root.Parent;

            // Next, we use a recursive algorithm to walk the tree
            foreach (GridItem item in EnumerateAllItems(root))
            {
                yield return item;
            }
        }

        /// <summary>
        /// Yields the item and then each child's subtree, recursively; an item at depth d is passed
        /// up through d nested iterators.
        /// </summary>
        public static IEnumerable<GridItem> EnumerateAllItems(this GridItem item)
        {
            if (item == null)
                yield break;

            // Returns the specified node, followed by each of it's children recursively
            yield return item;

            foreach (GridItem child in item.GridItems)
            {
                foreach (GridItem subChild in EnumerateAllItems(child))
                {
                    yield return subChild;
                }
            }
        }
    }

    /// <summary>
    /// Collects Ereignis entries in memory and renders them on demand, either as a protocol file or
    /// as a text for an abort message.
    /// </summary>
    public class Protokollierung
    {

        protected bool _status = true;
        protected string _protokollpfad = Path.GetTempPath();
        /// <summary>
        /// FileInfo turns the relative name into a full path against the current directory at the
        /// time the object is built.
        /// </summary>
        protected FileInfo _protokolldatei = new FileInfo("Protokoll.txt");
        protected StringBuilder _ausstatus = new StringBuilder("");
        protected List<Ereignis> _ereignisliste = new List<Ereignis>();
        protected bool _stilleAbfrage = false;



        /// <summary>
        /// One log entry: the error flag, the text, whether it goes to the message window and/or
        /// the protocol, and an indentation level.
        /// </summary>
        public class Ereignis
        {
            private bool _ereignis_Typ_Fehler = true;
            private bool _meldung_insFenster = true;
            private bool _meldung_insProtokoll = true;
            private string _meldung_Text = "";
            private int _ebene = 1;

            public Ereignis(bool FehlerJaNein, string MeldungsText, bool SollMeldungInsMeldungsfenster, bool SollMeldungInsProtokoll, int Einrückungsebene)
            {
                _ereignis_Typ_Fehler = FehlerJaNein;
                _meldung_Text = MeldungsText;
                _meldung_insFenster = SollMeldungInsMeldungsfenster;
                _meldung_insProtokoll = SollMeldungInsProtokoll;
                _ebene = Einrückungsebene;
            }

            // Wird der Protokolleintrag ohne Ebene erstellt, wird von Vorrangebene ausgegangen.
            public Ereignis(bool FehlerJaNein, string MeldungsText)
            {
                _ereignis_Typ_Fehler = FehlerJaNein;
                _meldung_Text = MeldungsText;
                _meldung_insFenster = false;
                _meldung_insProtokoll = true;
                _ebene = 1;
            }

            public Ereignis(bool FehlerJaNein, string MeldungsText, bool SollMeldungInsMeldungsfenster)
            {
                _ereignis_Typ_Fehler = FehlerJaNein;
                _meldung_Text = MeldungsText;
                _meldung_insFenster = SollMeldungInsMeldungsfenster;
                _meldung_insProtokoll = true;
                _ebene = 1;
            }

            public Ereignis(string MeldungsText)
            {
                _ereignis_Typ_Fehler = false;
                _meldung_Text = MeldungsText;
                _meldung_insFenster = false;
                _meldung_insProtokoll = true;
                _ebene = 1;
            }

            /// <summary>
            /// "Ü1" wraps the text in star banners with blank lines, and "Ü2" in dash lines; any
            /// other type keeps the text as it is.
            /// </summary>
            public Ereignis(string Überschriftentyp, string MeldungsText)
            {
                _ereignis_Typ_Fehler = false;
                switch (Überschriftentyp)
                {
                    case "Ü1":
                        _meldung_Text = "\r\n*********************************************************\r\n\r\n" + MeldungsText + "\r\n\r\n*********************************************************\r\n";
                        break;

                    case "Ü2":
                        _meldung_Text = "\r\n---------------------------------------------------------\r\n" + MeldungsText + "\r\n---------------------------------------------------------\r\n";
                        break;

                    default:
                        _meldung_Text = MeldungsText;
                        break;
                }
                _meldung_insFenster = false;
                _meldung_insProtokoll = true;
                _ebene = 1;
            }

            public bool Ereignis_Typ_Fehler { get => _ereignis_Typ_Fehler; set => _ereignis_Typ_Fehler = value; }
            public bool Meldung_insMeldungsfenster { get => _meldung_insFenster; set => _meldung_insFenster = value; }
            public string Meldung_Text { get => _meldung_Text; set => _meldung_Text = value; }
            public bool Meldung_insProtokoll { get => _meldung_insProtokoll; set => _meldung_insProtokoll = value; }
            public int Ebene { get => _ebene; set => _ebene = value; }
        }

        public bool Status { get => _status; set => _status = value; }

        public FileInfo Protokolldatei { get => _protokolldatei; set => _protokolldatei = value; }

        public List<Ereignis> Meldungsliste { get => _ereignisliste; set => _ereignisliste = value; }

        public string Ausstatus => _ausstatus.ToString();

        public bool StilleAbfrage { get => _stilleAbfrage; set => _stilleAbfrage = value; }

        /// <summary>
        /// Each entry starts on a new line; levels 2, 3 and 4 indent every line of the text by 4, 8
        /// or 12 spaces, and any other level gets no indent. Only entries marked for the protocol
        /// are written, and Meldung_insMeldungsfenster is ignored here. Errors get a FEHLER banner
        /// and are also gathered into a second buffer.
        /// </summary>
        public void Schreibe()
        {
            StringBuilder sbProtokoll = new StringBuilder("");
            StringBuilder sbProtokoll_Fehler = new StringBuilder("");
            StringBuilder sbME;
            foreach (Ereignis ereignis in _ereignisliste)
            {
                sbME = new StringBuilder();
                switch (ereignis.Ebene)
                {
                    case 1:
                        sbME.Append("\r\n" + ereignis.Meldung_Text);
                        break;

                    case 2:
                        sbME.Append("\r\n    " + ereignis.Meldung_Text.Replace("\r\n", "\r\n    "));
                        break;

                    case 3:
                        sbME.Append("\r\n        " + ereignis.Meldung_Text.Replace("\r\n", "\r\n        "));
                        break;

                    case 4:
                        sbME.Append("\r\n            " + ereignis.Meldung_Text.Replace("\r\n", "\r\n            "));
                        break;

                    default:
                        sbME.Append("\r\n" + ereignis.Meldung_Text);
                        break;
                } // end Switch

                if (ereignis.Meldung_insProtokoll)
                {
                    if (ereignis.Ereignis_Typ_Fehler)
                    {
                        sbProtokoll.Append("\r\n\r\n***** FEHLER ***** \r\n   " + sbME + " \r\n ");
                        sbProtokoll_Fehler.Append("\r\n\r\n***** FEHLER ***** \r\n   " + sbME + " \r\n ");
                    }
                    else
                    {
                        sbProtokoll.Append(sbME);
                    }
                }
            } // end foreach

            // Overwrites the protocol file on every call with the full list.
            File.WriteAllText(_protokolldatei.FullName, sbProtokoll.ToString());
            Datumsfunktionen df = new Datumsfunktionen();
            if (sbProtokoll_Fehler.Length > 0)
            {
                // The error file goes next to the protocol file. Its name is the Datumsfunktionen
                // date with hyphens turned into underscores, then the time, then a fixed suffix;
                // it is written only when at least one error entry was marked for the protocol.
                File.WriteAllText(_protokolldatei.DirectoryName + "\\" + Regex.Replace(df.HoleHeutigesDatum_YYYY_MM_DD(), "-", "_") + "_" + df.HoleAktuelleUhrzeit_HHMM() + "__SchwerwiegendeFehler.txt", sbProtokoll_Fehler.ToString());
            }
        }

        /// <summary>
        /// True as soon as the list holds at least one entry flagged as an error, regardless of
        /// where that entry should go.
        /// </summary>
        private bool GibtEsFehler()
        {
            int anzahlFehler = 0;
            foreach (Ereignis ereignis in _ereignisliste)
            {
                if (ereignis.Ereignis_Typ_Fehler)
                {
                    anzahlFehler++;
                }
            }
            if (anzahlFehler > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Joins the texts of all entries marked for the message window, ignoring error flag and
        /// level, and appends a fixed abort banner. With no such entries the result is only the
        /// banner.
        /// </summary>
        public string AbschlussmeldungenBeiAbbruch()
        {
            StringBuilder sbProtokoll = new StringBuilder("");
            foreach (Ereignis ereignis in _ereignisliste)
            {
                if (ereignis.Meldung_insMeldungsfenster)
                {
                    sbProtokoll.Append("\r\n" + ereignis.Meldung_Text);
                }
            }
            return sbProtokoll + "\r\n\r\n****************************\r\nProgramm wird abgebrochen\r\n****************************\r\n";
        }
    }
}
