using System;
using System.Collections.Generic;

namespace WelteVio
{
  /// <summary>
  /// Funktionen für Update der Stromstations-Attribute
  /// </summary>
  public partial class StromStationenUpdate
  {
    #region erforderliche Strukturen und Klassen
    /// <summary>
    /// Liste der importierten Stationen
    /// </summary>
    public class Stationsdaten
    {
      #region Variablen
      /// <summary>
      /// Holds one station with its inspection and its parts. m_Id and m_IdPruefung are string
      /// GUIDs, while Trafodaten keeps an int id.
      /// </summary>
      public string m_Id; // GUID der Tabelle Stromstationen
      public string m_IdPruefung; // GUID der Tabelle StromPruefuing
      public string m_UnterschriftPfad;
      public DateTime m_PruefungDatum;
      public string m_Pruefer;
      public string m_Pruefungsart;
      public string m_Art;
      public string m_Typ;
      public string m_HerstellNr;
      public string m_Kompensation;
      public string m_Tetrafunk;
      public string m_Batterieanlage;
      public string m_Zugang;
      public string m_SonstigerZugang;

      //Datenfeldstrukturen
      public List<Trafodaten> m_Trafos; // detaillierte Informationen zu den Trafos
      public List<MSAnlagedaten> m_MSAnlagen; // detaillierte Informationen zu den MS-Anlagen
      public List<NSAnlagedaten> m_NSAnlagen; // detaillierte Informationen zu den NS-Anlagen
      public List<Leistungsschalterdaten> m_Leistungsschalter; // detaillierte Informationen zu den Leistungsschaltern

      /// <summary>
      /// These are separate lists of the same types as m_Trafos and m_Leistungsschalter. Nothing in
      /// this class keeps the two in step.
      /// </summary>
      public List<Trafodaten> m_AktuelleTrafos; // aktuelle Trafo-Informationen
      public List<Leistungsschalterdaten> m_AktuelleLeistungsschalter; // aktuelle Leistungsschalter-Informationen
      #endregion Variablen

      /// <summary>
      /// Konstruktor
      /// </summary>
      public Stationsdaten()
      {
        // Strings start as "" and lists start empty, never null, so callers can add and compare
        // without null checks.
        m_Id = "";
        m_IdPruefung = "";
        // DateTime.Now is only a default. An unset inspection date reads as the moment of
        // construction, in local time.
        m_PruefungDatum = DateTime.Now;
        m_Pruefer = "";
        m_Pruefungsart = "";
        m_Art = "";
        m_Typ = ""; 
        m_HerstellNr = "";
        m_Kompensation = "";
        m_Tetrafunk = "";
        m_Batterieanlage = "";
        m_Zugang = "";
        m_SonstigerZugang = "";
        m_Trafos = new List<Trafodaten>();
        m_MSAnlagen = new List<MSAnlagedaten>();
        m_NSAnlagen = new List<NSAnlagedaten>();
        m_Leistungsschalter = new List<Leistungsschalterdaten>();
        m_AktuelleTrafos = new List<Trafodaten>();
        m_AktuelleLeistungsschalter = new List<Leistungsschalterdaten>();
      }
    } // Stationsdaten

    /// <summary>
    /// Liste der importierten Trafos
    /// </summary>
    public class Trafodaten
    {
      /// <summary>
      /// This is the only int id, and its default is 0. The other element classes keep string ids
      /// that start as "".
      /// </summary>
      public int m_Id; // OID der Tabelle Stromtrafo
      /// <summary>
      /// m_Pos is kept apart from m_Nummer, which is text here while the other element classes hold
      /// m_Nummer as int.
      /// </summary>
      public int m_Pos;

      // entspricht dem Datenkatalog
      public string m_Nummer;	
      /// <summary>
      /// Catalogue values such as Baujahr, UkProzent and LeistungkVA are held as unparsed text.
      /// </summary>
      public string m_Hersteller;
      public string m_Baujahr;
      public string m_Seriennummer;
      public string m_UkProzent;
      public string m_LeistungkVA;
      public string m_Isoliermedium;
      public string m_Oelauffangwanne;
      
