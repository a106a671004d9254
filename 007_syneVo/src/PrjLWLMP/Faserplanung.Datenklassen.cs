using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PrjLWLMP
{
    /// <summary>
    /// LWL-Infrastruktur in der Planung
    /// </summary>
    public partial class Faserplanung
    {
        #region Datentypen

        /// <summary>
        /// STATUS eines LWL-Objektes - Bestand oder Planung
        /// </summary>
        public enum Status
        {
            Bestand = 0,
            Planung = 1
        }

        /// <summary>
        /// Steckplatz eines Rangierfeldes ( Patchfeld )
        /// </summary>
        public partial class Steckplatz
        {
            /// <summary>
            /// Every text field starts empty and every flag false; only the id comes from the
            /// caller.
            /// </summary>
            public Steckplatz( string Id )
            {
               m_ID_GUID = Id;
               m_NAME = "";
               m_NUMMER = 0;
               m_ART = "";
               m_ID_FASER_LINKS = "";
               m_ID_FASER_RECHTS = "";
               m_ID_SPLITTER = "";
               m_FASER_VERBUNDEN = "";
               m_NR_KASSETTE = "";
               m_NR_KASSETTE_FASER = "";
               m_NAME_KASSETTE = "";
               m_STATUS = "";
               m_NrKassette = 0;
               m_NrKassetteFaser = 0;
               m_fgSplitterkassetteEingebaut = false;
               m_fgFaserLinksAufgelegt = false;
               m_fgFaserRechtsAufgelegt = false;
               m_fgUpdateSplitter = false;
               m_fgUpdateFaserLinks = false;
               m_fgUpdateFaserRechts = false;
            }

            /// <summary>
            /// ermittle die Spleisskasettenbezeichnung
            /// </summary>
            public bool ErmittleSpleisskassette()
            {
                if(!Int32.TryParse(m_NR_KASSETTE, out m_NrKassette))
                {
                    return false;
                }

                if( !Int32.TryParse( m_NR_KASSETTE_FASER, out m_NrKassetteFaser ) )
                {
                    return false;
                }

                if( m_NrKassette < 1 )
                {
                    return false;
                }
                if( m_NrKassetteFaser < 1 )
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Kabel im Optimierungsprojekt
        /// </summary>
        public class Kabel
        {
            public string m_ID_GUID;
            public string m_ID_PROJEKT;           // GUID des Projektes in der Datenbank 
            public string m_NUMMER;               // laufende Nummer
            public string m_NAME;                 // Name des Kabels
            public string m_ID_KNOTEN_VON;        // GUID des Knoten VON
            public string m_ID_KNOTEN_NACH;       // GUID des Knoten NACH
            public string m_EIGENTUEMER;          // Eigentümer des Kabels
            public string m_HERSTELLER;           // Hestellername
            public string m_LAENGE;               // geschätzte Länge
            public string m_TYP;                  // Typ des Kabels
            public string m_FARBCODE;             // Farbcode des Kabels
            public string m_ART;                  // Next oder Local
            public string m_STATUS;               // BESTAND oder PLANUNG
            public int m_ANZ_FASERN;             // Anzahl der Fasern
            public bool m_fgVorhanden;           // bestehendes Kabel 
            public bool m_fgVollstaendigAufgelegt; // Alle Faseren aufgelegt 
            public List<KabelTyp> m_KabelTypen;
            public List<string> m_KabelFarbcodes;       // Liste der Farbcodes
            public int m_AnzahlBuendelFasern;        // Anzahl Fasern pro Bündel nach dem Standard 5 oder 7
            public List<Faser> m_Fasern;             // Drähte im Kabel
            public Rangierfeld m_Rangierfeld;        // Rangierfeld zuin Kabel

            public Kabel()
            {
                // A 32-character uppercase hex id without braces or dashes, the same format used
                // for fibres, cassettes and outputs.
                m_ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                m_ID_PROJEKT = "";
                m_NUMMER = "";
                m_NAME = "";
                m_ID_KNOTEN_VON = "";
                m_ID_KNOTEN_NACH = "";
                m_EIGENTUEMER = "";
                m_HERSTELLER = "";
                m_LAENGE = "";
                m_TYP = "";
                m_FARBCODE = "";
                m_ART = "";
                m_STATUS = "";
                m_ANZ_FASERN = 0;
                m_fgVorhanden = false;
                m_fgVollstaendigAufgelegt = false;
                m_Fasern = new List<Faser>();
                m_AnzahlBuendelFasern = 0;
                m_KabelFarbcodes = new List<string>();
                m_KabelTypen = new List<KabelTyp>();
            }

            /// <summary>
            /// Keeps the passed lists by reference, so later changes to them are visible in this
            /// cable. No fibres are created here even though a bundle size is given.
            /// </summary>
            public Kabel(List<string> Farbcodes, List<KabelTyp> Kabeltypen, int AnzahlBuendelFasern)
            {
                m_ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                m_ID_PROJEKT = "";
                m_NUMMER = "";
                m_NAME = "";
                m_ID_KNOTEN_VON = "";
                m_ID_KNOTEN_NACH = "";
                m_EIGENTUEMER = "";
                m_HERSTELLER = "";
                m_LAENGE = "";
                m_TYP = "";
                m_FARBCODE = "";
                m_ART = "";
                m_STATUS = "";
                m_ANZ_FASERN = 0;
                m_fgVorhanden = false;
                m_fgVollstaendigAufgelegt = false;
                m_Fasern = new List<Faser>();
                m_AnzahlBuendelFasern = AnzahlBuendelFasern;
                m_KabelFarbcodes = Farbcodes;
                m_KabelTypen = Kabeltypen;
            }

            /// <summary>
            /// Builds the fibre list from the colour codes and bundle size; m_KabelFarbcodes must
            /// not be null when AnzahlFasern is above zero.
            /// </summary>
            public Kabel(List<string> Farbcodes, List<KabelTyp> Kabeltypen, int AnzahlBuendelFasern, int AnzahlFasern )
            {
                m_ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                m_ID_PROJEKT = "";
                m_NUMMER = "";
                m_NAME = "";
                m_ID_KNOTEN_VON = "";
                m_ID_KNOTEN_NACH = "";
                m_EIGENTUEMER = "";
                m_HERSTELLER = "";
                m_LAENGE = "";
                m_TYP = "";
                m_FARBCODE = "";
                m_ART = "";
                m_STATUS = "";
                m_ANZ_FASERN = AnzahlFasern;
                m_fgVorhanden = false;
                m_fgVollstaendigAufgelegt = false;
                m_Fasern = new List<Faser>();
                m_AnzahlBuendelFasern = AnzahlBuendelFasern;
                m_KabelFarbcodes = Farbcodes;
                m_KabelTypen = Kabeltypen;

                int nrBuendel = 1;
                int nrFaser = 1;

                // Fibres are numbered 1..m_ANZ_FASERN; after each fibre nrFaser advances and wraps
                // to 1 once it passes m_AnzahlBuendelFasern, which also steps to the next
                // bundle. Example: 12 codes, 12 per bundle and 24 fibres give fibres 1-12 in bundle colour 1 and
                // fibres 13-24 in bundle colour 2, each cycling fibre colours 1..12.
                for ( int i = 1; i <= m_ANZ_FASERN; i++)
                {
                    Faser F = new Faser();
                    F.m_Kabel = this;
                    F.m_NUMMER = i;
                    // When there are more bundles than colour codes, the bundle colour stays empty
                    // instead of indexing past the list.
                    if (nrBuendel <= m_KabelFarbcodes.Count)
                    {
                        F.m_BUENDELFARBE = m_KabelFarbcodes[nrBuendel - 1];
                    }
                    // A bundle position gets the fibre colour of the same index; positions past
                    // the end of the colour code list keep an empty fibre colour.
                    if (nrFaser <= m_KabelFarbcodes.Count)
                    {
                        F.m_FASERFARBE = m_KabelFarbcodes[nrFaser - 1];
                    }
                    m_Fasern.Add(F);
                    nrFaser++;
                    // The wrap is driven by m_AnzahlBuendelFasern, so each bundle holds that many
                    // fibres.
                    if (nrFaser > m_AnzahlBuendelFasern)
                    {
                        nrBuendel++;
                        nrFaser = 1;
                    }
                }
                // Must run after m_ANZ_FASERN is set, because the type is matched on the fibre
                // count.
                SetzeKabelTyp();

            }

            /// <summary>
            /// Checks only the NACH end of each fibre. A cable with no fibre count is never
            /// reported complete, but a positive count with an empty fibre list counts as complete
            /// because the loop finds nothing unplaced.
            /// </summary>
            public bool PruefeVollstaendigBelegt()
            {
                if (m_ANZ_FASERN <= 0)
                {
                    return false;
                }
                foreach (Faser F in m_Fasern)
                {
                    // Stops at the first fibre not yet placed and stores the result so the flag
                    // matches the return value.
                    if (!F.m_fgAmNachKnotenAufgelegt)
                    {
                        m_fgVollstaendigAufgelegt = false;
                        return m_fgVollstaendigAufgelegt;
                    }
                }
                m_fgVollstaendigAufgelegt = true;
                return m_fgVollstaendigAufgelegt;
            }

            /// <summary>
            /// Takes the first type whose fibre count equals m_ANZ_FASERN; with no match m_TYP
            /// keeps its previous value, which is empty for a new cable.
            /// </summary>
            public void SetzeKabelTyp()
            {
                foreach( KabelTyp kt in m_KabelTypen)
                {
                    if (kt.m_AnzahlFasern == m_ANZ_FASERN)
                    {
                        m_TYP = kt.m_Typ;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Faser im Optimierungsprojekt
        /// </summary>
        public class Faser
        {
            public string m_ID_GUID;
            public int m_NUMMER;
            public string m_BUENDELFARBE;
            public string m_FASERFARBE;
            public string m_STATUS;         // BESTAND oder PLANUNG
            public bool m_fgVorhanden;      // Faser schon in der Datenbank 
            public bool m_fgAmVonKnotenAufgelegt; // Faser im Netz
            public bool m_fgAmNachKnotenAufgelegt; // aufgelegt am Nachbarknoten
            public bool m_fgFaserAngeschlossen; // bereits an einen Steckplatz aufgelegt
            public Kabel m_Kabel;
            public Steckplatz m_SteckplatzVon;
            public Steckplatz m_SteckplatzNach;

            public Faser()
            {
                m_ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                m_NUMMER = 0;
                m_BUENDELFARBE = "";
                m_FASERFARBE = "";
                m_STATUS = "";
                m_fgVorhanden = false;
                m_fgAmVonKnotenAufgelegt = false;
                m_fgAmNachKnotenAufgelegt = false;
                m_fgFaserAngeschlossen = false;
            }
        }

        /// <summary>
        /// Splitter-Kassette LWL-Splitter im Optimierungsprojekt
        /// </summary>
        public class Splitterkassette
        {
            public string m_ID_GUID;               // global eindeutige BusinessID
            public string m_ID_DIENST_EINGANG;     // GUID des Faserdienstes im BestandsNetz
            public string m_NAME;                  // Name des LWL-Splitter
            public string m_EIGENTUEMER;           // Eigentümer
            public string m_HERSTELLER;            // Hersteller
            public string m_MODELL;                // Modellbezeichnung des LWL-Splitters
            public string m_ART;                   // Splitter-Kassette
            public string m_STATUS;                // BESTAND oder PLANUNG
            public int m_ANZ_AUSGAENGE;            // Anzahl der Ausgänge des Splitters z.B. 1:32 = 32
            public int m_HOEHEN_EINHEITEN;         // Höheneinheiten 0,5 oder 1
            public bool m_fgVorhanden;             // bestehender LWL-Splitter in der DB
            public bool m_fgEingebaut;             // true wenn die Splitterkassette in ein Rangierfeld eingebaut ist
            public Knoten m_Knoten;                // der Knoten an dem der Splitter eingebaut ist
            /// <summary>
            /// May stay null for a splitter without a splice module.
            /// </summary>
            public Rangierfeld m_Spleissmodul;     // im Optimierungsprojekt muss das Spleissmodul des Splitters nicht zwingend angelegt werden
            public List<Ausgang> m_Ausgaenge;      // die Ausgänge des Splitters

            public Splitterkassette()
            {
                m_ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                m_NAME = "";
                m_EIGENTUEMER = "";
                m_HERSTELLER = "";
                m_MODELL = "";
                // Both constructors mark the object as a cassette type.
                m_ART = "KASSETTE";
                m_STATUS = "";
                m_ANZ_AUSGAENGE = 0;
                m_HOEHEN_EINHEITEN = 0;
                m_fgVorhanden = false;
                m_fgEingebaut = false;
                m_Ausgaenge = new List<Ausgang>();
            }
            /// <summary>
            /// Creates one output per port, numbered from 1 and linked back to this cassette; zero
            /// or a negative count leaves the list empty.
            /// </summary>
            public Splitterkassette(int AnzahlAusgaenge)
            {
                m_ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                m_NAME = "";
                m_EIGENTUEMER = "";
                m_HERSTELLER = "";
                m_MODELL = "";
                m_ART = "KASSETTE";
                m_STATUS = "";
                m_ANZ_AUSGAENGE = AnzahlAusgaenge;
                m_HOEHEN_EINHEITEN = 0;
                m_fgVorhanden = false;
                m_fgEingebaut = false;
                m_Ausgaenge = new List<Ausgang>();

                for (int i = 1; i <= m_ANZ_AUSGAENGE; i++)
                {
                    Ausgang AG = new Ausgang();
                    AG.m_Kassette = this;
                    AG.m_NUMMER = i;
                    m_Ausgaenge.Add(AG);
                }
            }
        }


        /// <summary>
        /// Ausgang des LWL-Splitters im Optimierungsprojekt
        /// </summary>
        public class Ausgang
        {
            public string m_ID_GUID;
            public string m_ID_UNTERDIENST;
            public int m_NUMMER;
            public string m_STATUS;   // BESTAND oder PLANUNG
            public bool m_fgVorhanden;
            public bool m_fgUnterdienstAufgelegt;
            public bool m_fgAusgangAngeschlossen;
            public Splitterkassette m_Kassette;
            public Steckplatz m_Steckplatz;

            public Ausgang()
            {
                m_ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                m_ID_UNTERDIENST = "";
                m_NUMMER = 0;
                m_STATUS = "";
                m_fgVorhanden = false;
                m_fgUnterdienstAufgelegt = false;
                m_fgAusgangAngeschlossen = false;
            }
        }

        /// <summary>
        /// Kabeltypen definieren die Anzahl der Fasern im Kabel nach VDE
        /// </summary>
        public class KabelTyp
        {
            public int m_AnzahlFasern;
            public string m_Typ;

            public KabelTyp()
            {

            }
        }

        /// <summary>
        /// definiert einen Kundenpatchfeld-Typ 
        /// </summary>
        public class KundenPatchfeldTyp
        {
            public int m_AnzahlSteckplaetze;
            public string m_Hersteller;
            public string m_Modell;
            public string m_SteckplatzTyp;

            public KundenPatchfeldTyp()
            {
            }
        }

        /// <summary>
        /// Pop-Kabel ist die Liste für Ring- und PassiveStb-Kabel 
        /// </summary>
        public class POPKabel
        {
            public string m_POP;
            public string m_Verteiler;
            public int m_Faserbedarf;
            public int m_KabelfasernGesamt;
            public List<int> m_Kabelfasern;

            public POPKabel()
            {
                m_POP = "";
                m_Verteiler = "";
                m_Faserbedarf = 0;
                m_KabelfasernGesamt = 0;
                m_Kabelfasern = new List<int>();
            }
            /// <summary>
            /// Same as the default constructor apart from the POP name.
            /// </summary>
            public POPKabel( string pop )
            {
                m_POP = pop;
                m_Verteiler = "";
                m_Faserbedarf = 0;
                m_KabelfasernGesamt = 0;
                m_Kabelfasern = new List<int>();
            }
        }
        #endregion
    }
}
