/*
 * Loads one report record per object ID. GibSQL fetches an SQL template from a general parameter
 * into m_SQL. DatenEinlesen then puts a numeric object ID in place of the placeholder, runs the
 * query through the main form's database factory, copies the first row's columns as strings into a
 * private record and appends it to m_FW_Objekte. GibSQL therefore has to succeed before
 * DatenEinlesen, and both rely on the one main form passed to the constructor. SpaltenIndex
 * separately finds a column of the main form's grid by header text, and the remaining classes are
 * plain holders of strings set by their constructors.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using SYVELIO;
using syneVo;
using DBFactory = SYVELIO.DBFactory;

namespace TelbeNia
{
   /// <summary>
   /// Each instance keeps its own template and record list, so records collected by repeated
   /// DatenEinlesen calls stay with the instance that read them.
   /// </summary>
   public class FW_HausstationBerichtErstellen
   {
      /// <summary>
      /// The main form supplies the grid, m_Dol, the database factory m_DB and the general
      /// parameters; they are reached through it on every use rather than cached here.
      /// </summary>
      private syneVo.FormHaupt  m_FormHaupt;
      /// <summary>
      /// Starts as the empty string and later holds the template loaded by GibSQL. Replace returns
      /// a new string, so each DatenEinlesen call works on a copy and the "^ObjektId" placeholder
      /// stays here for later calls.
      /// </summary>
      private string           m_SQL;

      /// <summary>
      /// Grows by one entry per successful DatenEinlesen call. Nothing here removes entries or
      /// checks for an object already read, so reading the same ID twice gives two entries.
      /// </summary>
      private List<TelbeNia_FW_Hausstation> m_FW_Objekte;

      /// <summary>
      /// Returns the index of the first column of m_FormHaupt.m_DataGrid whose header matches the
      /// name or m_Dol.Ueb's text for it, else -1. When fgFlrMdg is true, a missing column also
      /// shows a message.
      /// </summary>
      private int SpaltenIndex (DataGridView dgv, string SpaltenName, bool fgFlrMdg  )
      {
         // A null or empty name returns -1 at once, without a message even when fgFlrMdg is true.
         if ( string.IsNullOrEmpty ( SpaltenName ) )
         {
            return -1;
         }

         int lSaltenIndex = -1;
         foreach  (DataGridViewColumn Spalte in m_FormHaupt.m_DataGrid.Columns)
         {
            // Both texts are joined as regex alternatives and matched anywhere in the header,
            // ignoring case, so partial matches count. For "Name", a header "Objektname" matches,
            // and whichever matching column comes first in column order wins. Characters with
            // regex meaning in either text act as pattern syntax, not literals.
            if ( Regex.IsMatch ( Spalte.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase ) )
            {
              lSaltenIndex = Spalte.Index;
              break;
            }
         }

         if ( lSaltenIndex == -1 )
         {
            if ( fgFlrMdg )
            {
               // The column is named by its Ueb text, inserted through string.Format into the Ueb
               // text of the message template.
               MeldungsFenster.Zeigen ( string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
            }
            return -1;
         }

         return lSaltenIndex;
      }

      public FW_HausstationBerichtErstellen ( syneVo.FormHaupt frmHaupt )
      {
         m_FormHaupt = frmHaupt;
         m_SQL       = "";

         m_FW_Objekte = new List<TelbeNia_FW_Hausstation> ();
      }

      /// <summary>
      /// GibParAllg writes the template into m_SQL through the ref argument. On failure a message
      /// naming the parameter path is shown and false is returned, so the caller must not go on to
      /// DatenEinlesen.
      /// </summary>
      public bool GibSQL ()
      {
         if ( !m_FormHaupt.GibParAllg("Fernwärme > Hausstationen > Bericht > SQL", ref m_SQL, false ) )
         {
            // The text here is a fixed string with the parameter path inserted, not passed through
            // m_Dol.Ueb like the column message above.
            MeldungsFenster.Zeigen(string.Format("Parameter für den Verteiler SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Fernwärme > Hausstationen > Bericht > SQL") );
            return false;
         }

         return true;
      }

      /// <summary>
      /// Returns true only when the ID parses and the query yields at least one row, and only the
      /// first row is read. A bad ID, a failed query and an empty result all return false without a
      /// message from this method.
      /// </summary>
      public bool DatenEinlesen ( string ObjektID )
      {
         long lObjektID;
         // NumberStyles.Integer allows surrounding white space and a leading sign but no
         // separators. " 42 " becomes 42 and "-7" becomes -7, while "4.2" or "1,000" fail, and the
         // method returns false before any query.
         if ( ! long.TryParse ( ObjektID, NumberStyles.Integer, CultureInfo.InvariantCulture, out lObjektID ) )
         {
            return false;
         }

         // The parsed value is formatted again with the invariant culture, so only digits and an
         // optional minus sign reach the SQL text. string.Replace is ordinal and case-sensitive,
         // so every "^ObjektId" is substituted but not "^objektid". If GibSQL has not run, the
         // template is still the empty string set in the constructor.
         string LocSQL = m_SQL.Replace ( "^ObjektId", lObjektID.ToString ( CultureInfo.InvariantCulture ) );

         DBFactory LocDBFactory = m_FormHaupt.m_DB;

         // SQLAbfrage signals failure by returning false; on success the rows are read through the
         // factory's Reader property.
         if ( ! LocDBFactory.SQLAbfrage ( LocSQL ) )
         {
            return false;
         }

         try
         {
         // Read advances to the first row; any further rows are left unread.
         if ( LocDBFactory.Reader.Read () )
         {
            // Columns are looked up by name, so the configured query has to supply each of these
            // names. If a lookup throws, the finally block below still closes the reader and the
            // exception leaves the method.
            string gObjGemeinde   = LocDBFactory.Reader["GEMEINDE"].ToString ();
            string gObjStrasse    = LocDBFactory.Reader["STRASSE"].ToString ();
            string gObjHnr        = LocDBFactory.Reader["HAUSNUMMER"].ToString ();
            string gObjStadtgebiet= LocDBFactory.Reader["STADTTEIL"].ToString ();
            string gObjName       = LocDBFactory.Reader["NAME"].ToString ();
            string gObjLage       = LocDBFactory.Reader["LAGE"].ToString ();
            string gObjID         = LocDBFactory.Reader["OBJEKT_ID"].ToString ();

            string gParaAW        = LocDBFactory.Reader["ANSCHLUSSWERT"].ToString ();
            string gParaWHL       = LocDBFactory.Reader["WAERMEHOECHSTLAST"].ToString ();
            string gParaTDiff     = LocDBFactory.Reader["TEMP_DIFF"].ToString ();
            string gParaWT        = LocDBFactory.Reader["WAERMETRAEGER"].ToString ();
            string gParaAnschArt  = LocDBFactory.Reader["ANSCHLUSSART"].ToString ();
            string gParaAnschJahr = LocDBFactory.Reader["ANSCHLUSSJAHR"].ToString ();
            string gParaUMstJahr  = LocDBFactory.Reader["UMSTELLUNGSJAHR"].ToString ();
            string gParaUeStation = LocDBFactory.Reader["DN_STATION"].ToString ();

            string gHzgAW         = LocDBFactory.Reader["ANSCHLUSSWERT_HZG"].ToString ();
            string gHzgRegler     = LocDBFactory.Reader["REGLER_HZG"].ToString ();
            string gHzgRLRegler   = LocDBFactory.Reader["RL_REGLER_HZG"].ToString ();
            string gHzgZaehler    = LocDBFactory.Reader["ZAEHLER_HZG"].ToString ();

            string gWWAW          = LocDBFactory.Reader["ANSCHLUSSWERT_BWW"].ToString ();
            string gWWRegler      = LocDBFactory.Reader["REGLER_BWW"].ToString ();
            string gWWZaehler     = LocDBFactory.Reader["ZAEHLER_BWW"].ToString ();

            // Variable and column names do not pair up by prefix here: gBegrW takes BEGR_O_WW and
            // gBegrOWW takes BEGRENZUNG_BWW, so follow the column name when tracing a value.
            string gBegrGes       = LocDBFactory.Reader["BEGRENZUNG"].ToString ();
            string gBegrW         = LocDBFactory.Reader["BEGR_O_WW"].ToString ();
            string gBegrOWW       = LocDBFactory.Reader["BEGRENZUNG_BWW"].ToString ();

            string gBemerkungen   = LocDBFactory.Reader["BEMERKUNGEN"].ToString ();

            string gInfWohnen     = LocDBFactory.Reader["WOHNGEBAEUDE"].ToString ();
            string gInfGewerbe    = LocDBFactory.Reader["GEWERBE"].ToString ();
            string gInfIndustrie  = LocDBFactory.Reader["INDUSTRIE"].ToString ();
            string gInfOeffentlich= LocDBFactory.Reader["OEFFENTLICH"].ToString ();
            string gInfWE         = LocDBFactory.Reader["WOHNEINHEITEN"].ToString ();
            string gInfHinweis    = LocDBFactory.Reader["HINWEIS"].ToString ();

            string gStatUe        = LocDBFactory.Reader["STUECK"].ToString ();
            string gStatHzg       = LocDBFactory.Reader["ZAEHLER_HZG_STUECK"].ToString ();
            string gStatWW        = LocDBFactory.Reader["ZAEHLER_BWW_STUECK"].ToString ();

            string gIntSchluessel = LocDBFactory.Reader["SCHLUESSELNR"].ToString ();

            string gEigName       = LocDBFactory.Reader["EIGNAME"].ToString ();
            string gEigStrasse    = LocDBFactory.Reader["STRASSE_HNR"].ToString ();
            string gEigPLZOrt     = LocDBFactory.Reader["PLZ_ORT"].ToString ();
            string gEigApa        = LocDBFactory.Reader["EIGENTUEMER_APA"].ToString ();
            string gEigTelefon    = LocDBFactory.Reader["TELEFON"].ToString ();
            string gApaName       = LocDBFactory.Reader["ANSPRECHPARTNER"].ToString ();
            string gApaTelefon    = LocDBFactory.Reader["TELEPHON_ANSP"].ToString ();

            string gALKISEigentuemer = LocDBFactory.Reader["EIGENTUEMER"].ToString ();

            // The reader is closed only after every column has been read into local strings;
            // reading a column after this line would fail. When no row is returned the reader is
            // closed as well and the method returns false.
            LocDBFactory.Reader.Close ();

            // All 44 arguments are strings matched by position only. Swapping two here or in the
            // constructor still compiles and moves data into the wrong field.
            m_FW_Objekte.Add ( new TelbeNia_FW_Hausstation ( 
               gObjGemeinde
              ,gObjStrasse
              ,gObjHnr
              ,gObjStadtgebiet
              ,gObjName
              ,gObjLage
              ,gObjID
              ,gParaAW
              ,gParaWHL
              ,gParaTDiff
              ,gParaWT
              ,gParaAnschArt
              ,gParaAnschJahr
              ,gParaUMstJahr
              ,gParaUeStation
              ,gHzgAW
              ,gHzgRegler
              ,gHzgRLRegler
              ,gHzgZaehler
              ,gWWAW
              ,gWWRegler
              ,gWWZaehler
              ,gBegrGes
              ,gBegrW
              ,gBegrOWW
              ,gBemerkungen
              ,gInfWohnen
              ,gInfGewerbe
              ,gInfIndustrie
              ,gInfOeffentlich
              ,gInfWE
              ,gInfHinweis
              ,gStatUe
              ,gStatHzg
              ,gStatWW
              ,gIntSchluessel
              ,gEigName
              ,gEigStrasse
              ,gEigPLZOrt
              ,gEigApa
              ,gEigTelefon
              ,gApaName
              ,gApaTelefon
              ,gALKISEigentuemer));

            // The reader was already closed above, and the finally block closes it again on this
            // path as well.
            return true;
         }

         return false;
         }
         finally
         {
            // Runs on every exit after a successful query, including exceptions, so the factory's
            // Reader is closed before the factory is used for another query.
            LocDBFactory.Reader.Close ();
         }
      }

      /// <summary>
      /// Private, so only DatenEinlesen creates instances. It holds one row as 44 public string
      /// fields with no conversion, which keeps numbers and years in the text form the reader
      /// produced.
      /// </summary>
      private class TelbeNia_FW_Hausstation
      {
         public string m_ObjGemeinde;
         public string m_ObjStrasse;
         public string m_ObjHnr;
         public string m_ObjStadtgebiet;
         public string m_ObjName;
         public string m_ObjLage;
         public string m_ObjID;

         public string m_ParaAW;
         public string m_ParaWHL;
         public string m_ParaTDiff;
         public string m_ParaWT;
         public string m_ParaAnschArt;
         public string m_ParaAnschJahr;
         public string m_ParaUmstJahr;
         public string m_ParaUeStation;

         public string m_HzgAW;
         public string m_HzgRegler;
         public string m_HzgRLRegler;
         public string m_HzgZaehler;

         public string m_WWAW;
         public string m_WWRegler;
         public string m_WWZaehler;

         public string m_BegrGes;
         public string m_BegrW;
         public string m_BegrOWW;

         public string m_Bemerkungen;

         public string m_InfWohnen;
         public string m_InfGewerbe;
         public string m_InfIndustrie;
         public string m_InfOeffentlich;
         public string m_InfWE;
         public string m_InfHinweis;

         public string m_StatUe;
         public string m_StatHzg;
         public string m_StatWW;

         public string m_IntSchluessel;

         public string m_EigName;
         public string m_EigStrasse;
         public string m_EigPLZOrt;
         public string m_EigApa;
         public string m_EigTelefon;

         public string m_ApaName;
         public string m_ApaTelefon;

         public string m_ALKISEigentuemer;

         /// <summary>
         /// Copies each parameter into the field of the same name, with no checks, so null or empty
         /// values are stored as given.
         /// </summary>
         public TelbeNia_FW_Hausstation (
            string ObjGemeinde
            ,string ObjStrasse
            ,string ObjHnr
            ,string ObjStadtgebiet
            ,string ObjName
            ,string ObjLage
            ,string ObjID
            ,string ParaAW
            ,string ParaWHL
            ,string ParaTDiff
            ,string ParaWT
            ,string ParaAnschArt
            ,string ParaAnschJahr
            ,string ParaUmstJahr
            ,string ParaUeStation
            ,string HzgAW
            ,string HzgRegler
            ,string HzgRLRegler
            ,string HzgZaehler
            ,string WWAW
            ,string WWRegler
            ,string WWZaehler
            ,string BegrGes
            ,string BegrW
            ,string BegrOWW
            ,string Bemerkungen
            ,string InfWohnen
            ,string InfGewerbe
            ,string InfIndustrie
            ,string InfOeffentlich
            ,string InfWE
            ,string InfHinweis
            ,string StatUe
            ,string StatHzg
            ,string StatWW
            ,string IntSchluessel
            ,string EigName
            ,string EigStrasse
            ,string EigPLZOrt
            ,string EigApa
            ,string EigTelefon
            ,string ApaName
            ,string ApaTelefon
            ,string ALKISEigentuemer
            )
         {
            m_ObjGemeinde    = ObjGemeinde;
            m_ObjStrasse     = ObjStrasse;
            m_ObjHnr         = ObjHnr;
            m_ObjStadtgebiet = ObjStadtgebiet;
            m_ObjName        = ObjName;
            m_ObjLage        = ObjLage;
            m_ObjID          = ObjID;

            m_ParaAW         = ParaAW;
            m_ParaWHL        = ParaWHL;
            m_ParaTDiff      = ParaTDiff;
            m_ParaWT         = ParaWT;
            m_ParaAnschArt   = ParaAnschArt;
            m_ParaAnschJahr  = ParaAnschJahr;
            m_ParaUmstJahr   = ParaUmstJahr;
            m_ParaUeStation  = ParaUeStation;

            m_HzgAW          = HzgAW;
            m_HzgRegler      = HzgRegler;
            m_HzgRLRegler    = HzgRLRegler;
            m_HzgZaehler     = HzgZaehler;

            m_WWAW           = WWAW;
            m_WWRegler       = WWRegler;
            m_WWZaehler      = WWZaehler;

            m_BegrGes        = BegrGes;
            m_BegrW          = BegrW;
            m_BegrOWW        = BegrOWW;

            m_Bemerkungen    = Bemerkungen;

            m_InfWohnen      = InfWohnen;
            m_InfGewerbe     = InfGewerbe;
            m_InfIndustrie   = InfIndustrie;
            m_InfOeffentlich = InfOeffentlich;
            m_InfWE          = InfWE;
            m_InfHinweis     = InfHinweis;

            m_StatUe         = StatUe;
            m_StatHzg        = StatHzg;
            m_StatWW         = StatWW;

            m_IntSchluessel  = IntSchluessel;

            m_EigName        = EigName;
            m_EigStrasse     = EigStrasse;
            m_EigPLZOrt      = EigPLZOrt;
            m_EigApa         = EigApa;
            m_EigTelefon     = EigTelefon;

            m_ApaName        = ApaName;
            m_ApaTelefon     = ApaTelefon;

            m_ALKISEigentuemer = ALKISEigentuemer;
         }
      }
   }

   /// <summary>
   /// Adds nothing to Vertriebsvorgang; the constructor only forwards Herkunft to the base
   /// constructor.
   /// </summary>
   public class FW_Hausanschlussvertrieb : Vertriebsvorgang
   {
      public FW_Hausanschlussvertrieb (string Herkunft) : base(Herkunft)
      {
      }
   }

   /// <summary>
   /// Holds 14 strings, all set by the single constructor in parameter order; no value is parsed or
   /// validated.
   /// </summary>
   public class Verteiler
   {
      public string   m_Nummer;
      public string   m_Bezeichnung;
      public string   m_Netzbezirk;
      public string   m_HerstellerVerteiler;
      public string   m_HerstellerLeisten;
      public string   m_Baujahr;
      public string   m_Bauart;
      public string   m_Erdung;
      public string   m_Bauanschluss;
      public string   m_LeistenBelegt;
      public string   m_LeistenFrei;
      public string   m_Lastschaltleisten;
      public string   m_Strassenbeleuchtung;
      public string   m_Bemerkung;

      public Verteiler ( string Nummer, string Bezeichnung, string Netzbezirk, string HerstellerVerteiler, string HerstellerLeisten, string Baujahr, string Bauart, string Erdung, string Bauanschluss, string LeistenBelegt, string LeistenFrei, string Lastschaltleisten, string Strassenbeleuchtung, string Bemerkung )
      {
         m_Nummer = Nummer;
         m_Bezeichnung = Bezeichnung;
         m_Netzbezirk = Netzbezirk;
         m_HerstellerVerteiler = HerstellerVerteiler;
         m_HerstellerLeisten = HerstellerLeisten;
         m_Baujahr = Baujahr;
         m_Bauart = Bauart;
         m_Erdung = Erdung;
         m_Bauanschluss = Bauanschluss;
         m_LeistenBelegt = LeistenBelegt;
         m_LeistenFrei = LeistenFrei;
         m_Lastschaltleisten = Lastschaltleisten;
         m_Strassenbeleuchtung = Strassenbeleuchtung;
         m_Bemerkung = Bemerkung;
      }
   }

   /// <summary>
   /// The two constructors fill different subsets. Both set Nummer, SicherungTyp and
   /// SicherungAusloesewert, and each sets its own remaining fields while explicitly nulling the
   /// others. Code using an instance can only tell how it was built by checking which fields are
   /// null.
   /// </summary>
   public class Leiste
   {
      public string   m_VerteilerNummer;
      public string   m_Nummer;
      public string   m_Zielbezeichnung;
      public string   m_Farbcode;
      public string   m_Kabelart;
      public string   m_Querschnitt;
      public string   m_SicherungTyp;
      public string   m_SicherungAusloesewert;
      public string   m_BZustand_Ist;

      public string   m_ENum;

      /// <summary>
      /// Sets VerteilerNummer and ENum along with the shared fields and leaves Zielbezeichnung,
      /// Farbcode, Kabelart, Querschnitt and BZustand_Ist null.
      /// </summary>
      public Leiste ( string VerteilerNummer, string Nummer, string SicherungTyp, string SicherungAusloesewert, string ENum )
      {
         m_VerteilerNummer       = VerteilerNummer;
         m_Nummer                = Nummer;
         m_SicherungTyp          = SicherungTyp;
         m_SicherungAusloesewert = SicherungAusloesewert;

         m_ENum                  = ENum;

         m_Zielbezeichnung = null;
         m_Farbcode = null;
         m_Kabelart = null;
         m_Querschnitt = null;
         m_BZustand_Ist = null;
      }

      /// <summary>
      /// Sets eight fields and leaves VerteilerNummer and ENum null, so an instance built this way
      /// carries no Verteiler number.
      /// </summary>
      public Leiste ( string Nummer, string Zielbezeichnung, string Farbcode, string Kabelart, string Querschnitt, string SicherungTyp, string SicherungAusloesewert, string BZustand_Ist )
      {
         m_Nummer                = Nummer;
         m_Zielbezeichnung       = Zielbezeichnung;
         m_Farbcode              = Farbcode;
         m_Kabelart              = Kabelart;
         m_Querschnitt           = Querschnitt;
         m_SicherungTyp          = SicherungTyp;
         m_SicherungAusloesewert = SicherungAusloesewert;
         m_BZustand_Ist          = BZustand_Ist;

         m_VerteilerNummer = null;
         m_ENum = null;
      }
   }
}