      public Trafodaten()
      {
        m_Id = 0;
        m_Pos = 0;
        m_Nummer = "";
        m_Hersteller = "";	
        m_Baujahr = "";
        m_Seriennummer = "";
        m_UkProzent = "";
        m_LeistungkVA = "";
        m_Isoliermedium = "";
        m_Oelauffangwanne = "";
      }
    } // Trafodaten

    /// <summary>
    /// Liste der importierten MS-Anlagen
    /// </summary>
    public class MSAnlagedaten
    {
      public string m_Id; // OID der Tabelle Stromhausstation
      public int m_Nummer;
      public string m_Hersteller;
      public string m_Baujahr;
      public string m_Seriennummer;
      public string m_Isoliermedium;
      /// <summary>
      /// A text attribute of this MS unit, distinct from the station's list of
      /// Leistungsschalterdaten.
      /// </summary>
      public string m_Leistungsschalter;

      //Datenfeldstrukturen
      public List<MSFelddaten> m_Felder; // detaillierte Informationen zu den MS-Feldern
      
      /// <summary>
      /// m_Felder starts empty, not null, so fields can be added directly.
      /// </summary>
      public MSAnlagedaten()
      {
        m_Id = "";
        m_Nummer = 0;
        m_Hersteller = "";
        m_Baujahr = "";
        m_Seriennummer = "";
        m_Isoliermedium = "";
        m_Leistungsschalter = "";
        m_Felder = new List<MSFelddaten>();
      }
    } // MSAnlagedaten

    /// <summary>
    /// Liste der importierten MS-Felder
    /// </summary>
    public class MSFelddaten
    {
      public string m_Id; // OID der Tabelle Stromvsystemelement
      public int m_Nummer;
      
      // entspricht dem Datenkatalog
      public string m_Schalterart;
      public string m_Schalterzustand;
      public string m_Erdungsschalter;
      public string m_Kurzschlussanzeiger;
      public string m_Fernuebertragen;
      public string m_Spannungsanzeige;
      public string m_Messfeld;
      public string m_Bezeichnung;

      public MSFelddaten()
      {
        m_Id = "";
        m_Nummer = 0;
        m_Schalterart = "";
        m_Schalterzustand = "";
        m_Erdungsschalter = "";
        m_Kurzschlussanzeiger = "";
        m_Fernuebertragen = "";
        m_Spannungsanzeige = "";
        m_Messfeld = "";
        m_Bezeichnung = "";
      }
    } // MSFelddaten

    /// <summary>
    /// Liste der importierten NS-Anlagen
    /// </summary>
    public class NSAnlagedaten
    {
      public string m_Id;
      public int m_Nummer;	
      public string m_Typ;	
      public string m_Hersteller;	
      public string m_Baujahr;	
      public string m_Seriennummer;
      public string m_Abgaenge;	
      public string m_Kupplungsfeld;
      public string m_Sammelschiene;
      public string m_SammelschieneAbgaenge;

      public NSAnlagedaten()
      {
        m_Id = "";
        m_Nummer = 0;
        m_Typ = "";
        m_Hersteller = "";
        m_Baujahr = "";
        m_Seriennummer = "";
        m_Abgaenge = "";
        m_Kupplungsfeld = "";
        m_Sammelschiene = "";
        m_SammelschieneAbgaenge = "";
      }
    } // NSAnlagedaten

    /// <summary>
    /// Liste der importierten Leistungsschalter
    /// </summary>
    public class Leistungsschalterdaten
    {
      public string m_Id; // OID der Tabelle StromLeistungsschalter
      
      // entspricht dem Datenkatalog
      public int m_Nummer;
      /// <summary>
      /// Presence is stored as text, not bool. Its accepted values are not fixed in this class.
      /// </summary>
      public string m_Vorhanden;
      public string m_Hersteller;
      public string m_Typ;
      public string m_Einstellwert;

      public Leistungsschalterdaten()
      {
        m_Id = "";
        m_Nummer = 0;
        m_Vorhanden = "";
        m_Hersteller = "";
        m_Typ = "";
        m_Einstellwert = "";
      }
    } // Leistungsschalterdaten

    #endregion erforderliche Strukturen und Klassen
  } // StromStationenUpdate
}
