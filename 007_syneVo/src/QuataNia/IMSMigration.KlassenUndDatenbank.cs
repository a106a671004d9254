/*
 * Holds the in-memory model for an IMS migration and the helpers that display it, write it out as
 * SQL and talk to the database. Cables own numbered fibres that point back to their cable,
 * services own numbered cores and sub-services, and nodes own IMSEndverschluss lists whose
 * IMSAnschluss entries can point to their IMSEndverschluss, a service and a left and right fibre.
 * Every model object gets its own 32-character uppercase hex key when it is constructed.
 * DatenQuelleVerbinden sets m_DB, which SQLAusfuehren and SQLsAusfuehren then use and
 * VerbindungenSchliessen closes. ZeigeDaten always ends by writing the collected SQL lists to a
 * file, so those lists must be filled before it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using syneVo;
using SYVELIO;
using System.Text.RegularExpressions;

namespace QuataNia
{
    public partial class IMSMigration
    {
        #region "Innere Klassen"
        /// <summary>
        /// Cable record whose m_Fasern list holds IMSKabelfaser objects that each point back to
        /// this cable.
        /// </summary>
        public class IMSKabel
        {
            public string m_IdGuid;
            public int m_Id;
            public string m_Bezeichnung;
            public string m_Typ;
            public int m_AnzahlFasern;
            public string m_Von;
            public int m_VonId;
            public string m_VonKnotenId;
            public string m_Nach;
            public int m_NachId;
            public string m_NachKnotenId;
            public double m_Laenge;
            public string m_Eigentuemer;
            public string m_Anlagennummer;
            public string m_Messmethode;
            public string m_Betriebsstatus;
            public string m_Bem1;
            public string m_Bem2;
            public string m_Verlegejahr;
            public DateTime m_Umverlegejahr;
            public double m_NeuverlegteLaenge;
            public double m_SollauslastungPrz;
            public double m_IstAuslastungPrz;
            public double m_IstAuslastungPrzStadt;
            public double m_IstAuslastungPrzLORBEVEL;
            public double m_LeiterzahlIst;
            public double m_LeiterzahlStadt;
            public double m_LeiterzahlLORBEVEL;
            public double m_AnzahlFreieLeiter;
            public DateTime m_Pruefdatum;
            public int m_Kabelfaserindex;
            /// <summary>
            /// Filled by the IMSKabel(int) constructor. With the parameterless constructor it
            /// starts empty.
            /// </summary>
            public List<IMSMigration.IMSKabelfaser> m_Fasern;

            public IMSKabel()
            {
                // Guid.ToString() gives 36 characters with four hyphens and no braces. Stripping
                // them and uppercasing leaves 32 hex characters, such as
                // "3F2504E04F8941D39A0C0305E82C3301". The same key scheme is used by every model
                // class below.
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_Id = 0;
                this.m_Bezeichnung = "";
                this.m_Typ = "";
                this.m_AnzahlFasern = 0;
                this.m_Von = "";
                this.m_VonId = 0;
                this.m_VonKnotenId = "";
                this.m_Nach = "";
                this.m_NachId = 0;
                this.m_NachKnotenId = "";
                this.m_Laenge = 0;
                this.m_Eigentuemer = "";
                this.m_Anlagennummer = "";
                this.m_Messmethode = "";
                this.m_Betriebsstatus = "";
                this.m_Bem1 = "";
                this.m_Bem2 = "";
                this.m_Verlegejahr = "";
                // DateTime.MinValue marks a date that has not been set yet, as it also does for
                // m_Pruefdatum.
                this.m_Umverlegejahr = DateTime.MinValue;
                this.m_NeuverlegteLaenge = 0;
                this.m_SollauslastungPrz = 0;
                this.m_IstAuslastungPrz = 0;
                this.m_IstAuslastungPrzStadt = 0;
                this.m_IstAuslastungPrzLORBEVEL = 0;
                this.m_LeiterzahlIst = 0;
                this.m_LeiterzahlStadt = 0;
                this.m_LeiterzahlLORBEVEL = 0;
                this.m_AnzahlFreieLeiter = 0;
                this.m_Pruefdatum = DateTime.MinValue;
                this.m_Kabelfaserindex = 0;
                this.m_Fasern = new List<IMSMigration.IMSKabelfaser>();
            }

            /// <summary>
            /// Builds the cable together with its fibres. For AnzahlFasern = 4 the list gets fibres
            /// numbered 1, 2, 3 and 4. For zero or a negative count the loop never runs and
            /// m_Fasern stays empty, while m_AnzahlFasern still keeps the value passed in.
            /// </summary>
            public IMSKabel(int AnzahlFasern)
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_AnzahlFasern = AnzahlFasern;
                this.m_Id = 0;
                this.m_Bezeichnung = "";
                this.m_Typ = "";
                this.m_Von = "";
                this.m_VonId = 0;
                this.m_VonKnotenId = "";
                this.m_Nach = "";
                this.m_NachId = 0;
                this.m_NachKnotenId = "";
                this.m_Laenge = 0;
                this.m_Eigentuemer = "";
                this.m_Kabelfaserindex = 0;

                this.m_Fasern = new List<IMSMigration.IMSKabelfaser>();
                // Fibre numbers start at 1, so m_Fasern[i] carries m_Nummer = i + 1.
                for (int NrFaser = 1; NrFaser <= this.m_AnzahlFasern; NrFaser++)
                {
                    // Passing this links the fibre back to its owning cable through m_Kabel.
                    IMSMigration.IMSKabelfaser kabelfaser = new IMSMigration.IMSKabelfaser(this);
                    kabelfaser.m_Nummer = NrFaser;
                    this.m_Fasern.Add(kabelfaser);
                }
            }
        }
        
        /// <summary>
        /// One fibre of an IMSKabel. Its m_Nummer is 0 until the owning cable's constructor assigns
        /// its position.
        /// </summary>
        public class IMSKabelfaser
        {
            public string m_IdGuid;
            public int m_Nummer;
            /// <summary>
            /// Counter that starts at 0. Nothing in these classes changes it.
            /// </summary>
            public int m_fgAnzahlAufgelegt;
            public IMSMigration.IMSKabel m_Kabel;

            public IMSKabelfaser(IMSKabel Kabel)
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_Kabel = Kabel;
                this.m_Nummer = 0;
                this.m_fgAnzahlAufgelegt = 0;
            }
        }

        /// <summary>
        /// Service record. m_Adern holds its numbered cores, m_Unterdienste holds nested services
        /// of the same type, and m_Verfolgung holds the per-node trace.
        /// </summary>
        public class IMSDienst
        {
            public string m_IdGuid;
            public int m_Nummer;
            public string m_Bezeichnung;
            public string m_Nutzung;
            public string m_Kommentar;
            public string m_von;
            public string m_nach;
            /// <summary>
            /// Kept as a string, unlike the numeric m_Laenge of IMSKabel.
            /// </summary>
            public string m_Laenge;
            public string m_Beschreibung;
            public string m_Farbe;
            public string m_Anlage;
            public string m_HVTAbgang;
            public string m_Haushaltsaufloesung;
            public string m_Digital;
            public string m_Eigentuemer;
            public string m_Reichweitenverlaengerung;
            public string m_Zuordnung;
            public string m_Schaltdatum;
            public string m_Schaltname;
            public string m_Bemerkung1;
            public string m_Bemerkung2;
            public string m_Netz;
            public string m_Status;
            public string m_KST;
            public string m_Art;
            public string m_Lfd_Weg;
            public string m_Lfd_Abschnitt;
            public string m_IdAlt;
            /// <summary>
            /// These flags all start false. Nothing in these classes sets them.
            /// </summary>
            public bool m_fgIstUnterdienst;
            public bool m_fgIstAufgelegt;
            public bool m_fgZusammengefuehrt;
            public bool m_fgMultiplexDienst;
            public bool m_fgEinzeladerDienst;
            public List<IMSMigration.IMSDienstader> m_Adern;
            public List<IMSMigration.IMSDienst> m_Unterdienste;
            public List<IMSMigration.IMSVerfolgungKnoten> m_Verfolgung;

            public IMSDienst()
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_Nummer = 0;
                this.m_Bezeichnung = "";
                this.m_Beschreibung = "";
                this.m_Nutzung = "";
                this.m_Kommentar = "";
                this.m_von = "";
                this.m_nach = "";
                this.m_Laenge = "";
                this.m_Beschreibung = "";
                this.m_Farbe = "";
                this.m_Anlage = "";
                this.m_HVTAbgang = "";
                this.m_Haushaltsaufloesung = "";
                this.m_Digital = "";
                this.m_Eigentuemer = "";
                this.m_Reichweitenverlaengerung = "";
                this.m_Zuordnung = "";
                this.m_Schaltdatum = "";
                this.m_Schaltname = "";
                this.m_Bemerkung1 = "";
                this.m_Bemerkung2 = "";
                this.m_Netz = "";
                this.m_Status = "";
                this.m_KST = "";
                this.m_Art = "";
                this.m_Lfd_Weg = "";
                this.m_Lfd_Abschnitt = "";
                this.m_IdAlt = "";
                this.m_fgIstUnterdienst = false;
                this.m_fgIstAufgelegt = false;
                this.m_fgZusammengefuehrt = false;
                this.m_fgMultiplexDienst = false;
                this.m_fgEinzeladerDienst = false;

                this.m_Adern = new List<IMSMigration.IMSDienstader>();
                this.m_Unterdienste = new List<IMSMigration.IMSDienst>();
                this.m_Verfolgung = new List<IMSMigration.IMSVerfolgungKnoten>();
            }

            /// <summary>
            /// Same defaults as the parameterless constructor, plus AnzahlAdern cores numbered from
            /// 1. For AnzahlAdern = 2 the cores are numbered 1 and 2. Zero or less leaves m_Adern
            /// empty.
            /// </summary>
            public IMSDienst(int AnzahlAdern)
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_Nummer = 0;
                this.m_Bezeichnung = "";
                this.m_Beschreibung = "";
                this.m_Nutzung = "";
                this.m_Kommentar = "";
                this.m_von = "";
                this.m_nach = "";
                this.m_Laenge = "";
                this.m_Beschreibung = "";
                this.m_Farbe = "";
                this.m_Anlage = "";
                this.m_HVTAbgang = "";
                this.m_Haushaltsaufloesung = "";
                this.m_Digital = "";
                this.m_Eigentuemer = "";
                this.m_Reichweitenverlaengerung = "";
                this.m_Zuordnung = "";
                this.m_Schaltdatum = "";
                this.m_Schaltname = "";
                this.m_Bemerkung1 = "";
                this.m_Bemerkung2 = "";
                this.m_Netz = "";
                this.m_Status = "";
                this.m_KST = "";
                this.m_Art = "";
                this.m_Lfd_Weg = "";
                this.m_Lfd_Abschnitt = "";
                this.m_IdAlt = "";
                this.m_fgIstUnterdienst = false;
                this.m_fgIstAufgelegt = false;
                this.m_fgZusammengefuehrt = false;
                this.m_fgMultiplexDienst = false;
                this.m_fgEinzeladerDienst = false;

                this.m_Adern = new List<IMSMigration.IMSDienstader>();
                // Core numbers run from 1 to AnzahlAdern inclusive, matching the fibre numbering
                // of IMSKabel.
                for (int Nr = 1; Nr <= AnzahlAdern; Nr++)
                {
                    IMSMigration.IMSDienstader Ader = new IMSMigration.IMSDienstader();
                    Ader.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                    Ader.m_Nummer = Nr;
                    this.m_Adern.Add(Ader);
                }
                this.m_Unterdienste = new List<IMSMigration.IMSDienst>();
                this.m_Verfolgung = new List<IMSMigration.IMSVerfolgungKnoten>();
            }
        }

        /// <summary>
        /// One core of an IMSDienst. fgAufgelegt starts false.
        /// </summary>
        public class IMSDienstader
        {
            public string m_IdGuid;
            public int m_Nummer;
            public bool fgAufgelegt;

            public IMSDienstader()
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_Nummer = 0;
                this.fgAufgelegt = false;
            }
        }
        
        /// <summary>
        /// Node with two IMSEndverschluss lists, the services found at it and one active device.
        /// </summary>
        public class IMSKnoten
        {
            public string m_IdGuid;
            public int m_Nummer;
            public string m_Bezeichnung;
            public string m_Klasse;
            public List<IMSMigration.IMSEndverschluss> m_Endverschluesse;
            /// <summary>
            /// Holds the same element type as m_Endverschluesse but is kept as a separate list.
            /// ZeigeDaten prints only m_Endverschluesse.
            /// </summary>
            public List<IMSMigration.IMSEndverschluss> m_SpleisskassettenTrennleisten;
            public List<IMSMigration.IMSDienst> m_VorkommendeDienste;
            public IMSMigration.IMSAktivesGeraet m_AktivesGeraet;

            public IMSKnoten()
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_Nummer = 0;
                this.m_Bezeichnung = "";
                this.m_Klasse = "";

                this.m_Endverschluesse = new List<IMSMigration.IMSEndverschluss>();
                this.m_SpleisskassettenTrennleisten = new List<IMSMigration.IMSEndverschluss>();
                this.m_VorkommendeDienste = new List<IMSMigration.IMSDienst>();
                // Every node starts with its own active device carrying a fixed label, so
                // m_AktivesGeraet is never null right after construction.
                this.m_AktivesGeraet = new IMSMigration.IMSAktivesGeraet("aktives Gerät");
            }
        }

        /// <summary>
        /// Groups IMSAnschluss entries. ZeigeDaten prints it as m_Bezeichnung and m_Unternummer
        /// joined by an underscore.
        /// </summary>
        public class IMSEndverschluss
        {
            public string m_IdGuid;
            public string m_Bezeichnung;
            public int m_Unternummer;
            public int m_AnzahlAnschluesse;
            /// <summary>
            /// Start, end and count of connections are stored separately. This class does not check
            /// them against each other or against m_Anschluesse.Count.
            /// </summary>
            public int m_StartAnschluss;
            public int m_EndAnschluss;
            public int m_KassettenNr;
            public List<IMSMigration.IMSAnschluss> m_Anschluesse;

            public IMSEndverschluss()
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_Bezeichnung = "";
                this.m_Unternummer = 0;
                this.m_AnzahlAnschluesse = 0;
                this.m_StartAnschluss = 0;
                this.m_EndAnschluss = 0;
                this.m_KassettenNr = 0;
                this.m_Anschluesse = new List<IMSMigration.IMSAnschluss>();
            }
        }

        /// <summary>
        /// Single connection. The owning IMSEndverschluss is fixed at construction, while the
        /// service and fibre references stay null until they are assigned.
        /// </summary>
        public class IMSAnschluss
        {
            public string m_IdGuid;
            public int m_Nummer;
            public string m_Anschluss;
            public string m_AnschlussNr;
            public string m_AnschlussZusatz;
            public string m_AnschlussKlasse;
            public int m_UnterNr;
            public string m_Bezeichnung;
            public string m_Klasse;
            public string m_Dienst;
            public string m_DienstZusatz;
            /// <summary>
            /// The only counter that starts at 1 instead of 0.
            /// </summary>
            public int m_Eintraege;
            public string m_Bemerkung;
            public bool fgSpleissung;
            public bool fgAktivAufgelegt;
            public IMSMigration.IMSEndverschluss m_ZugehoerigerEVS;
            public IMSMigration.IMSDienst m_AufgelegterDienst;
            /// <summary>
            /// Left and right fibre slots let one connection join two cables, for example at a
            /// splice.
            /// </summary>
            public IMSMigration.IMSKabelfaser m_AngeschlosseneKabelfaserLinks;
            public IMSMigration.IMSKabelfaser m_AngeschlosseneKabelfaserRechts;

            /// <summary>
            /// The caller passes the IMSEndverschluss the connection belongs to. The constructor
            /// does not add the connection to that object's m_Anschluesse.
            /// </summary>
            public IMSAnschluss(IMSMigration.IMSEndverschluss ZugehoerigerEVS)
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_Nummer = 0;
                this.m_Anschluss = "";
                this.m_AnschlussNr = "";
                this.m_AnschlussZusatz = "";
                this.m_AnschlussKlasse = "";
                this.m_UnterNr = 0;
                this.m_Bezeichnung = "";
                this.m_Klasse = "";
                this.m_Dienst = "";
                this.m_DienstZusatz = "";
                this.m_Eintraege = 1;
                this.m_Bemerkung = "";
                this.fgSpleissung = false;
                this.fgAktivAufgelegt = false;
                this.m_ZugehoerigerEVS = ZugehoerigerEVS;
            }
        }

        /// <summary>
        /// Link between two connections given by their string ids. The descriptive From/To fields
        /// start empty and are the ones ZeigeDaten prints.
        /// </summary>
        public class IMSVerknuepfung
        {
            public string m_IdGuid;
            public string m_IdAnschlussVon;
            public string m_EVSVon;
            public string m_AnschlussNrVon;
            public string m_AnschlussBezeichnungVon;
            public string m_IdAnschlussNach;
            public string m_EVSNach;
            public string m_AnschlussNrNach;
            public string m_AnschlussBezeichnungNach;
            public string m_KnotenNr;
            public string m_KnotenBezeichnung;

            /// <summary>
            /// Only the two ids are required. Every other field starts as an empty string, so it
            /// can be formatted without null checks.
            /// </summary>
            public IMSVerknuepfung(string IdAnschlussVon, string IdAnschlussNach)
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_IdAnschlussVon = IdAnschlussVon;
                this.m_IdAnschlussNach = IdAnschlussNach;
                this.m_EVSVon = "";
                this.m_AnschlussNrVon = "";
                this.m_AnschlussBezeichnungVon = "";
                this.m_EVSNach = "";
                this.m_AnschlussNrNach = "";
                this.m_AnschlussBezeichnungNach = "";
                this.m_KnotenNr = "";
                this.m_KnotenBezeichnung = "";
            }
        }
        
        /// <summary>
        /// Splice link row with cassette, module and cable connection numbers. It has no GUID key,
        /// unlike most model classes.
        /// </summary>
        public class IMSSpleissVerknuepfung
        {
            public int m_NrKassette;
            public int m_AnschlussNrKassette;
            public int m_AnschlussNrModul;
            public string m_Kabel;
            public int m_AnschlussNrKabel;

            public IMSSpleissVerknuepfung()
            {
                this.m_NrKassette = 0;
                this.m_AnschlussNrModul = 0;
                this.m_AnschlussNrKassette = 0;
                this.m_Kabel = "";
                this.m_AnschlussNrKabel = 0;
            }
        }
        
        /// <summary>
        /// Flat row of node assignment data. All fields are strings initialised to empty, so
        /// nullable or numeric source values have to be converted before they are stored.
        /// </summary>
        public class IMSKnotenBelegung
        {
            public string ID_KNOTEN;
            public string BEZEICHNUNG;
            public string KABEL_LINKS;
            public string FASER_LINKS;
            public string FASER_LINKS_NR;
            public string FASER_LINKS_ZUSATZ;
            public string KABEL_RECHTS;
            public string FASER_RECHTS;
            public string FASER_RECHTS_NR;
            public string FASER_RECHTS_ZUSATZ;
            public string ENDVERSCHLUSS;
            public string ANSCHLUSS;
            public string ANSCHLUSS_NR;
            public string ANSCHLUSS_ZUSATZ;
            public string ANSCHLUSSKLASSE;
            public string DIENST;
            public string BEMERKUNG;

            public IMSKnotenBelegung()
            {
                this.ID_KNOTEN = "";
                this.BEZEICHNUNG = "";
                this.KABEL_LINKS = "";
                this.FASER_LINKS = "";
                this.FASER_LINKS_NR = "";
                this.FASER_LINKS_ZUSATZ = "";
                this.KABEL_RECHTS = "";
                this.FASER_RECHTS = "";
                this.FASER_RECHTS_NR = "";
                this.FASER_RECHTS_ZUSATZ = "";
                this.ENDVERSCHLUSS = "";
                this.ANSCHLUSS = "";
                this.ANSCHLUSS_NR = "";
                this.ANSCHLUSS_ZUSATZ = "";
                this.ANSCHLUSSKLASSE = "";
                this.DIENST = "";
                this.BEMERKUNG = "";
            }
        }

        /// <summary>
        /// One node step of a service trace, holding the node and the IMSEndverschluss entries
        /// touched there. m_Knoten stays null until it is set.
        /// </summary>
        public class IMSVerfolgungKnoten
        {
            public IMSMigration.IMSKnoten m_Knoten;
            public List<IMSMigration.IMSVerfolgungEVS> m_Endverschluesse;

            public IMSVerfolgungKnoten()
            {
                this.m_Endverschluesse = new List<IMSMigration.IMSVerfolgungEVS>();
            }
        }

        /// <summary>
        /// Within a trace node, pairs one IMSEndverschluss with the connections used on it. m_EVS
        /// stays null until it is set.
        /// </summary>
        public class IMSVerfolgungEVS
        {
            public IMSMigration.IMSEndverschluss m_EVS;
            public List<IMSMigration.IMSAnschluss> m_Anschluesse;

            public IMSVerfolgungEVS()
            {
                this.m_Anschluesse = new List<IMSMigration.IMSAnschluss>();
            }
        }

        /// <summary>
        /// Device that collects IMSAktiverAnschluss entries. IMSKnoten creates one automatically.
        /// </summary>
        public class IMSAktivesGeraet
        {
            public string m_IdGuid;
            public string m_Bezeichnung;
            public List<IMSMigration.IMSAktiverAnschluss> m_VerknuepfteAnschluesse;

            public IMSAktivesGeraet(string Bezeichnung)
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_Bezeichnung = Bezeichnung;
                this.m_VerknuepfteAnschluesse = new List<IMSMigration.IMSAktiverAnschluss>();
            }
        }

        /// <summary>
        /// Wraps a reference to an existing IMSAnschluss. m_Nummer starts at 0.
        /// </summary>
        public class IMSAktiverAnschluss
        {
            public string m_IdGuid;
            public int m_Nummer;
            public IMSMigration.IMSAnschluss m_VerknuepfterAnschluss;

            public IMSAktiverAnschluss(IMSMigration.IMSAnschluss VerknuepfterAnschluss)
            {
                this.m_IdGuid = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                this.m_Nummer = 0;
                this.m_VerknuepfterAnschluss = VerknuepfterAnschluss;
            }
        }
        #endregion

        #region "Enumerationen"
        /// <summary>
        /// Explicit int values are set, so the numeric values stay fixed even if members are
        /// reordered.
        /// </summary>
        public enum Netz : int
        {
            Kupfer = 0,
            LWL = 1
        };
        #endregion

        #region "Private Funktionen"
        /// <summary>
        /// Clears m_tbInfo and lists the first m_AnzuzeigendeKnoten nodes with their
        /// IMSEndverschluss and connection lines, then writes the SQL file. It always returns true.
        /// </summary>
        private bool ZeigeDaten()
        {
            this.m_tbInfo.Text = "";

            int Anzahl = 0;

            foreach (IMSMigration.IMSKnoten Knoten in this.m_IMSKnoten)
            {
                // The counter is raised before the check. With m_AnzuzeigendeKnoten = 3, nodes 1
                // to 3 are printed and the loop stops on the fourth. A limit of 0 prints no node,
                // but the SQL file is still written.
                Anzahl += 1;

                if (Anzahl > this.m_AnzuzeigendeKnoten)
                {
                    break;
                }

                this.m_tbInfo.AppendText(string.Format("NUMMER: {0}" + Environment.NewLine, Knoten.m_Nummer));
                this.m_tbInfo.AppendText(string.Format("NAME: {0}" + Environment.NewLine, Knoten.m_Bezeichnung));
                this.m_tbInfo.AppendText(string.Format("KLASSE: {0}" + Environment.NewLine, Knoten.m_Klasse));

                foreach (IMSMigration.IMSEndverschluss EVS in Knoten.m_Endverschluesse)
                {
                    // Example: m_Bezeichnung "K7" with m_Unternummer 2 prints as "K7_2".
                    this.m_tbInfo.AppendText(string.Format("\t\tEVS: {0}_{1}" + Environment.NewLine, EVS.m_Bezeichnung, EVS.m_Unternummer));
                    this.m_tbInfo.AppendText(string.Format("\t\tANSCHLUESSE: {0}" + Environment.NewLine, EVS.m_AnzahlAnschluesse));

                    foreach (IMSMigration.IMSAnschluss Anschluss in EVS.m_Anschluesse)
                    {
                        // The service text is added only when m_Dienst is neither null nor
                        // whitespace. Otherwise the line ends after the name in parentheses.
                        this.m_tbInfo.AppendText(string.Format("\t\t\t\tANSCHLUSS: {0} ({1}){2}" + Environment.NewLine, Anschluss.m_Nummer, Anschluss.m_Bezeichnung, (!string.IsNullOrWhiteSpace(Anschluss.m_Dienst) ? " Dienst: " + Anschluss.m_Dienst : "")));
                    }
                }

                this.m_tbInfo.AppendText(string.Format("--- VERKNÜPFUNGEN ---" + Environment.NewLine));
                
                // The full m_IMSVerknuepfungen list is not filtered by node, so it is printed
                // again inside the block of each displayed node.
                foreach (IMSMigration.IMSVerknuepfung Verknuepfung in this.m_IMSVerknuepfungen)
                {
                    this.m_tbInfo.AppendText(string.Format("Von EVS {0} Anschluss {1} ({2}) nach EVS {3} Anschluss {4} ({5})" + Environment.NewLine, Verknuepfung.m_EVSVon, Verknuepfung.m_AnschlussNrVon, Verknuepfung.m_AnschlussBezeichnungVon, Verknuepfung.m_EVSNach, Verknuepfung.m_AnschlussNrNach, Verknuepfung.m_AnschlussBezeichnungNach));
                }
                
                this.m_tbInfo.AppendText(string.Format("--------------------------------------------------------------" + Environment.NewLine));
            }

            // Runs after the loop regardless of how many nodes were shown.
            this.SchreibeSQLs();
            return true;
        }

        /// <summary>
        /// Writes all collected statements to one text file in the user's temp folder, appending a
        /// semicolon to each.
        /// </summary>
        private void SchreibeSQLs()
        {
            this.m_tbInfo.AppendText(string.Format("Schreibe SQLs..."));

            string tmp = System.IO.Path.GetTempPath();
            // The timestamp is zero-padded with {n:00}, so month 3 becomes "03" and second 7
            // becomes "07". Files written in different seconds therefore get different names, and
            // names sort by time.
            string SQLPath = System.IO.Path.Combine(tmp, string.Format("IMSMigration_SQLs_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.txt", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            // The single-path StreamWriter constructor overwrites an existing file of the same
            // name and writes UTF-8.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(SQLPath);

            // SET DEFINE OFF is a SQL*Plus command that stops "&" inside string literals from
            // being read as a substitution variable when the file is run as a script.
            sw.WriteLine("SET DEFINE OFF;");

            // The order of the blocks is the run order of the script: deletions first, then nodes,
            // cables, services and finally m_SQLs. Statements in later blocks may rely on rows
            // created by earlier ones, so reordering changes the result.
            foreach (string SQL in this.m_SQLsLoeschen)
            {
                sw.WriteLine(SQL + ";");
            }

            foreach (string SQL in this.m_SQLsKnoten)
            {
                sw.WriteLine(SQL + ";");
            }

            foreach (string SQL in this.m_SQLsKabel)
            {
                sw.WriteLine(SQL + ";");
            }

            foreach (string SQL in this.m_SQLsDienste)
            {
                sw.WriteLine(SQL + ";");
            }

            foreach (string SQL in this.m_SQLs)
            {
                sw.WriteLine(SQL + ";");
            }

            // Close flushes the buffered text. If an earlier write throws, this line is skipped
            // and the file can be left incomplete.
            sw.Close();

            this.m_tbInfo.AppendText(string.Format("beendet!" + Environment.NewLine));
        }

        /// <summary>
        /// Shows the progress bar and resets it to 0 of anzahlSchritte. It does nothing when no bar
        /// is attached.
        /// </summary>
        private void FortschrittInit(int anzahlSchritte)
        {
            if (this.m_pbFortschritt != null)
            {
                this.m_pbFortschritt.Visible = true;
                this.m_pbFortschritt.Minimum = 0;
                this.m_pbFortschritt.Maximum = anzahlSchritte;
                this.m_pbFortschritt.Value = 0;
            }
        }

        /// <summary>
        /// Sets the label, lets the window process pending messages so the change is painted during
        /// a long loop, then moves the bar one step. ProgressBar.Value throws
        /// ArgumentOutOfRangeException above Maximum, so after FortschrittInit(n) this may be
        /// called at most n times.
        /// </summary>
        private void FortschrittSetzen(string Text)
        {
            if (this.m_lblFortschritt != null) { this.m_lblFortschritt.Text = Text; }

            Application.DoEvents();

            if (this.m_pbFortschritt != null)
            {
                this.m_pbFortschritt.Value += 1;
            }
        }


        /// <summary>
        /// Runs one statement in its own transaction. A blank SQL still opens and commits an empty
        /// transaction and returns true.
        /// </summary>
        private bool SQLAusfuehren(string SQL)
        {
            this.m_DB.TransaktionBeginnen();

            if (!string.IsNullOrWhiteSpace(SQL))
            {
                if (this.m_DB.SQLAktion(SQL) == false)
                {
                    // Roll back before logging and returning, so a failed statement leaves no open
                    // transaction on m_DB.
                    this.m_DB.TransaktionAbbrechen();

                    if (this.m_Log != null)
                    {
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, string.Format("Fehler bei SQL:\r\n\r\n{0}\r\n", SQL));
                    }

                    return false;
                }
            }

            this.m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Runs all statements in a single transaction. The first failure rolls back every
        /// statement already run in this call and stops. Blank or whitespace entries are skipped
        /// and do not count as failures.
        /// </summary>
        private bool SQLsAusfuehren(List<string> SQLs)
        {
            this.m_DB.TransaktionBeginnen();

            foreach (string SQL in SQLs)
            {
                if (!string.IsNullOrWhiteSpace(SQL))
                {
                    if (this.m_DB.SQLAktion(SQL) == false)
                    {
                        this.m_DB.TransaktionAbbrechen();

                        if (this.m_Log != null)
                        {
                            this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, string.Format("Fehler bei SQL:\r\n\r\n{0}\r\n", SQL));
                        }

                        return false;
                    }
                }
            }

            this.m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Looks up the provider and connection template for DatenQuellenName in the parameter
        /// database, fills in the template placeholders, opens a new m_DB and runs the source's
        /// setup statements. Any failure or exception is logged when m_Log exists and returns
        /// false.
        /// </summary>
        private bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            string provider = "";
            string verbindungsString = "";
            string dbms = "";
            string datenquelle = "";
            string anmeldename = "";
            string kennwort = "";
            string sqlNachVerbindung = "";

            try
            {
                // Quotes in the name are doubled so that a name like O'Neil stays inside the
                // string literal.
                string sql = string.Format("SELECT\r\n" +
                                        "                                        p.Provider,\r\n" +
                                        "                                        p.VerbindungsString,\r\n" +
                                        "                                        p.DBMS,\r\n" +
                                        "                                        q.Datenquelle,\r\n" +
                                        "                                        q.Anmeldename,\r\n" +
                                        "                                        q.Kennwort,\r\n" +
                                        "                                        q.SQLNachVerbindung \r\n" +
                                        "                                      FROM\r\n" +
                                        "                                        T_Daten_Provider p,\r\n" +
                                        "                                        T_Daten_Quellen q\r\n" +
                                        "                                      WHERE\r\n" +
                                        "                                        p.Name = q.Provider\r\n" +
                                        "                                        AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));

                if (!this.m_FormHaupt.m_DBPara.SQLAbfrage(sql))
                {
                    return false;
                }
                // When no row matches, all fields keep their empty defaults and the connect
                // attempt below runs with an empty provider.
                if (this.m_FormHaupt.m_DBPara.Reader.Read())
                {
                    provider = this.m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    verbindungsString = this.m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    dbms = this.m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    datenquelle = this.m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                    anmeldename = this.m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    kennwort = this.m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    sqlNachVerbindung = this.m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // The ^JetProvider placeholder is replaced only for OleDb providers, matched
                    // case-insensitively at the start of the provider name.
                    if (Regex.IsMatch(provider, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase))
                    {
                        verbindungsString = verbindungsString.Replace("^JetProvider", this.m_FormHaupt.m_JetProvider);
                    }
                }
                this.m_FormHaupt.m_DBPara.Reader.Close();

                // Relative Verzeichnisangaben bei Jet-Quellen sind relativ zum Pfad der Parameterdatenbank
                if ((dbms == "Jet") && (System.IO.Path.GetDirectoryName(datenquelle) == ""))
                {
                    // Path.GetDirectoryName("daten.mdb") returns "", so a bare file name is placed
                    // next to the parameter database. With a parameter path of X:\P\para.mdb it
                    // becomes X:\P\daten.mdb. A name that already has a folder part is left
                    // unchanged.
                    datenquelle = System.IO.Path.GetDirectoryName(this.m_FormHaupt.m_MDBParaPfad) + "\\" + datenquelle;
                }

                // An empty password is replaced by a fixed default before the placeholders are
                // filled in.
                if (kennwort == "") { kennwort = "Admin"; }

                // Placeholders are plain text replacements. Each occurrence of ^Datenquelle,
                // ^Anmeldename and ^Kennwort is replaced, and a template without them passes
                // through unchanged.
                verbindungsString = verbindungsString.Replace("^Datenquelle", datenquelle);
                verbindungsString = verbindungsString.Replace("^Anmeldename", anmeldename);
                verbindungsString = verbindungsString.Replace("^Kennwort", kennwort);

                // For this source, compared case-insensitively, the built string is discarded and
                // the parameter database's own connection string is used. The provider still comes
                // from the row read above.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    verbindungsString = this.m_FormHaupt.m_DBPara.VerbindungsString;
                }

                // A new factory object is assigned to m_DB here, replacing whatever it referred to
                // before.
                this.m_DB = new SYVELIO.DBFactory();

                if (this.m_DB.Verbinden(provider, verbindungsString) == false)
                {
                    if (this.m_Log != null)
                    {
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    }

                    return false;
                }

                if (!string.IsNullOrEmpty(sqlNachVerbindung.Trim()))
                {
                    // Multiline makes ^ and $ match at each line, so the text is split at lines
                    // holding only "#" with optional spaces. For "A\n#\nB" the pieces are "A\n"
                    // and "\nB".
                    string[] trenner = System.Text.RegularExpressions.Regex.Split(sqlNachVerbindung, @"^\s*#\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);
                    foreach (string Sql in trenner)
                    {
                        // These statements run without a transaction. Pieces run before a failing
                        // one stay in effect, and the remaining pieces are not run.
                        if (this.m_DB.SQLAktion(Sql) == false)
                        {
                            if (this.m_Log != null)
                            {
                                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", Sql));
                            }

                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex.ToString()));
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes the log so its file is complete on disk, then opens it in Notepad when
        /// m_fgZeigeLog is set. m_fgLogAngezeigt makes that happen at most once per instance.
        /// </summary>
        private void OeffneLog()
        {
            if (this.m_Log != null) { this.m_Log.Schliessen(); }

            // The null check still works after Schliessen because only the log's file is closed
            // and the m_Log reference remains set.
            if (this.m_Log != null && this.m_fgZeigeLog == true && this.m_fgLogAngezeigt == false)
            {
                this.m_fgLogAngezeigt = true;
                System.Diagnostics.Process.Start("notepad.exe", this.m_LogDatei);
            }
        }

        /// <summary>
        /// Closes the log and the database where they exist and always returns true, so it can be
        /// called whether or not DatenQuelleVerbinden succeeded.
        /// </summary>
        private bool VerbindungenSchliessen()
        {
            if (this.m_Log != null) { this.m_Log.Schliessen(); }
            if (this.m_DB != null) { this.m_DB.Schliessen(); }

            return true;
        }
        #endregion
    }
}
