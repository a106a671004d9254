/*
 * Holds plain data objects whose public fields are all strings. StromStation keeps a number and a
 * name. NSAnlage describes a low-voltage installation with sixteen fields, all set by one
 * constructor. NSAbgang describes an outgoing feeder and has two constructors: one links the
 * feeder to an installation number and an ENum, and the other carries cable details. Each
 * constructor leaves the fields it does not cover null.
 */
using System.Data.OleDb;
using System.Windows.Forms;

namespace TelbeNia
{
    // Klasse StromStation nur mit Felder
    public class StromStation
    {
        public string m_Nummer;          
        public string m_Name;            

        /// <summary>
        /// Copies both arguments unchanged with no checks, so either may be null or empty.
        /// </summary>
        public StromStation(string Nummer, string Name)
        {
            m_Nummer = Nummer;
            m_Name = Name;
        }

    }

    // Klasse NSAnlage mit Felder für die Nieserspannungsanlage, damit auf Tabelle zugegriffen werden kann.
    public class NSAnlage
    {
        public string m_Nummer;               
        public string m_Bezeichnung;          
        /// <summary>
        /// Ratings, counts and dates are kept as text here, so no numeric or date format is
        /// enforced.
        /// </summary>
        public string m_Nennstrom;            
        public string m_Wandleranschluss;     
        public string m_Wandleranschlusswert; 
        public string m_Wandlerfaktor;        
        public string m_Trennlasche;          
        public string m_Rueckleistungsrelais; 
        public string m_Hersteller;           
        public string m_Typ;                  
        public string m_Strassenbeleuchtung;  
        public string m_Helligkeitszone;      
        public string m_Eigentuemer;          
        public string m_Inbetriebnahme;       
        public string m_AnzahlAbgaenge;       
        public string m_Bemerkung;            


        /// <summary>
        /// All sixteen parameters are strings assigned by position, so passing two of them in the
        /// wrong order still compiles and silently fills the wrong fields.
        /// </summary>
        public NSAnlage(string Nummer, string Bezeichnung, string Nennstrom, string Wandleranschluss, string Wandleranschlusswert, string Wandlerfaktor, string Trennlasche, string Rueckleistungsrelais, string Hersteller, string Typ, string Strassenbeleuchtung, string Helligkeitszone, string Eigentuemer, string Inbetriebnahme, string AnzahlAbgaenge, string Bemerkung)
        {
            this.m_Nummer = Nummer;
            this.m_Bezeichnung = Bezeichnung;
            this.m_Nennstrom = Nennstrom;
            this.m_Wandleranschluss = Wandleranschluss; ;
            this.m_Wandleranschlusswert = Wandleranschlusswert;
            this.m_Wandlerfaktor = Wandlerfaktor;
            this.m_Trennlasche = Trennlasche;
            this.m_Rueckleistungsrelais = Rueckleistungsrelais;
            this.m_Hersteller = Hersteller;
            this.m_Typ = Typ;
            this.m_Strassenbeleuchtung = Strassenbeleuchtung;
            this.m_Helligkeitszone = Helligkeitszone;
            this.m_Eigentuemer = Eigentuemer;
            this.m_Inbetriebnahme = Inbetriebnahme;
            this.m_AnzahlAbgaenge = AnzahlAbgaenge;
            this.m_Bemerkung = Bemerkung;


        }
    }

    // Klasse NSAbgang mit Felder für den Abgang, damit auf Tabelle zugegriffen werden kann.
    public class NSAbgang
    {
        /// <summary>
        /// Filled from the VerteilerNummer parameter of the six-argument constructor and null when
        /// the eight-argument constructor is used.
        /// </summary>
        public string m_AnlagenNummer;       
        public string m_Nummer;              
        public string m_Bezeichnung;         
        public string m_SicherungTyp;        
        public string m_SicherungAusloesewert;
        public string m_Wandlerwert;          
        public string m_Kabelart;             
        public string m_Querschnitt;          
        public string m_KabelFarbcode;        
        /// <summary>
        /// Set only by the six-argument constructor.
        /// </summary>
        public string m_ENum;                 


        /// <summary>
        /// Which overload runs is decided only by the argument count, six here against eight below,
        /// because every parameter of both is a string.
        /// </summary>
        public NSAbgang(string VerteilerNummer, string Nummer, string SicherungTyp, string SicherungAusloesewert, string Wandlerwert, string ENum)
        {
            this.m_AnlagenNummer = VerteilerNummer;
            this.m_Nummer = Nummer;
            this.m_SicherungTyp = SicherungTyp;
            this.m_SicherungAusloesewert = SicherungAusloesewert;
            this.m_Wandlerwert = Wandlerwert;
            this.m_ENum = ENum;

            // Bezeichnung, Farbcode, Kabelart und Querschnitt bleiben null, da sie nicht in Tabelle gefüllt werden
            this.m_Bezeichnung = null;
            this.m_KabelFarbcode = null;
            this.m_Kabelart = null;
            this.m_Querschnitt = null;


        }
        /// <summary>
        /// Unlike the first constructor, this one fills the description and cable fields and leaves
        /// the installation number and ENum null.
        /// </summary>
        public NSAbgang(string Nummer, string Bezeichnung, string KabelFarbcode, string Kabelart, string Querschnitt, string SicherungTyp, string SicherungAusloesewert, string Wandlerwert)
        {
            this.m_Nummer = Nummer;
            this.m_Bezeichnung = Bezeichnung;
            this.m_KabelFarbcode = KabelFarbcode;
            this.m_Kabelart = Kabelart;
            this.m_Querschnitt = Querschnitt;
            this.m_SicherungTyp = SicherungTyp;
            this.m_SicherungAusloesewert = SicherungAusloesewert;
            this.m_Wandlerwert = Wandlerwert;

            //Nicht belegte Felder auf null setzen
            this.m_AnlagenNummer = null;
            this.m_ENum = null;

        }
    }

}
