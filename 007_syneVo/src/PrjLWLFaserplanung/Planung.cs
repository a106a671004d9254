/*
 * Plans fibre-optic connections for the subscribers selected in the main form's grid and writes
 * the customers, services, cables, fibres, distribution fields and slot links it derives into the
 * database. Ausfuehren first runs Init, which parses range tables from configuration settings,
 * loads distributor and POP lookups and prepares parameterised commands whose SQL also comes from
 * settings. It then sorts the unplanned grid rows by fibre demand and calls AbnehmerBerechnen for
 * each one inside a single transaction. AbnehmerBerechnen builds one subscriber's path: customer
 * and service, BUDI box, access cable to the distributor, the distributor with splice module and
 * feeder cables to its POP when not yet present, then feeder fibres on the splice module, POP
 * patch field and active-device slots. The prepared commands, node maps, cable counter and
 * planning id are shared across subscribers, so a distributor or POP created for one subscriber is
 * reused by later ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Linq;
using System.Data.Common;
using System.Windows.Forms;
using SYVELIO;
using System.Diagnostics;

namespace PrjLWLFaserplanung
{
  /// <summary>
  /// The planning id is fixed when the object is built, so every call of Ausfuehren on the same
  /// instance writes its rows under that one id.
  /// </summary>
  public class Planung
  {

    /// <summary>
    /// Generated once per instance and written as ID_PLANUNG on every created customer, service,
    /// distributor, POP, distribution field and cable. It is also the ID_GUID of the planning row
    /// inserted by PlanungInit and the ID_PLANUNG of each ObjektMerken row.
    /// </summary>
    private string m_PlanungId = Guid.NewGuid().ToString();
    /// <summary>
    /// The main form supplies the database access (m_DB), the grid with the selected subscriber
    /// rows, the progress bar and label, and the configuration settings read through GibParAllg.
    /// </summary>
    private syneVo.FormHaupt m_FormHaupt;

    /// <summary>
    /// Read first in Init; its value replaces the "^Kunde" marker in every SQL text taken from the
    /// settings before the command is created.
    /// </summary>
    private string m_KundenKürzel;

    /// <summary>
    /// Filled in two steps: Ausfuehren takes only ENum, Nummer and Faserbedarf from the grid to
    /// sort the work, and AbnehmerBerechnen refills a fresh instance from the database by ENum.
    /// Spleißbedarf is never read from a row; it is derived from Faserbedarf through the splice
    /// table.
    /// </summary>
    private class AbnehmerInfo
    {
      public string Id_Guid;
      public int Nummer;
      public string Ortsteil;
      public string Straße;
      public string HausNr;
      public string FlrStkNr;
      public int Faserbedarf;
      public string DienstName;
      public int ENum;
      public int Spleißbedarf;
    };

    /// <summary>
    /// One row of the micro tube query for a subscriber. Einspeisepunkt holds "V" plus the
    /// distributor number when the tube leads to a distributor, Len becomes the access cable length
    /// and Nummer its tube label (ROHR_BEZ).
    /// </summary>
    private class MikrorohrInfo
    {
      public string Nummer;
      public string Einspeisepunkt;
      public string Mikrorohrverband;
      public string Querschnitt;
      public string Farbcode;
      public double Len;
      public int ENum;
    };

    /// <summary>
    /// One line of the splice table: demands from FaserbedarfVon to FaserbedarfBis, both inclusive,
    /// need Spleißbedarf spliced fibres.
    /// </summary>
    private class SpleißbedarfInfo
    {
      public int FaserbedarfVon;
      public int FaserbedarfBis;
      public int Spleißbedarf;
    };

    /// <summary>
    /// One BUDI box range; besides selecting Modell, FaserbedarfBis is used as the number of slots
    /// created in the box.
    /// </summary>
    private class BudiBoxInfo
    {
      public int FaserbedarfVon;
      public int FaserbedarfBis;
      public string Modell;
    };

    /// <summary>
    /// Maps an inclusive range of subscriber fibre demand to the fibre count of the access cable
    /// laid to that subscriber.
    /// </summary>
    private class KabelInfo
    {
      public int FaserbedarfVon;
      public int FaserbedarfBis;
      public int AnzahlFasern;
    };

    /// <summary>
    /// One feeder cable between a POP and a distributor as returned by the configured query;
    /// FaserNrFreiNext is the number of the first fibre still free and, with AnzahlFasern and the
    /// reserve, gives the remaining usable capacity.
    /// </summary>
    private class KabelZuführungInfo
    {
      public int Nummer;
      public string KabelId;
      public int AnzahlFasern;
      public int FaserNrFreiNext;
    };

    /// <summary>
    /// Reserve ranges are keyed on a cable's total fibre count, not on a subscriber's demand; the
    /// matching reserve is held back from use.
    /// </summary>
    private class FaserReserve
    {
      public int FaserAnzahlVon;
      public int FaserAnzahlBis;
      public int AnzahlReserveFasern;
    };

    /// <summary>
    /// A slot row of a distribution field; IdGuid is the row id that connect commands update, and
    /// the position in a list decides which fibre is paired with it.
    /// </summary>
    private class SteckplatzInfo
    {
      public int Nummer;
      public string IdGuid;
    };

    /// <summary>
    /// A fibre row; lists are built in query order so that fibre i pairs with slot i or with
    /// service fibre i.
    /// </summary>
    private class FaserInfo
    {
      public int Nummer;
      public string IdGuid;
    };

    /// <summary>
    /// Distributor data from the configured VerteilerInfo query: Faserbedarf is the distributor's
    /// total demand used to size its feeder cables, POPNr finds the POP when the distributor
    /// already exists.
    /// </summary>
    private class VerteilerInfo
    {
      public int Nummer;
      public string Typ;
      public int Faserbedarf;
      public int POPNr;
    };

    /// <summary>
    /// VerteilerTyp is used as a case-insensitive regular expression against a distributor type;
    /// AnzahlSteckplätze sizes the splice module created in it.
    /// </summary>
    private class SpleißmodulInfo
    {
      public string VerteilerTyp;
      public int AnzahlSteckplätze;
    };

    /// <summary>
    /// A feeder duct to a distributor. von holds "P" plus the POP number, AnzahlRohre caps how many
    /// feeder cables are laid, AussenDM selects the fibre-count list, and Len and Nummer go to each
    /// feeder cable.
    /// </summary>
    private class ZuführungsleerrohrInfo
    {
      public string Nummer;
      public string von;
      public string nach;
      public string Querschnitt;
      public double Len;
      public int AnzahlRohre;
      public int AussenDM;
      public int ENum;
    };

    /// <summary>
    /// Parsed from the three-part setting "Hersteller;Modell;AnzahlSteckplätze"; used for every
    /// patch field added in a POP.
    /// </summary>
    private class PatchFeldInfo
    {
      public string Hersteller;
      public string Modell;
      public int AnzahlSteckplätze;
    };

    /// <summary>
    /// The range lists below are filled in configuration order, and each lookup returns the first
    /// entry whose range contains the value, so earlier lines win where ranges overlap.
    /// </summary>
    private List<SpleißbedarfInfo> m_SpleißbedarfInfo = new List<SpleißbedarfInfo>();
    private List<BudiBoxInfo> m_BudiBoxInfo = new List<BudiBoxInfo>();
    private List<SpleißmodulInfo> m_SpleißmodulInfo = new List<SpleißmodulInfo>();
    private List<KabelInfo> m_AnschlusskabelInfo = new List<KabelInfo>();
    /// <summary>
    /// Outer duct diameter to the fibre counts of feeder cables that fit it, in configuration
    /// order; ZuführungKabelFasernErmitteln takes the first count that covers the demand.
    /// </summary>
    private Dictionary<int, List<int>> m_ZuführungskabelInfo = new Dictionary<int, List<int>>();
    private List<FaserReserve> m_FaserReserveInfo = new List<FaserReserve>();
    /// <summary>
    /// Every distributor known to the VerteilerInfo query, keyed by its number.
    /// </summary>
    private Dictionary<int, VerteilerInfo> m_VerteilerInfoMap = new Dictionary<int, VerteilerInfo>();
    /// <summary>
    /// Distributor number to node GUID, first loaded from the existing network and extended with
    /// each distributor created in this run; presence decides whether a distributor and its feeder
    /// are built.
    /// </summary>
    private Dictionary<int, string> m_VerteilerVorhandenMap = new Dictionary<int, string>();
    /// <summary>
    /// POP number to node GUID, loaded from the network and extended when a POP is created, so a
    /// POP is created at most once per run.
    /// </summary>
    private Dictionary<int, string> m_POPVorhandenMap = new Dictionary<int, string>();

    private PatchFeldInfo m_PatchFeldInfo = new PatchFeldInfo();

    /// <summary>
    /// Commands are prepared once in Init from settings and reused for every subscriber. Parameter
    /// values persist between executions, so each helper sets every parameter of a shared command
    /// before executing it.
    /// </summary>
    private DbCommand m_CmdAbnehmerInfoAusENum;
    private DbCommand m_CmdMikrorohrInfoAusAbnehmer;
    private DbCommand m_CmdKundeErzeugen;
    private DbCommand m_CmdDienstErzeugen;
    private DbCommand m_CmdPOPErzeugen;
    private DbCommand m_CmdVerteilerErzeugen;
    private DbCommand m_CmdRangierfeldErzeugen;
    private DbCommand m_CmdKabelErzeugen;
    private DbCommand m_CmdSteckplatzInfoAusRangierfeld;
    private DbCommand m_CmdFaserInfoAusKabelId;
    private DbCommand m_CmdFaserInfoAusDienstId;
    private DbCommand m_CmdObjektMerken;
    private DbCommand m_CmdRangierfeldLinksAnschliessen;
    private DbCommand m_CmdRangierfeldRechtsAnschliessen;
    private DbCommand m_CmdAnschlussNächsterSteckplatzInSpleißmodul;
    private DbCommand m_CmdZuführungsleerrohrInfo;
    private DbCommand m_CmdZuführungKabelInfo;
    private DbCommand m_CmdZuführungKabelFasern;
    private DbCommand m_CmdPOPNächstePatchfeldNr;
    private DbCommand m_CmdPOPSteckplätzeAusPatchfeldern;
    private DbCommand m_CmdPOPAktivesGerätNächsteSteckplatzNr;
    private DbCommand m_CmdPOPAktivesGerätSteckplätze;
    private DbCommand m_CmdSteckplatzVerbindung;
    private DbCommand m_CmdAktivesGerätAnzahlSteckplätze;
    private DbCommand m_CmdDienstAuflegen;

    /// <summary>
    /// Next free cable number: starts at the highest existing number plus one and is
    /// post-incremented at each KabelSchreiben call, including for feeder cables.
    /// </summary>
    private int m_KabelNrNext = 0;
    /// <summary>
    /// Counts subscribers that got through to ObjektMerken; subscribers without micro tubes return
    /// early and are not counted. Shown in the final message.
    /// </summary>
    private int m_nAbnehmerBerechnet = 0;
    /// <summary>
    /// Makes AbnehmerBerechnen call PlanungInit only for the first subscriber of this instance, so
    /// one planning row is inserted.
    /// </summary>
    private bool m_fgPlanungInit = false;

    /// <summary>
    /// GUID of the LWL project row whose name matches the configured project name; written as
    /// ID_PROJEKT on created rows.
    /// </summary>
    private string m_LWLInfrastrukturProjektId;

    /// <summary>
    /// True when the setting contains "ja": feeder fibres, services and POP slots are then sized by
    /// Spleißbedarf instead of Faserbedarf.
    /// </summary>
    private bool m_fgZuführungNurSpleißbedarfAuflegen;

    /// <summary>
    /// Only stores the form; all settings and database work wait until Ausfuehren runs Init.
    /// </summary>
    public Planung(syneVo.FormHaupt FormHauptEin)
    {
      this.m_FormHaupt = FormHauptEin;

    }


    #region Init
    /// <summary>
    /// Loads everything the planning needs, in this order: customer abbreviation, project id, next
    /// cable number, the range tables, the patch field format, the distributor and POP lookups,
    /// then the prepared commands. Any failing step returns false and Ausfuehren stops before
    /// touching the grid; a non-numeric value in a table throws out of Init uncaught.
    /// </summary>
    private bool Init()
    {
      string SQL_ = "";
      string ParamWert_ = "";
      string ProjektName_ = "";

      if( !m_FormHaupt.GibParAllg( "Kunde > Kürzel", ref m_KundenKürzel, true ) )
        return false;

      //Projektname für LWL-Infrastruktur lesen
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > Projektname LWL-Infrastruktur", ref ProjektName_, true ) )
        return false;

      // Quotes in the project name are doubled so the name stays inside the SQL literal, e.g. A'B
      // becomes A''B; a null name becomes an empty string.
      ParamWert_ = string.Format( "SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE Name = '{0}'", ( ProjektName_ ?? "" ).Replace( "'", "''" ) );

      if( !m_FormHaupt.m_DB.SQLAbfrage( ParamWert_ ) )
        return false;

      // With several projects of the same name the first row returned is used; with none a message
      // is shown and the run stops.
      if( m_FormHaupt.m_DB.Reader.Read() )
      {
        m_LWLInfrastrukturProjektId = m_FormHaupt.m_DB.Reader[ 0 ].ToString();
        m_FormHaupt.m_DB.Reader.Close();
      }
      else
      {
        SYVELIO.MeldungsFenster.Zeigen( String.Format( "LWL-Infrastrukturprojekt: {0} nicht definiert", ProjektName_ ) );
        return false;
      }

      //ermittle höchste Kabel-Nr., wird bei Kabelanlegeung hochgezählt
      ParamWert_ = "SELECT coalesce( max(Nummer)+1,1) as NrNext FROM T_LWL_KABEL";

      // coalesce turns an empty cable table into 1; with a highest number of 17 the next cable
      // gets 18.
      if( !m_FormHaupt.m_DB.SQLAbfrage( ParamWert_ ) )
        return false;

      // The aggregate query without GROUP BY returns exactly one row, so the result of Read is not
      // checked.
      m_FormHaupt.m_DB.Reader.Read();

      m_KabelNrNext = Convert.ToInt32( m_FormHaupt.m_DB.Reader[ 0 ] );
      m_FormHaupt.m_DB.Reader.Close();

      //Spleißbedarf
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > Spleißbedarf", ref ParamWert_, true ) )
        return false;

      // Splitting on both \r and \n leaves empty strings between the two characters of a CRLF
      // pair; the length test below drops them.
      string[] Line_ = ParamWert_.Split( '\r', '\n' );

      foreach( string L in Line_ )
      {
        // Lines starting with '*' are treated as comment lines in the setting and skipped.
        if( L.Length > 0 && L[ 0 ] != '*' )
        {
          // A line with no '=' or more than one '=' splits into a count other than two and is
          // ignored.
          string[] FelderPaar_ = L.Split( new char[]{'='} );

          if( FelderPaar_.Length == 2 )
          {
            // Spaces are removed and "bis" becomes the separator: "1 bis 4 = 2" gives left side
            // "1;4", so Felder_ is ["1", "4"]. A left side without "bis" yields one field and the
            // line is skipped.
            string[] Felder_ = FelderPaar_[ 0 ].Replace( " ", "" ).Replace( "bis", ";" ).Split( new char[]{';'} );

            if( Felder_.Length == 2 )
            {
              // Convert.ToInt32 accepts surrounding blanks such as " 2" from the right side; text
              // that is not a number throws a FormatException.
              SpleißbedarfInfo InfoEntry_    = new SpleißbedarfInfo{ FaserbedarfVon= Convert.ToInt32( Felder_[0]),
                                                                     FaserbedarfBis= Convert.ToInt32( Felder_[1]),
                                                                     Spleißbedarf=  Convert.ToInt32( FelderPaar_[ 1 ] ),
                                                                     };
              // Kept in setting order; SpleißbedarfErmitteln returns the first range containing
              // the demand.
              m_SpleißbedarfInfo.Add( InfoEntry_ );
            }
          }
        }
      }

      //BudiBox-Modelle
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > Budi-Boxen", ref ParamWert_, true ) )
        return false;

      // Same "von bis von = value" format as the splice table, but the right side is a model name
      // kept untrimmed; BudiBoxModellErmitteln trims it when it is used.
      Line_ = ParamWert_.Split( '\r', '\n' );

      foreach( string L in Line_ )
      {
        if( L.Length > 0 && L[ 0 ] != '*' )
        {
          string[] FelderPaar_ = L.Split( new char[]{'='} );

          if( FelderPaar_.Length == 2 )
          {
            string[] Felder_ = FelderPaar_[ 0 ].Replace( " ", "" ).Replace( "bis", ";" ).Split( new char[]{';'} );

            if( Felder_.Length == 2 )
            {
              BudiBoxInfo InfoEntry_    = new BudiBoxInfo{ FaserbedarfVon= Convert.ToInt32( Felder_[0]),
                                                           FaserbedarfBis= Convert.ToInt32( Felder_[1]),
                                                           Modell        = FelderPaar_[ 1 ]
                                                         };
              m_BudiBoxInfo.Add( InfoEntry_ );
            }
          }
        }
      }

      //Anschlusskabel
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > Anschlusskabel aus Faserbedarf", ref ParamWert_, true ) )
        return false;

      // Access cable table: "von bis bis = fibre count", e.g. "3 bis 4 = 4" lays a 4-fibre cable
      // to a subscriber needing 3 or 4 fibres.
      Line_ = ParamWert_.Split( '\r', '\n' );

      foreach( string L in Line_ )
      {
        if( L.Length > 0 && L[ 0 ] != '*' )
        {
          string[] FelderPaar_ = L.Split( new char[]{'='} );

          if( FelderPaar_.Length == 2 )
          {
            string[] Felder_ = FelderPaar_[ 0 ].Replace( " ", "" ).Replace( "bis", ";" ).Split( new char[]{';'} );

            if( Felder_.Length == 2 )
            {
              KabelInfo InfoEntry_    = new KabelInfo{ FaserbedarfVon= Convert.ToInt32( Felder_[0]),
                                                           FaserbedarfBis= Convert.ToInt32( Felder_[1]),
                                                           AnzahlFasern = Convert.ToInt32( FelderPaar_[ 1 ])
                                                         };
              m_AnschlusskabelInfo.Add( InfoEntry_ );
            }
          }
        }
      }

      //Spleißmodulinfo aus dem Verteilertyp
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > Spleißmodule", ref ParamWert_, true ) )
        return false;

      // Here the left side is not split on "bis": it is the distributor type pattern, trimmed, and
      // the right side is the splice module slot count.
      Line_ = ParamWert_.Split( '\r', '\n' );

      foreach( string L in Line_ )
      {
        if( L.Length > 0 && L[ 0 ] != '*' )
        {
          string[] FelderPaar_ = L.Split( new char[]{'='} );

          if( FelderPaar_.Length == 2 )
          {
            SpleißmodulInfo SpleißmodulInfo_    = new SpleißmodulInfo{  VerteilerTyp     = FelderPaar_[0].Trim(),
                                                                        AnzahlSteckplätze= Convert.ToInt32( FelderPaar_[ 1 ] ),
                                                                      };
            m_SpleißmodulInfo.Add( SpleißmodulInfo_ );
          }
        }
      }


      //Zuführungskabel: nur so viele Fasern auflegen wie Spleißbedarf
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > Zuführungskabel > nur Spleißbedarf auflegen", ref ProjektName_, true ) )
        return false;

      // The same ProjektName_ string is reused as the buffer for this flag. The match is
      // case-insensitive and unanchored, so "Ja" or "JA" anywhere in the value turns the flag on.
      if( Regex.IsMatch( ProjektName_, "ja", RegexOptions.IgnoreCase ) )
        m_fgZuführungNurSpleißbedarfAuflegen = true;
      else
        m_fgZuführungNurSpleißbedarfAuflegen = false;


      //Zuführungskabel
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > Zuführungskabel aus Außendurchmesser Leerrohr", ref ParamWert_, true ) )
        return false;

      // Lines look like "diameter = count,count,...", e.g. "10 = 12,24,48"; the left side is a
      // single number, not a range.
      Line_ = ParamWert_.Split( '\r', '\n' );

      foreach( string L in Line_ )
      {
        if( L.Length > 0 && L[ 0 ] != '*' )
        {
          string[] FelderPaar_ = L.Split( new char[]{'='} );

          if( FelderPaar_.Length == 2 )
          {
            Int32 RohrAussenDM_ = Convert.ToInt32( FelderPaar_[ 0 ] );

            // The counts keep their written order, which matters because the lookup takes the
            // first count that covers the demand.
            string[] FaserArt_ = FelderPaar_[ 1 ].Split( new char[]{','} );
            List<Int32> AnzahlFasernListe = new List<Int32>();

            foreach( string F in FaserArt_ )
            {
              AnzahlFasernListe.Add( Convert.ToInt32( F ) );
            }

            // Indexer assignment: a later line with the same diameter replaces the earlier list.
            m_ZuführungskabelInfo[ RohrAussenDM_ ] = AnzahlFasernListe;
          }
        }
      }

      //Reserve-Fasern
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > Zuführungskabel > Anzahl Reservefasern", ref ParamWert_, true ) )
        return false;

      // Reserve table: "von bis bis = reserve" ranges over a cable's total fibre count, e.g. "25
      // bis 48 = 4" holds back 4 fibres of a 48-fibre cable.
      Line_ = ParamWert_.Split( '\r', '\n' );

      foreach( string L in Line_ )
      {
        if( L.Length > 0 && L[ 0 ] != '*' )
        {
          string[] FelderPaar_ = L.Split( new char[]{'='} );

          if( FelderPaar_.Length == 2 )
          {
            string[] Felder_ = FelderPaar_[ 0 ].Replace( " ", "" ).Replace( "bis", ";" ).Split( new char[]{';'} );

            if( Felder_.Length == 2 )
            {
              FaserReserve InfoEntry_    = new FaserReserve{ FaserAnzahlVon= Convert.ToInt32( Felder_[0]),
                                                             FaserAnzahlBis= Convert.ToInt32( Felder_[1]),
                                                             AnzahlReserveFasern = Convert.ToInt32( FelderPaar_[ 1 ])
                                                            };
              m_FaserReserveInfo.Add( InfoEntry_ );
            }
          }
        }
      }

      //Patchfeldinfo
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > Patchfeld im POP", ref ParamWert_, true ) )
        return false;

      // Exactly three ';'-separated parts are required; with more or fewer the setting is rejected
      // with a message and Init returns false.
      Line_ = ParamWert_.Split( new char[]{';'} );

      if( Line_.Length != 3 )
      {
        SYVELIO.MeldungsFenster.Zeigen( "Parameter: 'LWL-Faserplanung > Patchfeld im POP' erwartet Hersteller;Modell;AnzahlSteckplätze" );
        return false;
      }

      // Parts are assigned by position; only the third is parsed as a number and becomes the slot
      // count of every new POP patch field.
      for( int i = 0; i < Line_.Length; i++ )
      {
        string FeldInhalt_ = Line_[ i ];

        switch( i )
        {
          case 0:
          {
            m_PatchFeldInfo.Hersteller = FeldInhalt_;
            break;
          }
          case 1:
          {
            m_PatchFeldInfo.Modell = FeldInhalt_;
            break;
          }
          case 2:
          {
            m_PatchFeldInfo.AnzahlSteckplätze = Convert.ToInt32( FeldInhalt_ );
            break;
          }
        }
      }

      //neuen Verteiler (=Kabelendpunkt) definieren
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: VerteilerInfo", ref SQL_, true ) )
        return false;

      // The configured query must return distributor number, type, fibre demand and POP number in
      // columns 0 to 3, in that order.
      if( !m_FormHaupt.m_DB.SQLAbfrage( SQL_.Replace( "^Kunde", m_KundenKürzel ) ) )
        return false;

      DbDataReader DbReader_ = m_FormHaupt.m_DB.Reader;

      while( DbReader_.Read() )
      {
        VerteilerInfo InfoEntry_ = new VerteilerInfo ();

        InfoEntry_.Nummer = Convert.ToInt32( DbReader_[ 0 ] );
        InfoEntry_.Typ    = DbReader_[ 1 ].ToString();
        InfoEntry_.Faserbedarf = Convert.ToInt32( DbReader_[ 2 ] );
        InfoEntry_.POPNr = Convert.ToInt32 ( DbReader_[ 3 ] );

        // Indexer assignment, so a repeated distributor number keeps the last row read.
        m_VerteilerInfoMap[ InfoEntry_.Nummer ] = InfoEntry_;
      }

      DbReader_.Close();

      //ermittle alle POPs die im LWL-Netz vorhanden sind
      SQL_ = @"
SELECT
 Nummer, ID_GUID
FROM
 T_LWL_KNOTEN
WHERE
 Typ = '1'";

      // The node numbers and GUIDs read here seed m_POPVorhandenMap; a POP found here is reused
      // and not created again.
      if( !m_FormHaupt.m_DB.SQLAbfrage( SQL_ ) )
        return false;

      DbReader_ = m_FormHaupt.m_DB.Reader;

      while( DbReader_.Read() )
      {
        Int32    Nummer_ = Convert.ToInt32 ( DbReader_[ 0 ] );
        string Id_ = DbReader_[ 1 ].ToString();

        // Indexer assignment, a repeated number keeps the last GUID.
        m_POPVorhandenMap [ Nummer_ ] = Id_;
      }

      DbReader_.Close();


      //ermittle alle Verteiler die im LWL-Netz vorhanden sind
      SQL_ = @"
SELECT 
 NUMMER,
 ID_GUID
FROM 
 T_LWL_KNOTEN 
WHERE
 Typ = 3
";

      if( !m_FormHaupt.m_DB.SQLAbfrage( SQL_ ) )
        return false;

      DbReader_ = m_FormHaupt.m_DB.Reader;

      while( DbReader_.Read() )
      {
        // Add is used here, so the query must return each distributor number once; a repeated
        // number throws an ArgumentException out of Init.
        m_VerteilerVorhandenMap.Add( Convert.ToInt32 ( DbReader_[ 0 ] ), DbReader_[ 1 ].ToString() );
      }

      DbReader_.Close();

      //Abnehmerinfo
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: AbnehmerInfo aus ENum", ref SQL_, true ) )
        return false;

      // Each command below follows the same pattern: SQL text from a setting with "^Kunde"
      // replaced, then named, typed parameters whose values are set right before each execution.
      // The parameter names must match the placeholders in the configured SQL.
      m_CmdAbnehmerInfoAusENum = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdAbnehmerInfoAusENum.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );


      // ENUM_ABNEHMER is set to the subscriber's ENum in AbnehmerBerechnen before the query runs.
      DbParameter ParAbKey_ = m_CmdAbnehmerInfoAusENum.CreateParameter ();
      ParAbKey_.ParameterName = "ENUM_ABNEHMER";
      ParAbKey_.DbType        = System.Data.DbType.Int32;

      m_CmdAbnehmerInfoAusENum.Parameters.Add( ParAbKey_ );

      //Mikrorohr zum Abnehmer
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: MikrorohrInfo aus Abnehmer", ref SQL_, true ) )
        return false;

      // Returns the micro tubes of a subscriber; AbnehmerBerechnen reads seven columns from each
      // row and accepts at most one row.
      m_CmdMikrorohrInfoAusAbnehmer = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdMikrorohrInfoAusAbnehmer.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      ParAbKey_ = m_CmdMikrorohrInfoAusAbnehmer.CreateParameter ();
      ParAbKey_.ParameterName = "ENUM_ABNEHMER";
      ParAbKey_.DbType        = System.Data.DbType.Int32;

      m_CmdMikrorohrInfoAusAbnehmer.Parameters.Add( ParAbKey_ );

      //Kunde anlegen
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Kunde erzeugen", ref SQL_, true ) )
        return false;

      // Writes one customer node; KundeSchreiben fills the eight parameters, including a new GUID
      // that becomes the customer id for the BUDI box and the access cable.
      m_CmdKundeErzeugen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdKundeErzeugen.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParNum_ = m_CmdKundeErzeugen.CreateParameter ();
      ParNum_.ParameterName = "NUMMER";
      ParNum_.DbType        = System.Data.DbType.Int32;

      DbParameter ParGuid_ = m_CmdKundeErzeugen.CreateParameter ();
      ParGuid_.ParameterName = "ID_GUID";
      ParGuid_.DbType        = System.Data.DbType.String;

      DbParameter ParOrtsteil_ = m_CmdKundeErzeugen.CreateParameter ();
      ParOrtsteil_.ParameterName = "ORTSTEIL";
      ParOrtsteil_.DbType        = System.Data.DbType.String;

      DbParameter ParStrasse_ = m_CmdKundeErzeugen.CreateParameter ();
      ParStrasse_.ParameterName = "STRASSE";
      ParStrasse_.DbType        = System.Data.DbType.String;

      DbParameter ParHausNr_ = m_CmdKundeErzeugen.CreateParameter ();
      ParHausNr_.ParameterName = "HAUSNUMMER";
      ParHausNr_.DbType        = System.Data.DbType.String;

      DbParameter ParFlurstk_ = m_CmdKundeErzeugen.CreateParameter ();
      ParFlurstk_.ParameterName = "FLURSTUECKSNR";
      ParFlurstk_.DbType        = System.Data.DbType.String;

      DbParameter ParProjektId_ = m_CmdKundeErzeugen.CreateParameter ();
      ParProjektId_.ParameterName = "ID_PROJEKT";
      ParProjektId_.DbType        = System.Data.DbType.String;

      DbParameter ParPlanId_ = m_CmdKundeErzeugen.CreateParameter ();
      ParPlanId_.ParameterName = "ID_PLANUNG";
      ParPlanId_.DbType        = System.Data.DbType.String;


      m_CmdKundeErzeugen.Parameters.Add( ParNum_ );
      m_CmdKundeErzeugen.Parameters.Add( ParGuid_ );
      m_CmdKundeErzeugen.Parameters.Add( ParOrtsteil_ );
      m_CmdKundeErzeugen.Parameters.Add( ParStrasse_ );
      m_CmdKundeErzeugen.Parameters.Add( ParHausNr_ );
      m_CmdKundeErzeugen.Parameters.Add( ParFlurstk_ );
      m_CmdKundeErzeugen.Parameters.Add( ParProjektId_ );
      m_CmdKundeErzeugen.Parameters.Add( ParPlanId_ );

      //Dienst anlegen
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Dienst erzeugen", ref SQL_, true ) )
        return false;

      // Writes the customer's service; ANZAHL_FASERN receives Spleißbedarf or Faserbedarf
      // depending on the feeder flag, matching the number of service fibres inserted afterwards.
      m_CmdDienstErzeugen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdDienstErzeugen.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParDienstNum_ = m_CmdDienstErzeugen.CreateParameter ();
      ParDienstNum_.ParameterName = "NUMMER";
      ParDienstNum_.DbType        = System.Data.DbType.Int32;

      DbParameter ParDienstName_ = m_CmdDienstErzeugen.CreateParameter ();
      ParDienstName_.ParameterName = "NAME";
      ParDienstName_.DbType        = System.Data.DbType.String;

      DbParameter ParDienstAnzahlFasern_ = m_CmdDienstErzeugen.CreateParameter ();
      ParDienstAnzahlFasern_.ParameterName = "ANZAHL_FASERN";
      ParDienstAnzahlFasern_.DbType        = System.Data.DbType.Int32;

      DbParameter ParDienstGuid_ = m_CmdDienstErzeugen.CreateParameter ();
      ParDienstGuid_.ParameterName = "ID_GUID";
      ParDienstGuid_.DbType        = System.Data.DbType.String;

      DbParameter ParDienstProjektId_ = m_CmdDienstErzeugen.CreateParameter ();
      ParDienstProjektId_.ParameterName = "ID_PROJEKT";
      ParDienstProjektId_.DbType        = System.Data.DbType.String;

      DbParameter ParDienstPlanId_ = m_CmdDienstErzeugen.CreateParameter ();
      ParDienstPlanId_.ParameterName = "ID_PLANUNG";
      ParDienstPlanId_.DbType        = System.Data.DbType.String;

      m_CmdDienstErzeugen.Parameters.Add( ParDienstNum_ );
      m_CmdDienstErzeugen.Parameters.Add( ParDienstName_ );
      m_CmdDienstErzeugen.Parameters.Add( ParDienstAnzahlFasern_ );
      m_CmdDienstErzeugen.Parameters.Add( ParDienstGuid_  );
      m_CmdDienstErzeugen.Parameters.Add( ParDienstProjektId_ );
      m_CmdDienstErzeugen.Parameters.Add( ParDienstPlanId_ );

      //Dienst im aktiven Gerät auflegen
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Dienst im aktiven Gerät auflegen", ref SQL_, true ) )
        return false;

      // Run once per service fibre at the end of AbnehmerBerechnen, linking service fibre i with
      // feeder fibre i.
      m_CmdDienstAuflegen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdDienstAuflegen.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParDienstGuid2_ = m_CmdDienstAuflegen.CreateParameter ();
      ParDienstGuid2_.ParameterName = "ID_DIENST_FASER";
      ParDienstGuid2_.DbType        = System.Data.DbType.String;

      DbParameter ParFaserGuid_ = m_CmdDienstAuflegen.CreateParameter ();
      ParFaserGuid_.ParameterName = "ID_FASER_ZUFUEHRUNG";
      ParFaserGuid_.DbType        = System.Data.DbType.String;

      m_CmdDienstAuflegen.Parameters.Add( ParDienstGuid2_ );
      m_CmdDienstAuflegen.Parameters.Add( ParFaserGuid_  );

      //Verteiler (Kabelendpunkt) anlegen
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Verteiler erzeugen", ref SQL_, true ) )
        return false;

      // Writes a distributor node with the distributor type as MODELL; used only for distributors
      // not yet in m_VerteilerVorhandenMap.
      m_CmdVerteilerErzeugen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdVerteilerErzeugen.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );


      DbParameter ParVertNummer_ = m_CmdVerteilerErzeugen.CreateParameter ();
      ParVertNummer_.ParameterName = "NUMMER";
      ParVertNummer_.DbType        = System.Data.DbType.Int32;

      DbParameter ParVertGuid_ = m_CmdVerteilerErzeugen.CreateParameter ();
      ParVertGuid_.ParameterName = "ID_GUID";
      ParVertGuid_.DbType        = System.Data.DbType.String;

      DbParameter ParVertModell_ = m_CmdVerteilerErzeugen.CreateParameter ();
      ParVertModell_.ParameterName = "MODELL";
      ParVertModell_.DbType        = System.Data.DbType.String;

      DbParameter ParVertProjektId_ = m_CmdVerteilerErzeugen.CreateParameter ();
      ParVertProjektId_.ParameterName = "ID_PROJEKT";
      ParVertProjektId_.DbType        = System.Data.DbType.String;

      DbParameter ParVertPlanId_ = m_CmdVerteilerErzeugen.CreateParameter ();
      ParVertPlanId_.ParameterName = "ID_PLANUNG";
      ParVertPlanId_.DbType        = System.Data.DbType.String;

      m_CmdVerteilerErzeugen.Parameters.Add( ParVertNummer_ );
      m_CmdVerteilerErzeugen.Parameters.Add( ParVertGuid_ );
      m_CmdVerteilerErzeugen.Parameters.Add( ParVertModell_ );
      m_CmdVerteilerErzeugen.Parameters.Add( ParVertProjektId_ );
      m_CmdVerteilerErzeugen.Parameters.Add( ParVertPlanId_ );

      //POP (Kabelstartpunkt) anlegen
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: POP erzeugen", ref SQL_, true ) )
        return false;

      // Writes a POP node; used only when the POP number is not yet in m_POPVorhandenMap.
      m_CmdPOPErzeugen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdPOPErzeugen.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParPopNummer_ = m_CmdPOPErzeugen.CreateParameter ();
      ParPopNummer_.ParameterName = "NUMMER";
      ParPopNummer_.DbType        = System.Data.DbType.Int32;

      DbParameter ParPopGuid_ = m_CmdPOPErzeugen.CreateParameter ();
      ParPopGuid_.ParameterName = "ID_GUID";
      ParPopGuid_.DbType        = System.Data.DbType.String;

      DbParameter ParPopProjektId_ = m_CmdPOPErzeugen.CreateParameter ();
      ParPopProjektId_.ParameterName = "ID_PROJEKT";
      ParPopProjektId_.DbType        = System.Data.DbType.String;

      DbParameter ParPopPlanId_ = m_CmdPOPErzeugen.CreateParameter ();
      ParPopPlanId_.ParameterName = "ID_PLANUNG";
      ParPopPlanId_.DbType        = System.Data.DbType.String;

      m_CmdPOPErzeugen.Parameters.Add( ParPopNummer_ );
      m_CmdPOPErzeugen.Parameters.Add( ParPopGuid_ );
      m_CmdPOPErzeugen.Parameters.Add( ParPopProjektId_ );
      m_CmdPOPErzeugen.Parameters.Add( ParPopPlanId_ );

      //Rangierfeld (Budi-Box oder Spleißfeld) anlegen
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Rangierfeld erzeugen", ref SQL_, true ) )
        return false;

      // One command for all distribution fields: BUDI box, splice module, fictitious active device
      // and POP patch field. Each of those helpers sets all eight parameters, and the slot inserts
      // read the field GUID back from the ID_GUID parameter.
      m_CmdRangierfeldErzeugen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdRangierfeldErzeugen.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );


      DbParameter ParRangierfeldName_ = m_CmdRangierfeldErzeugen.CreateParameter ();
      ParRangierfeldName_.ParameterName = "NAME";
      ParRangierfeldName_.DbType        = System.Data.DbType.String;

      DbParameter ParRangierfeldTyp_ = m_CmdRangierfeldErzeugen.CreateParameter ();
      ParRangierfeldTyp_.ParameterName = "TYP";
      ParRangierfeldTyp_.DbType        = System.Data.DbType.String;

      DbParameter ParRangierfeldAnzSteckplaetze_ = m_CmdRangierfeldErzeugen.CreateParameter ();
      ParRangierfeldAnzSteckplaetze_.ParameterName = "ANZ_STECKPLAETZE";
      ParRangierfeldAnzSteckplaetze_.DbType        = System.Data.DbType.Int32;

      DbParameter ParRangierfeldIdKnoten_ = m_CmdRangierfeldErzeugen.CreateParameter ();
      ParRangierfeldIdKnoten_.ParameterName = "ID_KNOTEN";
      ParRangierfeldIdKnoten_.DbType        = System.Data.DbType.String;

      DbParameter ParRangierfeldGuid_ = m_CmdRangierfeldErzeugen.CreateParameter ();
      ParRangierfeldGuid_.ParameterName = "ID_GUID";
      ParRangierfeldGuid_.DbType        = System.Data.DbType.String;

      DbParameter ParRangierfeldHersteller_ = m_CmdRangierfeldErzeugen.CreateParameter ();
      ParRangierfeldHersteller_.ParameterName = "HERSTELLER";
      ParRangierfeldHersteller_.DbType        = System.Data.DbType.String;

      DbParameter ParRangierfeldModell_ = m_CmdRangierfeldErzeugen.CreateParameter ();
      ParRangierfeldModell_.ParameterName = "MODELL";
      ParRangierfeldModell_.DbType        = System.Data.DbType.String;

      DbParameter ParRangierfeldPlanId_ = m_CmdRangierfeldErzeugen.CreateParameter ();
      ParRangierfeldPlanId_.ParameterName = "ID_PLANUNG";
      ParRangierfeldPlanId_.DbType        = System.Data.DbType.String;

      m_CmdRangierfeldErzeugen.Parameters.Add( ParRangierfeldName_ );
      m_CmdRangierfeldErzeugen.Parameters.Add( ParRangierfeldTyp_ );
      m_CmdRangierfeldErzeugen.Parameters.Add( ParRangierfeldAnzSteckplaetze_ );
      m_CmdRangierfeldErzeugen.Parameters.Add( ParRangierfeldIdKnoten_ );
      m_CmdRangierfeldErzeugen.Parameters.Add( ParRangierfeldGuid_ );
      m_CmdRangierfeldErzeugen.Parameters.Add( ParRangierfeldHersteller_ );
      m_CmdRangierfeldErzeugen.Parameters.Add( ParRangierfeldModell_ );
      m_CmdRangierfeldErzeugen.Parameters.Add( ParRangierfeldPlanId_ );

      //Kabel anlegen
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Kabel erzeugen", ref SQL_, true ) )
        return false;

      // Writes cables in both directions of the plan: feeder cables from POP to distributor and
      // access cables from distributor to customer.
      m_CmdKabelErzeugen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdKabelErzeugen.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );


      DbParameter ParKabelNummer_ = m_CmdKabelErzeugen.CreateParameter ();
      ParKabelNummer_.ParameterName = "NUMMER";
      ParKabelNummer_.DbType        = System.Data.DbType.Int32;

      DbParameter ParKabelKnotenVon_ = m_CmdKabelErzeugen.CreateParameter ();
      ParKabelKnotenVon_.ParameterName = "ID_KNOTEN_VON";
      ParKabelKnotenVon_.DbType        = System.Data.DbType.String;

      DbParameter ParKabelKnotenNach_ = m_CmdKabelErzeugen.CreateParameter ();
      ParKabelKnotenNach_.ParameterName = "ID_KNOTEN_NACH";
      ParKabelKnotenNach_.DbType        = System.Data.DbType.String;

      DbParameter ParKabelLen_ = m_CmdKabelErzeugen.CreateParameter ();
      ParKabelLen_.ParameterName = "LAENGE";
      ParKabelLen_.DbType        = System.Data.DbType.Double;

      DbParameter ParKabelTyp_ = m_CmdKabelErzeugen.CreateParameter ();
      ParKabelTyp_.ParameterName = "TYP";
      ParKabelTyp_.DbType        = System.Data.DbType.String;

      DbParameter ParKabelAnzFasern_ = m_CmdKabelErzeugen.CreateParameter ();
      ParKabelAnzFasern_.ParameterName = "ANZ_FASERN";
      ParKabelAnzFasern_.DbType        = System.Data.DbType.Int32;

      DbParameter ParKabelGuid_ = m_CmdKabelErzeugen.CreateParameter ();
      ParKabelGuid_.ParameterName = "ID_GUID";
      ParKabelGuid_.DbType        = System.Data.DbType.String;

      DbParameter ParKabelProjektId_ = m_CmdKabelErzeugen.CreateParameter ();
      ParKabelProjektId_.ParameterName = "ID_PROJEKT";
      ParKabelProjektId_.DbType        = System.Data.DbType.String;

      DbParameter ParKabelPlanId_ = m_CmdKabelErzeugen.CreateParameter ();
      ParKabelPlanId_.ParameterName = "ID_PLANUNG";
      ParKabelPlanId_.DbType        = System.Data.DbType.String;

      DbParameter ParKabelRohrBez_ = m_CmdKabelErzeugen.CreateParameter ();
      ParKabelRohrBez_.ParameterName = "ROHR_BEZ";
      ParKabelRohrBez_.DbType        = System.Data.DbType.String;

      m_CmdKabelErzeugen.Parameters.Add( ParKabelNummer_ );
      m_CmdKabelErzeugen.Parameters.Add( ParKabelKnotenVon_ );
      m_CmdKabelErzeugen.Parameters.Add( ParKabelKnotenNach_ );
      m_CmdKabelErzeugen.Parameters.Add( ParKabelLen_ );
      m_CmdKabelErzeugen.Parameters.Add( ParKabelTyp_ );
      m_CmdKabelErzeugen.Parameters.Add( ParKabelAnzFasern_ );
      m_CmdKabelErzeugen.Parameters.Add( ParKabelGuid_ );
      m_CmdKabelErzeugen.Parameters.Add( ParKabelProjektId_ );
      m_CmdKabelErzeugen.Parameters.Add( ParKabelPlanId_ );
      m_CmdKabelErzeugen.Parameters.Add( ParKabelRohrBez_ );

      //SteckplatzInfo aus RangierfeldId
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: SteckplatzInfo aus RangierfeldId", ref SQL_, true ) )
        return false;

      // Reads back the slots just inserted for a field so their GUIDs can be paired with fibres.
      m_CmdSteckplatzInfoAusRangierfeld = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdSteckplatzInfoAusRangierfeld.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParRangierfeldId_ = m_CmdSteckplatzInfoAusRangierfeld.CreateParameter ();
      ParRangierfeldId_.ParameterName = "ID_RANGIER_FELD";
      ParRangierfeldId_.DbType        = System.Data.DbType.String;

      m_CmdSteckplatzInfoAusRangierfeld.Parameters.Add( ParRangierfeldId_ );

      //FaserInfo aus KabelId
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: FaserInfo aus KabelId", ref SQL_, true ) )
        return false;

      // Reads back the fibres just inserted for a cable, in the order the configured query returns
      // them.
      m_CmdFaserInfoAusKabelId = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdFaserInfoAusKabelId.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParKabelId_ = m_CmdFaserInfoAusKabelId.CreateParameter ();
      ParKabelId_.ParameterName = "ID_KABEL";
      ParKabelId_.DbType        = System.Data.DbType.String;

      m_CmdFaserInfoAusKabelId.Parameters.Add( ParKabelId_ );

      //FaserInfo aus DienstId
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: FaserInfo aus DienstId", ref SQL_, true ) )
        return false;

      // Reads back the service fibres for a service id, giving the list that is later paired with
      // feeder fibres.
      m_CmdFaserInfoAusDienstId = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdFaserInfoAusDienstId.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParDienstId_ = m_CmdFaserInfoAusDienstId.CreateParameter ();
      ParDienstId_.ParameterName = "ID_DIENST";
      ParDienstId_.DbType        = System.Data.DbType.String;

      m_CmdFaserInfoAusDienstId.Parameters.Add( ParDienstId_ );

      //geplante Objekte merken
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: geplante Objekte merken", ref SQL_, true ) )
        return false;

      // Records a planned object under the planning id; ObjektMerken passes the subscriber's GUID.
      m_CmdObjektMerken = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdObjektMerken.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParMerkGuid_ = m_CmdObjektMerken.CreateParameter ();
      ParMerkGuid_.ParameterName = "ID_GUID";
      ParMerkGuid_.DbType        = System.Data.DbType.String;

      DbParameter ParMerkIdPlan_ = m_CmdObjektMerken.CreateParameter ();
      ParMerkIdPlan_.ParameterName = "ID_PLANUNG";
      ParMerkIdPlan_.DbType        = System.Data.DbType.String;

      DbParameter ParMerkIdObjekt_ = m_CmdObjektMerken.CreateParameter ();
      ParMerkIdObjekt_.ParameterName = "ID_OBJEKT";
      ParMerkIdObjekt_.DbType        = System.Data.DbType.String;


      m_CmdObjektMerken.Parameters.Add( ParMerkGuid_ );
      m_CmdObjektMerken.Parameters.Add( ParMerkIdPlan_ );
      m_CmdObjektMerken.Parameters.Add( ParMerkIdObjekt_ );

      //Faser im Rangierfeld anschließen
      //Rangierfeld links anschließen
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Rangierfeld links anschließen", ref SQL_, true ) )
        return false;

      // Sets a slot's left-side fibre; used for BUDI box slots, splice slots receiving feeder
      // fibres and POP patch slots.
      m_CmdRangierfeldLinksAnschliessen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdRangierfeldLinksAnschliessen.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParRfLinks_ = m_CmdRangierfeldLinksAnschliessen.CreateParameter ();
      ParRfLinks_.ParameterName = "ID_FASER_LINKS";
      ParRfLinks_.DbType        = System.Data.DbType.String;

      DbParameter ParRfLinksWhere_ = m_CmdRangierfeldLinksAnschliessen.CreateParameter ();
      ParRfLinksWhere_.ParameterName = "ID_GUID";
      ParRfLinksWhere_.DbType        = System.Data.DbType.String;

      m_CmdRangierfeldLinksAnschliessen.Parameters.Add( ParRfLinks_ );
      m_CmdRangierfeldLinksAnschliessen.Parameters.Add( ParRfLinksWhere_ );

      //Rangierfeld rechts anschließen
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Rangierfeld rechts anschließen", ref SQL_, true ) )
        return false;

      // Sets a slot's right-side fibre together with FASER_VERBUNDEN; used only for the access
      // cable on the splice module.
      m_CmdRangierfeldRechtsAnschliessen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdRangierfeldRechtsAnschliessen.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParRfRechts_ = m_CmdRangierfeldRechtsAnschliessen.CreateParameter ();
      ParRfRechts_.ParameterName = "ID_FASER_RECHTS";
      ParRfRechts_.DbType        = System.Data.DbType.String;

      DbParameter ParRfRechts2_ = m_CmdRangierfeldRechtsAnschliessen.CreateParameter ();
      ParRfRechts2_.ParameterName = "FASER_VERBUNDEN";
      ParRfRechts2_.DbType        = System.Data.DbType.String;

      DbParameter ParRfRechtsWhere_ = m_CmdRangierfeldRechtsAnschliessen.CreateParameter ();
      ParRfRechtsWhere_.ParameterName = "ID_GUID";
      ParRfRechtsWhere_.DbType        = System.Data.DbType.String;

      m_CmdRangierfeldRechtsAnschliessen.Parameters.Add( ParRfRechts_ );
      m_CmdRangierfeldRechtsAnschliessen.Parameters.Add( ParRfRechts2_ );
      m_CmdRangierfeldRechtsAnschliessen.Parameters.Add( ParRfRechtsWhere_ );

      //anschließen nächster Steckplatz
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Anschluss nächster Steckplatz in Spleißkassette", ref SQL_, true ) )
        return false;

      // Spleißmodul_NächsteSteckplätzeRechtsErmitteln binds the same distributor id to both
      // ID_VERTEILER1 and ID_VERTEILER2 and the demand to ANZAHL_STECKPLAETZE. Each row must carry
      // slot number, slot GUID and module GUID.
      m_CmdAnschlussNächsterSteckplatzInSpleißmodul = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdAnschlussNächsterSteckplatzInSpleißmodul.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParRfIdVert1Where_ = m_CmdAnschlussNächsterSteckplatzInSpleißmodul.CreateParameter ();
      ParRfIdVert1Where_.ParameterName = "ID_VERTEILER1";
      ParRfIdVert1Where_.DbType        = System.Data.DbType.String;

      DbParameter ParRfIdVert2Where_ = m_CmdAnschlussNächsterSteckplatzInSpleißmodul.CreateParameter ();
      ParRfIdVert2Where_.ParameterName = "ID_VERTEILER2";
      ParRfIdVert2Where_.DbType        = System.Data.DbType.String;

      DbParameter ParRfAnzSteckplaetzeWhere_ = m_CmdAnschlussNächsterSteckplatzInSpleißmodul.CreateParameter ();
      ParRfAnzSteckplaetzeWhere_.ParameterName = "ANZAHL_STECKPLAETZE";
      ParRfAnzSteckplaetzeWhere_.DbType        = System.Data.DbType.Int32;

      m_CmdAnschlussNächsterSteckplatzInSpleißmodul.Parameters.Add( ParRfIdVert1Where_ );
      m_CmdAnschlussNächsterSteckplatzInSpleißmodul.Parameters.Add( ParRfIdVert2Where_ );
      m_CmdAnschlussNächsterSteckplatzInSpleißmodul.Parameters.Add( ParRfAnzSteckplaetzeWhere_ );

      //ZuführungsleerrohrInfo aus VerteilerNr
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: ZuführungsleerrohrInfo aus VerteilerNr", ref SQL_, true ) )
        return false;

      // Returns the feeder ducts of a distributor number; eight columns are read per row and
      // exactly one duct is accepted.
      m_CmdZuführungsleerrohrInfo = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdZuführungsleerrohrInfo.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParVertNrWhere_ = m_CmdZuführungsleerrohrInfo.CreateParameter ();
      ParVertNrWhere_.ParameterName = "VERTEILERNUMMER";
      ParVertNrWhere_.DbType        = System.Data.DbType.Int32;

      m_CmdZuführungsleerrohrInfo.Parameters.Add( ParVertNrWhere_ );

      //Zuführung nächsten freie Fasern
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Zuführung nächste freie Faser", ref SQL_, true ) )
        return false;

      // Returns the existing feeder cables between two nodes with fibre count and next free fibre
      // number, used to find a cable with enough capacity.
      m_CmdZuführungKabelInfo = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdZuführungKabelInfo.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParZuführungInfoVon_ = m_CmdZuführungKabelInfo.CreateParameter ();
      ParZuführungInfoVon_.ParameterName = "ID_KNOTEN_VON";
      ParZuführungInfoVon_.DbType        = System.Data.DbType.String;

      DbParameter ParZuführungInfoNach_ = m_CmdZuführungKabelInfo.CreateParameter ();
      ParZuführungInfoNach_.ParameterName = "ID_KNOTEN_NACH";
      ParZuführungInfoNach_.DbType        = System.Data.DbType.String;

      DbParameter ParZuführungIdSpleissMod_ = m_CmdZuführungKabelInfo.CreateParameter ();
      ParZuführungIdSpleissMod_.ParameterName = "ID_SPLEISSMODUL";
      ParZuführungIdSpleissMod_.DbType        = System.Data.DbType.String;

      m_CmdZuführungKabelInfo.Parameters.Add( ParZuführungInfoVon_ );
      m_CmdZuführungKabelInfo.Parameters.Add( ParZuführungInfoNach_ );
      m_CmdZuführungKabelInfo.Parameters.Add( ParZuführungIdSpleissMod_ );

      //Zuführung Fasern
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Zuführung Fasern", ref SQL_, true ) )
        return false;

      // Returns up to FASERBEDARF fibres of one cable starting from FASERNRFREINEXT, as their
      // parameter names and use indicate.
      m_CmdZuführungKabelFasern = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdZuführungKabelFasern.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParZuführungFasernVon_ = m_CmdZuführungKabelFasern.CreateParameter ();
      ParZuführungFasernVon_.ParameterName = "ID_KABEL";
      ParZuführungFasernVon_.DbType        = System.Data.DbType.String;

      DbParameter ParZuführungFasernNach_ = m_CmdZuführungKabelFasern.CreateParameter ();
      ParZuführungFasernNach_.ParameterName = "FASERNRFREINEXT";
      ParZuführungFasernNach_.DbType        = System.Data.DbType.Int32;

      DbParameter ParZuführungFasernNach2_ = m_CmdZuführungKabelFasern.CreateParameter ();
      ParZuführungFasernNach2_.ParameterName = "FASERBEDARF";
      ParZuführungFasernNach2_.DbType        = System.Data.DbType.Int32;

      m_CmdZuführungKabelFasern.Parameters.Add( ParZuführungFasernVon_ );
      m_CmdZuführungKabelFasern.Parameters.Add( ParZuführungFasernNach_ );
      m_CmdZuführungKabelFasern.Parameters.Add( ParZuführungFasernNach2_ );

      //nächste Nr eines POP-Patchfeldes 
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: POP nächste Patchfeldnummer", ref SQL_, true ) )
        return false;

      // Supplies the next patch field number for a POP; the first column of the first row is used.
      m_CmdPOPNächstePatchfeldNr = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdPOPNächstePatchfeldNr.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParPopPatchfeldNrPop_ = m_CmdPOPNächstePatchfeldNr.CreateParameter ();
      ParPopPatchfeldNrPop_.ParameterName = "ID_KNOTEN";
      ParPopPatchfeldNrPop_.DbType        = System.Data.DbType.String;

      m_CmdPOPNächstePatchfeldNr.Parameters.Add( ParPopPatchfeldNrPop_ );

      //Steckplätze eines POP-Patchfeldes bestimmter Nr
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: POP Steckplätze aus Patchfeldern", ref SQL_, true ) )
        return false;

      // Reads patch slots of a POP whose field names fall between a minimum and a maximum name,
      // covering the fields just created.
      m_CmdPOPSteckplätzeAusPatchfeldern = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdPOPSteckplätzeAusPatchfeldern.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParPopStcklIdKnoten_ = m_CmdPOPSteckplätzeAusPatchfeldern.CreateParameter ();
      ParPopStcklIdKnoten_.ParameterName = "ID_KNOTEN";
      ParPopStcklIdKnoten_.DbType        = System.Data.DbType.String;

      DbParameter ParPopMinNameWhere_ = m_CmdPOPSteckplätzeAusPatchfeldern.CreateParameter ();
      ParPopMinNameWhere_.ParameterName = "PATCHFELDNAME_MIN";
      ParPopMinNameWhere_.DbType        = System.Data.DbType.String;

      DbParameter ParPopMaxNameWhere_ = m_CmdPOPSteckplätzeAusPatchfeldern.CreateParameter ();
      ParPopMaxNameWhere_.ParameterName = "PATCHFELDNAME_MAX";
      ParPopMaxNameWhere_.DbType        = System.Data.DbType.String;


      m_CmdPOPSteckplätzeAusPatchfeldern.Parameters.Add( ParPopStcklIdKnoten_ );
      m_CmdPOPSteckplätzeAusPatchfeldern.Parameters.Add( ParPopMinNameWhere_ );
      m_CmdPOPSteckplätzeAusPatchfeldern.Parameters.Add( ParPopMaxNameWhere_ );

      //POP > aktives Gerät > nächste SteckplatzNr
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: POP > aktives Gerät > nächste SteckplatzNr", ref SQL_, true ) )
        return false;

      // Supplies the next slot number for the POP's active device, from which new slots are
      // numbered consecutively.
      m_CmdPOPAktivesGerätNächsteSteckplatzNr = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdPOPAktivesGerätNächsteSteckplatzNr.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParPopStcklIdKnoten2_ = m_CmdPOPAktivesGerätNächsteSteckplatzNr.CreateParameter ();
      ParPopStcklIdKnoten2_.ParameterName = "ID_KNOTEN";
      ParPopStcklIdKnoten2_.DbType        = System.Data.DbType.String;

      m_CmdPOPAktivesGerätNächsteSteckplatzNr.Parameters.Add( ParPopStcklIdKnoten2_ );

      //Steckplätze eines POP-Aktives Gerät lesen

      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: POP Steckplätze aus aktivem Gerät", ref SQL_, true ) )
        return false;

      // Reads the active-device slots numbered NUMMER_VON to NUMMER_BIS, i.e. the block just
      // inserted.
      m_CmdPOPAktivesGerätSteckplätze = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdPOPAktivesGerätSteckplätze.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParPopStcklIdKnoten3_ = m_CmdPOPAktivesGerätSteckplätze.CreateParameter ();
      ParPopStcklIdKnoten3_.ParameterName = "ID_KNOTEN";
      ParPopStcklIdKnoten3_.DbType        = System.Data.DbType.String;

      DbParameter ParPopMinNummerWhere_ = m_CmdPOPAktivesGerätSteckplätze.CreateParameter ();
      ParPopMinNummerWhere_.ParameterName = "NUMMER_VON";
      ParPopMinNummerWhere_.DbType        = System.Data.DbType.Int32;

      DbParameter ParPopMaxNummerWhere_ = m_CmdPOPAktivesGerätSteckplätze.CreateParameter ();
      ParPopMaxNummerWhere_.ParameterName = "NUMMER_BIS";
      ParPopMaxNummerWhere_.DbType        = System.Data.DbType.Int32;

      m_CmdPOPAktivesGerätSteckplätze.Parameters.Add( ParPopStcklIdKnoten3_ );
      m_CmdPOPAktivesGerätSteckplätze.Parameters.Add( ParPopMinNummerWhere_ );
      m_CmdPOPAktivesGerätSteckplätze.Parameters.Add( ParPopMaxNummerWhere_ );

      //POP > aktives Gerät > akt. Anzahl der Steckplätze
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: POP > aktives Gerät > Anzahl Steckplätze aktualisieren", ref SQL_, true ) )
        return false;

      // Run after new active-device slots are inserted, with the POP's GUID as POP_ID.
      m_CmdAktivesGerätAnzahlSteckplätze = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdAktivesGerätAnzahlSteckplätze.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParAktivesGerätPOP_ = m_CmdAktivesGerätAnzahlSteckplätze.CreateParameter ();
      ParAktivesGerätPOP_.ParameterName = "POP_ID";
      ParAktivesGerätPOP_.DbType        = System.Data.DbType.String;

      m_CmdAktivesGerätAnzahlSteckplätze.Parameters.Add( ParAktivesGerätPOP_ );

      //Steckplatzverbindung schreiben
      if( !m_FormHaupt.GibParAllg( "LWL-Faserplanung > SQL: Steckplatzverbindung erzeugen", ref SQL_, true ) )
        return false;

      // Each patch-to-device connection is written twice through this command, once per direction,
      // each row with its own GUID.
      m_CmdSteckplatzVerbindung = m_FormHaupt.m_DB.Verbindung.CreateCommand();
      m_CmdSteckplatzVerbindung.CommandText = SQL_.Replace( "^Kunde", m_KundenKürzel );

      DbParameter ParRangierSteckplatzGuid_ = m_CmdSteckplatzVerbindung.CreateParameter ();
      ParRangierSteckplatzGuid_.ParameterName = "ID_GUID";
      ParRangierSteckplatzGuid_.DbType        = System.Data.DbType.String;

      DbParameter ParSteckplatzVon_ = m_CmdSteckplatzVerbindung.CreateParameter ();
      ParSteckplatzVon_.ParameterName = "ID_RANGIER_STECKPLATZ_VON";
      ParSteckplatzVon_.DbType        = System.Data.DbType.String;

      DbParameter ParSteckplatzNach_ = m_CmdSteckplatzVerbindung.CreateParameter ();
      ParSteckplatzNach_.ParameterName = "ID_RANGIER_STECKPLATZ_NACH";
      ParSteckplatzNach_.DbType        = System.Data.DbType.String;

      m_CmdSteckplatzVerbindung.Parameters.Add( ParRangierSteckplatzGuid_ );
      m_CmdSteckplatzVerbindung.Parameters.Add( ParSteckplatzVon_ );
      m_CmdSteckplatzVerbindung.Parameters.Add( ParSteckplatzNach_ );

      // Reaching here means every setting and command is available for AbnehmerBerechnen.
      return true;
    }
    #endregion

    /// <summary>
    /// Selects which side of a slot a fibre is written to in RangierfeldAnschliessen; only the
    /// right side also sets FASER_VERBUNDEN.
    /// </summary>
    private enum Anschluss
    {
      rechts,
      links
    };

    /// <summary>
    /// Runs the whole planning for the selected grid rows and returns true only when every
    /// subscriber succeeded and the transaction was committed.
    /// </summary>
    public bool Ausfuehren()
    {
      bool fg = false;

      //Initialisieren
      if( !Init() )
        return false;

      // Checked after Init, so settings are loaded even when no row is selected.
      if ( m_FormHaupt.m_DataGrid.SelectedRows.Count == 0 )
      {
        SYVELIO.MeldungsFenster.Zeigen( "keine Abnehmer gewählt!" );
        return false;
      }

      string ColName_ = "ENum";

      // All four columns are found by header text; if any is missing the run stops before the
      // progress bar is shown.
      int ENumColInd_ = syneVo.Sonderfunktionen.SpaltenIndex (m_FormHaupt, ColName_, true );

      if( ENumColInd_ == -1 )
      {
        SYVELIO.MeldungsFenster.Zeigen( string.Format( "kann Spalte '{0}' nicht finden!", ColName_ ) );
        return false;
      }

      ColName_ = "Nummer";

      int NumColInd_ = syneVo.Sonderfunktionen.SpaltenIndex (m_FormHaupt, ColName_, true );

      if( NumColInd_ == -1 )
      {
        SYVELIO.MeldungsFenster.Zeigen( string.Format( "kann Spalte '{0}' nicht finden!", ColName_ ) );
        return false;
      }

      ColName_ = "Faserbedarf gesetzt";

      int FaserbedarfColInd_ = syneVo.Sonderfunktionen.SpaltenIndex (m_FormHaupt, ColName_, true );

      if( FaserbedarfColInd_ == -1 )
      {
        SYVELIO.MeldungsFenster.Zeigen( string.Format( "kann Spalte '{0}' nicht finden!", ColName_ ) );
        return false;
      }

      ColName_ = "Faserplanung";

      int FaserplanungColInd_ = syneVo.Sonderfunktionen.SpaltenIndex (m_FormHaupt, ColName_, true );

      if( FaserplanungColInd_ == -1 )
      {
        SYVELIO.MeldungsFenster.Zeigen( string.Format( "kann Spalte '{0}' nicht finden!", ColName_ ) );
        return false;
      }

      //Init
      Stopwatch sw = new Stopwatch();
      // Measures the run for the final message; it includes sorting and database work but not
      // Init.
      sw.Start();
      ToolStripProgressBar pb = m_FormHaupt.pbSQLite;
      pb.Visible = true;
      pb.Minimum = 0;
      pb.Value   = 0;
      ToolStripLabel lb = m_FormHaupt.lbProgressBar;
      lb.Visible = true;

      // The WarteMausZeiger object is disposed at the end of this block, also when an exception
      // leaves the loop.
      using ( new WarteMausZeiger (m_FormHaupt) )
      {


        List<AbnehmerInfo> AbnInfoList_ = new List<AbnehmerInfo>();

        //+Anzahl, um ProgressBar Position zu setzen
        foreach ( DataGridViewRow R in m_FormHaupt.m_DataGrid.SelectedRows )
        {
          //Anzahl nur für noch nicht geplante Abnehmer zählen
          if( R.Cells[ FaserplanungColInd_ ].Value.ToString() != "" )
            continue;

          // Rows whose "Faserplanung" cell is not empty were planned before and are skipped above;
          // rows without ENum cannot be looked up and are skipped here.
          if( R.Cells[ ENumColInd_ ].Value == System.DBNull.Value )
            continue;

          // Nummer is read only for sorting and the progress label; the values used for writing
          // come from the database in AbnehmerBerechnen.
          AbnehmerInfo Entry_ = new AbnehmerInfo();
          Entry_.ENum           = Convert.ToInt32( R.Cells[ ENumColInd_ ].Value );
          Entry_.Nummer         = Convert.ToInt32( R.Cells[ NumColInd_ ].Value );

          if( R.Cells[ FaserbedarfColInd_ ].Value == System.DBNull.Value )
            continue;

          Entry_.Faserbedarf    = Convert.ToInt32( R.Cells[ FaserbedarfColInd_ ].Value );

          // Rows without a positive fibre demand are left out, so they never count toward the
          // progress maximum.
          if( Entry_.Faserbedarf <= 0 )
            continue;

          AbnInfoList_.Add( Entry_ );
        }

        // Smallest demand first, ties broken by subscriber number: rows (Nummer 5, 2 fibres), (3,
        // 4 fibres), (7, 2 fibres) are planned as 5, 7, 3. The LINQ query is evaluated when the
        // loop runs.
        var AbnInfoListSorted_ = AbnInfoList_.OrderBy( (abn) => (abn.Faserbedarf)).ThenBy( (abn) => ( abn.Nummer));

        // The maximum counts only rows that passed the filters, so the bar reaches its end exactly
        // when the last subscriber starts.
        pb.Maximum = AbnInfoList_.Count;

        // Everything the run writes stays in one transaction, committed or rolled back below.
        m_FormHaupt.m_DB.TransaktionBeginnen();

        foreach ( AbnehmerInfo Abn in AbnInfoListSorted_ )
        {
          // Advanced before the work so the label and bar show the subscriber being planned.
          pb.Value ++;
          lb.Text = string.Format( "Faserplanung - Abnehmer: {0}", Abn.Nummer );
          // Lets the form repaint the label and progress bar between subscribers.
          Application.DoEvents();
          // Each subscriber is planned by ENum; database state left by earlier subscribers (new
          // distributors, POPs, used fibres and slots) is visible to later ones.
          fg = AbnehmerBerechnen ( Abn.ENum );

          // The first failing subscriber stops the run. The final commit and grid refresh below
          // happen only when all succeed; otherwise everything written in this run is rolled back.
          if( !fg )
            break;
        }
      }

      pb.Visible = false;
      lb.Visible = false;

      // fg starts false, so when no row passed the filters the loop never runs, the transaction is
      // rolled back and false is returned without a message.
      if( fg )
      {
        m_FormHaupt.m_DB.TransaktionBeenden();
        m_FormHaupt.DataGridFuellen("", true);
        // Elapsed milliseconds are shown in seconds with one decimal, e.g. 12345 ms becomes 12.3.
        MessageBox.Show( string.Format( "Abnehmer: {0:N0}\n\nDauer: {1:0.0} Sekunden", m_nAbnehmerBerechnet, sw.ElapsedMilliseconds / 1000.0 ),
                          "LWL-Faserplanung",
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Information);
      }
      else
        m_FormHaupt.m_DB.TransaktionAbbrechen();

      return fg;
    }

    /// <summary>
    /// Plans one subscriber end to end; returns true also for a subscriber without a micro tube,
    /// which is then left unplanned and uncounted. Any false return aborts the whole run in
    /// Ausfuehren.
    /// </summary>
    private bool AbnehmerBerechnen ( int AbnENum )
    {

      // The planning row is written on the first subscriber, inside the transaction begun in
      // Ausfuehren.
      if( m_fgPlanungInit == false )
      {
        if( !PlanungInit () )
          return false;

        m_fgPlanungInit = true;
      }
      AbnehmerInfo               AbnInfo_     = new AbnehmerInfo();
      MikrorohrInfo              MikroInfo_   = null;
      ZuführungsleerrohrInfo     ZuführungsleerrohrInfo_ = null;

      List<MikrorohrInfo>        MikroEntryList_  = new List<MikrorohrInfo>();
      List<SteckplatzInfo>       SteckplatzList_  = null;
      List<FaserInfo>            FaserList_       = null;

      string                     KundenId_        = "";
      string                     POPId_           = "";
      string                     VerteilerId_     = "";

      int                        verteilerNr_     = 0;
      int                        popNr_           = 0;

      // The prepared command keeps this value until the next subscriber overwrites it.
      m_CmdAbnehmerInfoAusENum.Parameters[ "ENUM_ABNEHMER" ].Value= AbnENum;

      try
      {
        DbDataReader DbReader_ = m_CmdAbnehmerInfoAusENum.ExecuteReader();

        // Columns 0 to 8 must come in this order. With no matching row the fields keep their
        // defaults: numbers 0 and strings null.
        if ( DbReader_.Read() )
        {
          AbnInfo_.Nummer = Convert.ToInt32 ( DbReader_[ 0 ] );
          AbnInfo_.Ortsteil     = DbReader_[ 1 ].ToString();
          AbnInfo_.Straße       = DbReader_[ 2 ].ToString();
          AbnInfo_.HausNr       = DbReader_[ 3 ].ToString();
          AbnInfo_.FlrStkNr     = DbReader_[ 4 ].ToString();
          AbnInfo_.Faserbedarf  = Convert.ToInt32 ( DbReader_[ 5 ] );
          AbnInfo_.DienstName   = DbReader_[ 6 ].ToString();
          AbnInfo_.ENum         = Convert.ToInt32 ( DbReader_[ 7 ] );
          AbnInfo_.Id_Guid      = DbReader_[ 8 ].ToString();

          DbReader_.Close();
        }

      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }


      //Spleißbedarf
      AbnInfo_.Spleißbedarf = SpleißbedarfErmitteln ( AbnInfo_.Faserbedarf );

      //MikrorohrInfo
      m_CmdMikrorohrInfoAusAbnehmer.Parameters[ "ENUM_ABNEHMER" ].Value= AbnENum;

      // Spleißbedarf was just derived from the database demand, not the grid value. The micro tube
      // query below collects every row so their number can be checked.
      try
      {
        DbDataReader DbReader_ = m_CmdMikrorohrInfoAusAbnehmer.ExecuteReader();

        while ( DbReader_.Read() )
        {
          MikroInfo_ = new MikrorohrInfo();

          MikroInfo_.Nummer              = DbReader_[ 0 ].ToString();
          MikroInfo_.Einspeisepunkt      = DbReader_[ 1 ].ToString();
          MikroInfo_.Mikrorohrverband    = DbReader_[ 2 ].ToString();
          MikroInfo_.Querschnitt         = DbReader_[ 3 ].ToString();
          MikroInfo_.Farbcode            = DbReader_[ 4 ].ToString();
          MikroInfo_.Len                 = Convert.ToDouble ( DbReader_[ 5 ] );
          MikroInfo_.ENum                = Convert.ToInt32 ( DbReader_[ 6 ] );

          //Mikrorohrliste zusammenstellen
          MikroEntryList_.Add ( MikroInfo_ );
        }

        DbReader_.Close();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      // No micro tube means nothing to connect: the subscriber is skipped without error and
      // without customer rows.
      if( MikroEntryList_.Count == 0 )
        return true;

      // The loop below therefore always runs for exactly one tube.
      if( MikroEntryList_.Count > 1 )
      {
        SYVELIO.MeldungsFenster.Zeigen ( string.Format( "Abnehmer {0}: derzeit werden mehr als ein angeschlossenes Mikrorohr nicht unterstützt", AbnInfo_.Nummer ) );
        return false;
      }


      //Kundenschreiben
      KundenId_ = "";
      FaserList_ = new List<FaserInfo>();

      // Writes customer, service and service fibres; FaserList_ returns the service fibres that
      // are paired with feeder fibres at the end.
      if ( !KundeSchreiben( AbnInfo_, out KundenId_, out FaserList_ ) )
        return false;

      //BudiBox-Info
      string   BudiBoxModell_   = "";
      int      BudiBoxSteck_    = 0;

      // The model comes from the first BUDI box range containing the demand, and BudiBoxSteck_ is
      // that range's upper bound, e.g. range 1 to 4 and demand 2 give 4 slots.
      if( !BudiBoxModellErmitteln( AbnInfo_.Faserbedarf, out BudiBoxModell_, out BudiBoxSteck_ ) )
      {
        SYVELIO.MeldungsFenster.Zeigen( string.Format( "kann kein BudiBox-Modell für {0} Fasern ermitteln", AbnInfo_.Faserbedarf ) );
        return false;
      }

      //BudiBox eintragen
      if ( !BudiBoxSchreiben( KundenId_, BudiBoxModell_, BudiBoxSteck_, out SteckplatzList_ ) )
        return false;


#region MikrorohrAbschnitt
      //Kabelanlage je Mikrorohr (meist nur 1)
      int anzahlFasernKabel_ = 0;

      // If the tube's feed point does not start with "V" the distributor block is skipped and
      // VerteilerId_, POPId_ and verteilerNr_ keep their initial empty or zero values for the
      // steps below.
      VerteilerInfo VertInfo_ =  new VerteilerInfo();

      foreach ( MikrorohrInfo mi in MikroEntryList_ )
      {
        //Richtung Verteiler
        if( Regex.IsMatch( mi.Einspeisepunkt, @"^V" ) )
        {
          // Every "V" is removed before parsing, so "V12" gives distributor 12.
          verteilerNr_ = Convert.ToInt32 ( mi.Einspeisepunkt.Replace( "V", "" ) );

          // The distributor must be known to the configured VerteilerInfo query; otherwise this
          // subscriber fails and the run stops.
          if( m_VerteilerInfoMap.ContainsKey( verteilerNr_) )
          {
            VertInfo_ = m_VerteilerInfoMap[ verteilerNr_ ];
          }
          else
          {
            SYVELIO.MeldungsFenster.Zeigen ( string.Format( "keine Info zu Verteiler {0} gefunden!", verteilerNr_ ) );
            return false;
          }

          // Only a distributor not present in the network and not yet created in this run gets a
          // node, splice module, feeder duct check, POP and feeder cables.
          if( !m_VerteilerVorhandenMap.ContainsKey( verteilerNr_ ))
          {
            VerteilerInfo VertInfo2_ = m_VerteilerInfoMap[ verteilerNr_ ];

            VerteilerId_ = "";

            if ( !VerteilerSchreiben( VertInfo2_, out VerteilerId_ ) )
            {
              SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann Verteiler: {0} nicht erzeugen", verteilerNr_ ) );
              return false;
            }

            // Recorded right away so later subscribers on the same distributor take the else
            // branch and reuse this id.
            m_VerteilerVorhandenMap[ VertInfo2_.Nummer ] = VerteilerId_;

            //passendes Spleißmodul ermitteln und Modul in Verteiler einrichten
            Int32 Steckplätze = 0;
            List<SteckplatzInfo> ModulSteckplatzList_;

            // The splice module size comes from the first configured pattern matching the
            // distributor type.
            if( !SpleißmodulSteckplätzeErmitteln( VertInfo2_.Typ, out Steckplätze ) )
            {
              SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann Anzahl der Spleißmodulsteckplätze für Verteilertyp: {0} nicht ermittel", VertInfo2_.Typ ) );
              return false;
            }

            // The module is created as "Modul1" with all slots marked unconnected; free slots are
            // found later by query.
            if( !SpleißmodulSchreiben( VerteilerId_, Steckplätze, out ModulSteckplatzList_ ) )
            {
              SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann Spleißmodul in Verteiler: {0} nicht erzeugen", verteilerNr_ ) );
              return false;
            }

            //Zuführung
            List<ZuführungsleerrohrInfo> ZuführungsleerrohrList_;

            // An empty result is not a failure here; it is caught by the count check below.
            if( !ZuführungsleerrohrInfoErmitteln ( verteilerNr_, out ZuführungsleerrohrList_ ) )
            {
              SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann keine Zuführungsleerrohre zu Verteiler: {0} ermitteln", verteilerNr_ ) );
              return false;
            }

            //die Auflage berücksichtigt nur 1 Rohr

            if( ZuführungsleerrohrList_.Count != 1 )
            {
              SYVELIO.MeldungsFenster.Zeigen ( string.Format( "Verteiler {0}: besitzt {1} Zuführungsleerrohre\nUnterstützt wird zur Zeit nur genau 1 Leerrohr!", verteilerNr_, ZuführungsleerrohrList_.Count ) );
              return false;
            }

            ZuführungsleerrohrInfo_ = ZuführungsleerrohrList_[ 0 ];
            // The POP number comes from the duct's start point with every "P" removed, e.g. "P3"
            // gives POP 3.
            popNr_ = Convert.ToInt32( ZuführungsleerrohrInfo_.von.Replace( "P", "" ) );
            //POP anlegen wenn nicht bereits vorhanden
            if( !m_POPVorhandenMap.ContainsKey( popNr_) )
            {
              if( !POPSchreiben( popNr_, out POPId_ ) )
              {
                SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann POP: {0} nicht erzeugen", popNr_ ) );
                return false;
              }

              //fiktives aktives Gerät anlegen in dem ankommende Kabelfasern aufgelegt und in Jumper zur Spleißkassette verwiesen werden

              if( !AktivesGerätFiktivSchreiben( POPId_ ) )
              {
                SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann aktives Gerät in POP: {0} nicht erzeugen", popNr_ ) );
                return false;
              }

              // Recorded so later distributors fed from the same POP reuse the POP and its
              // fictitious active device.
              m_POPVorhandenMap[ popNr_ ] = POPId_;
            }
            else
              POPId_ = m_POPVorhandenMap[ popNr_ ];


            //Kabel anlegen
            Int32 AnzahlFasernKabel_ = 0;
            Int32 AnzahlFasernReserve_ = 0;
            // Feeder cables are sized from the distributor's total demand from the configured
            // query, not from this subscriber's demand.
            Int32 FaserbedarfVerteiler_ = VertInfo_.Faserbedarf;
            List<FaserInfo> ZuführungKabelFaserList_;

            // At most one cable per duct tube, and the loop ends early once the remaining demand
            // is covered.
            for ( int i = 0; i < ZuführungsleerrohrInfo_.AnzahlRohre; i++ )
            {
              if ( FaserbedarfVerteiler_ <= 0 )
                break;
              
              // The fibre count is chosen from the diameter table using the demand still open, so
              // later cables can be smaller.
              if( !ZuführungKabelFasernErmitteln( ZuführungsleerrohrInfo_.AussenDM, FaserbedarfVerteiler_, out AnzahlFasernKabel_ ) )
              {
                SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann Faseranzahl für Rohraußendurchmesser: {0} und Faserbedarf: {1} nicht ermitteln", ZuführungsleerrohrInfo_.AussenDM, FaserbedarfVerteiler_ ) );
                return false;
              }

              // The cable number is taken even if writing fails; a failure aborts the run.
              if( !KabelSchreiben( m_KabelNrNext++, POPId_, VerteilerId_, ZuführungsleerrohrInfo_.Len, AnzahlFasernKabel_, ZuführungsleerrohrInfo_.Nummer, out ZuführungKabelFaserList_ ) )
              {
                SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann Kabel von POP: {0} zu Verteiler: {1} nicht erzeugen", popNr_, verteilerNr_ ) );
                return false;
              }

              // The reserve is looked up by the cable's fibre count, and a count outside every
              // reserve range fails the subscriber.
              if( !FaserReserveErmitteln( AnzahlFasernKabel_, out AnzahlFasernReserve_ ) )
              {
                SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann Faserreserve nicht aus Faseranzahl {0} ermitteln", AnzahlFasernKabel_ ) );
                return false;
              }

              // Only usable fibres reduce the demand: demand 60 with list 24,48 picks 48, reserve
              // 4 leaves 60 - 44 = 16; the next tube picks 24, reserve 2 leaves -6 and the loop
              // ends.
              FaserbedarfVerteiler_ = FaserbedarfVerteiler_ - ( AnzahlFasernKabel_ - AnzahlFasernReserve_ );
            }
          }
          else
          {
            // An existing distributor is assumed to have its feeder already, so nothing is built
            // here.
            VerteilerId_  = m_VerteilerVorhandenMap[ verteilerNr_ ];

            VerteilerInfo VertInfo2_ = m_VerteilerInfoMap [ verteilerNr_] ;
            // The distributor's POPNr must already be in m_POPVorhandenMap, either from the
            // network load or from a POP created earlier in this run.
            POPId_ = m_POPVorhandenMap [ VertInfo2_.POPNr ];
          }
        }

        //Zuführung zu Verteiler unabhängig ob in diesem Projekt angelegt
        //Richtung Kunde

        if( !AnschlussKabelFasernErmitteln( AbnInfo_.Faserbedarf, out anzahlFasernKabel_ ) )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann kein Anschlusskabel für einen Faserbedarf von {0} ermitteln", AbnInfo_.Faserbedarf ) );
          return false;
        }

        List<FaserInfo> anschlussFaserList_;

        // The access cable runs from the distributor to the new customer, with the fibre count
        // from the access cable table, the tube length and the tube number as ROHR_BEZ.
        if( !KabelSchreiben( m_KabelNrNext++, VerteilerId_, KundenId_, mi.Len, anzahlFasernKabel_, mi.Nummer, out anschlussFaserList_ ) )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann Kabel von Verteiler: {0} zu Abnehmer: {1} nicht erzeugen", verteilerNr_, AbnInfo_.Nummer ) );
          return false;
        }


        //anschließen der Faser im BudiBox
        if( !RangierfeldAnschliessen( SteckplatzList_, anschlussFaserList_, Anschluss.links, AbnInfo_.Faserbedarf, AbnInfo_.Spleißbedarf ) )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "Abnehmer: {0}: kann Kabel nicht an BUDI-Box anschliessen", AbnInfo_.Nummer ) );
          return false;
        }

        //anschließen der Faser am Verteiler
        string modulSpleisskassetteId_ = "";
        // The access fibres now sit on the left side of the BUDI box slots. Next the other cable
        // end goes onto the distributor's splice module, whose free slots are found by the
        // configured query.
        List<SteckplatzInfo> spleissList_;

        //nächste Verteilersteckplatz
        if( !Spleißmodul_NächsteSteckplätzeRechtsErmitteln( VerteilerId_, AbnInfo_.Faserbedarf, out modulSpleisskassetteId_, out spleissList_ ) )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "Abnehmer: {0}: kann nächsten freien Steckplatz für Anschlusskabel in Spleißmodul von Verteiler: {1} nicht finden", AbnInfo_.Nummer, verteilerNr_ ) );
          return false;
        }

        // The query may return fewer slots than the demand when the module is full; then the
        // subscriber fails.
        if( spleissList_.Count < AbnInfo_.Faserbedarf )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "Verteiler {0}: kann {1} Fasern nicht in Spleißmodul auflegen", verteilerNr_, AbnInfo_.Faserbedarf ) );
          return false;
        }

        //Kabel in modul auflegen
        RangierfeldAnschliessen( spleissList_, anschlussFaserList_, Anschluss.rechts, AbnInfo_.Faserbedarf, AbnInfo_.Spleißbedarf );

        if( spleissList_.Count < AbnInfo_.Faserbedarf )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "Verteiler {0}: kann {1} Fasern nicht in Spleißmodul auflegen", verteilerNr_, AbnInfo_.Faserbedarf ) );
          return false;
        }

        //Zuführung auflegen an Verteilerspleißmodul

        Int32 anzahlFasernReserve_ = 0;
        // The feeder fibres are taken from existing feeder cables of this POP and distributor,
        // sized by Spleißbedarf or Faserbedarf depending on the flag.
        List<FaserInfo> zuführungFaserList_;

        if( !Zuführung_NächsteFreieFasernErmitteln( POPId_, VerteilerId_, modulSpleisskassetteId_, m_fgZuführungNurSpleißbedarfAuflegen? AbnInfo_.Spleißbedarf :AbnInfo_.Faserbedarf, anzahlFasernReserve_, out zuführungFaserList_ ) )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "Zuführung POP{0}-Verteiler{1}: keine freien {2} Fasern gefunden!", popNr_, verteilerNr_, AbnInfo_.Faserbedarf ) );
          return false;
        }

        //anschließen der Faser im Spleißmodul
        if( !RangierfeldAnschliessen( spleissList_, zuführungFaserList_, Anschluss.links, m_fgZuführungNurSpleißbedarfAuflegen? AbnInfo_.Spleißbedarf : AbnInfo_.Faserbedarf, AbnInfo_.Spleißbedarf ) )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "Verteiler: {0}: kann Zuführungskabel {1} nicht auflegen", verteilerNr_, m_KabelNrNext - 1 ) );
          return false;
        }

        //anschließen am POP-Patchfeld
        List<SteckplatzInfo> patchfeldSteckplatzList_;

        // The patch slots are sized with the same count as the feeder fibres, so each feeder fibre
        // gets one patch slot.
        if( !POP_PatchfeldSteckplätzeErmitteln( POPId_, m_fgZuführungNurSpleißbedarfAuflegen? AbnInfo_.Spleißbedarf :AbnInfo_.Faserbedarf, out patchfeldSteckplatzList_ ) )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "POP {0}: kann Patchfelder nicht erzeugen", popNr_ ) );
          return false;
        }

        // The feeder fibres' POP ends go on the left side of the patch slots; demand and splice
        // count are the same value here.
        if( !RangierfeldAnschliessen( patchfeldSteckplatzList_, zuführungFaserList_, Anschluss.links, m_fgZuführungNurSpleißbedarfAuflegen? AbnInfo_.Spleißbedarf : AbnInfo_.Faserbedarf, m_fgZuführungNurSpleißbedarfAuflegen? AbnInfo_.Spleißbedarf : AbnInfo_.Faserbedarf ) )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "POP {0}: kann Zuführungskabel {1} nicht auflegen", popNr_, m_KabelNrNext - 1 ) );
          return false;
        }

        //am POP-aktives Gerät auflegen
        List<SteckplatzInfo> steckplatzGeraeteList_ = new List<SteckplatzInfo>();

        // New slots are added to the fictitious active device for every subscriber, numbered on
        // from the device's current highest slot.
        if( !POP_AktivesGerätSteckplätzeErmitteln( POPId_, m_fgZuführungNurSpleißbedarfAuflegen? AbnInfo_.Spleißbedarf : AbnInfo_.Faserbedarf, out steckplatzGeraeteList_ ) )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "POP {0}: kann Steckplätze im aktiven Gerät nicht erzeugen", popNr_ ) );
          return false;
        }

        //Steckplätze im Patchfeld mit Steckplätzen im aktiven Gerät verbinden

        for(int i = 0; i < patchfeldSteckplatzList_.Count && i < steckplatzGeraeteList_.Count; i++ )
        {
          // Patch slot i is linked to device slot i; the loop stops at the shorter list.
          if( !SteckplatzVerbindungSchreiben( patchfeldSteckplatzList_[ i ].IdGuid , steckplatzGeraeteList_[ i ].IdGuid ) )
            return false;
        }

#endregion


        //Dienst den Fasern im Kunden (Rangierfeld Links) zuordnen
        //Dienst auflegen am aktiven Gerät im POP

        for ( int i = 0; i < FaserList_.Count; i++ )
        {
          // Service fibres and feeder fibres are both sized from the same count, so index i lines
          // up service fibre i with feeder fibre i.
          m_CmdDienstAuflegen.Parameters["ID_DIENST_FASER"].Value = FaserList_[ i ].IdGuid;
          m_CmdDienstAuflegen.Parameters["ID_FASER_ZUFUEHRUNG"].Value = zuführungFaserList_[ i ].IdGuid;

          try
          {
            m_CmdDienstAuflegen.ExecuteNonQuery();
          }

          catch ( Exception e )
          {
            SYVELIO.MeldungsFenster.Zeigen ( e );
            return false;
          }
        }
      } //foreach Mikrorohr

      //Objekt merken um Rücknahme von Abnehmerplanungen zu ermöglichen
      if( !ObjektMerken( AbnInfo_.Id_Guid ) )
        return false;

      // Reached only after the tube, the connections and the record under the planning id all
      // succeeded.
      m_nAbnehmerBerechnet ++;


      return true;
    }

    /// <summary>
    /// Returns the splice need of the first range containing the demand.
    /// </summary>
    private int SpleißbedarfErmitteln( int FaserbedarfEin )
    {
      foreach ( SpleißbedarfInfo I in m_SpleißbedarfInfo )
      {
        if( FaserbedarfEin >= I.FaserbedarfVon && FaserbedarfEin <= I.FaserbedarfBis)
        {
          return I.Spleißbedarf;
        }
      }

      // Without a matching range every fibre counts as spliced: a demand of 7 outside all ranges
      // gives 7.
      return FaserbedarfEin;
    }

    /// <summary>
    /// Returns false when no range covers the demand; AbnehmerBerechnen then shows a message and
    /// fails the subscriber.
    /// </summary>
    private bool BudiBoxModellErmitteln( int FaserbedarfEin, out string ModellAus, out int SteckplätzeAus )
    {
      ModellAus     = "";
      SteckplätzeAus= 0;

      foreach ( BudiBoxInfo I in m_BudiBoxInfo )
      {
        if( FaserbedarfEin >= I.FaserbedarfVon && FaserbedarfEin <= I.FaserbedarfBis)
        {
          ModellAus     = I.Modell.Trim();
          // The upper bound, not the demand, sizes the box, so a box always has room for every
          // demand in its range.
          SteckplätzeAus= I.FaserbedarfBis;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// First range containing the demand wins; no match fails the subscriber.
    /// </summary>
    private bool AnschlussKabelFasernErmitteln ( int FaserbedarfEin, out int AnzahlFasernAus )
    {
      AnzahlFasernAus = 0;

      foreach ( KabelInfo I in m_AnschlusskabelInfo )
      {
        if( FaserbedarfEin >= I.FaserbedarfVon && FaserbedarfEin <= I.FaserbedarfBis)
        {
          AnzahlFasernAus = I.AnzahlFasern;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Picks the feeder cable fibre count for a duct diameter and an open demand; false only when
    /// the diameter is unknown or its list is empty.
    /// </summary>
    private bool ZuführungKabelFasernErmitteln ( int RohrAussenDMEin, int FaserbedarfEin, out int AnzahlFasernAus )
    {
      AnzahlFasernAus = 0;

      if( !m_ZuführungskabelInfo.ContainsKey( RohrAussenDMEin) )
        return false;

      List<Int32> AnzahlFasernListe_ = m_ZuführungskabelInfo [ RohrAussenDMEin ];

      if( AnzahlFasernListe_.Count == 0 )
        return false;

      // A single configured count is used whatever the demand is.
      if( AnzahlFasernListe_.Count == 1 )
      {
        AnzahlFasernAus = AnzahlFasernListe_[ 0 ];
        return true;
      }

      // Takes the first count covering the demand: list 12,24,48 with demand 20 gives 24.
      foreach ( Int32 AnzahlFasern in AnzahlFasernListe_ )
      {
        if( FaserbedarfEin <= AnzahlFasern )
        {
          AnzahlFasernAus = AnzahlFasern;
          return true;
        }
      }

      // A demand above every count gets the last one, e.g. 60 gives 48, and the caller lays
      // further cables for the rest.
      AnzahlFasernAus = AnzahlFasernListe_[ AnzahlFasernListe_.Count - 1 ];
      return true;
    }

    /// <summary>
    /// Out value is set to 0 first, so a caller that ignores a false result works with zero
    /// reserve.
    /// </summary>
    private bool FaserReserveErmitteln ( int FaserAnzahlEin, out int FaserReserveAus )
    {
      FaserReserveAus = 0;

      foreach ( FaserReserve I in m_FaserReserveInfo )
      {
        if( FaserAnzahlEin >= I.FaserAnzahlVon && FaserAnzahlEin <= I.FaserAnzahlBis )
        {
          FaserReserveAus = I.AnzahlReserveFasern;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// The first configured entry whose pattern matches wins.
    /// </summary>
    private bool SpleißmodulSteckplätzeErmitteln( string VerteilerTypEin, out int AnzahlSteckplätzeAus )
    {
      AnzahlSteckplätzeAus = 0;

      foreach ( SpleißmodulInfo I in m_SpleißmodulInfo )
      {
        // The type has its spaces removed and the pattern is unanchored, so pattern "KVz" matches
        // type "KVz 82" via "KVz82".
        if( Regex.IsMatch( VerteilerTypEin.Replace ( " ", "" ).Trim(), I.VerteilerTyp, RegexOptions.IgnoreCase ) )
        {
          AnzahlSteckplätzeAus = I.AnzahlSteckplätze;
          return true;
        }
      }

      return false;
    }


    /// <summary>
    /// Reads the slots the configured query returns for a distributor's splice module and the given
    /// demand, plus the module's GUID.
    /// </summary>
    private bool Spleißmodul_NächsteSteckplätzeRechtsErmitteln ( string VerteilerIdEin, Int32 AnzahlSteckplätzeEin, out string SpleißmodulIdAus, out List<SteckplatzInfo> SteckPlatzListeAus )
    {
      SteckPlatzListeAus = new List<SteckplatzInfo> ();
      SpleißmodulIdAus = "";

      m_CmdAnschlussNächsterSteckplatzInSpleißmodul.Parameters[ "ID_VERTEILER1" ].Value = VerteilerIdEin;
      m_CmdAnschlussNächsterSteckplatzInSpleißmodul.Parameters[ "ID_VERTEILER2" ].Value = VerteilerIdEin;
      m_CmdAnschlussNächsterSteckplatzInSpleißmodul.Parameters[ "ANZAHL_STECKPLAETZE" ].Value = AnzahlSteckplätzeEin;

      try
      {
        DbDataReader DbReader_ = m_CmdAnschlussNächsterSteckplatzInSpleißmodul.ExecuteReader();

        while ( DbReader_.Read() )
        {
          SteckplatzInfo rfInfo = new SteckplatzInfo();
          rfInfo.Nummer      = Convert.ToInt32 ( DbReader_[ 0 ] );
          rfInfo.IdGuid      = DbReader_[ 1 ].ToString();

          // The module id is taken from the first row only; it is empty when the query returns no
          // rows.
          if( SpleißmodulIdAus == "" )
            SpleißmodulIdAus = DbReader_[ 2 ].ToString();

          SteckPlatzListeAus.Add ( rfInfo );
        }
      }
      catch( Exception ex )
      {
        SYVELIO.MeldungsFenster.Zeigen ( ex );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Lists every feeder duct row for a distributor number; the caller accepts exactly one.
    /// </summary>
    private bool ZuführungsleerrohrInfoErmitteln ( int VerteilerNrEin, out List<ZuführungsleerrohrInfo> ZuführungsleerrohrListeAus )
    {
      ZuführungsleerrohrListeAus = new List<ZuführungsleerrohrInfo> ();

      m_CmdZuführungsleerrohrInfo.Parameters[ "VERTEILERNUMMER" ].Value = VerteilerNrEin;

      try
      {
        DbDataReader DbReader_ = m_CmdZuführungsleerrohrInfo.ExecuteReader();

        while ( DbReader_.Read() )
        {
          ZuführungsleerrohrInfo rfInfo = new ZuführungsleerrohrInfo();

          rfInfo.Nummer      = DbReader_[ 0 ].ToString();
          rfInfo.von         = DbReader_[ 1 ].ToString();
          rfInfo.nach        = DbReader_[ 2 ].ToString();
          rfInfo.Querschnitt = DbReader_[ 3 ].ToString();
          rfInfo.Len         = Convert.ToDouble ( DbReader_[ 4 ] );
          rfInfo.AnzahlRohre = Convert.ToInt32 ( DbReader_[ 5 ] );
          rfInfo.AussenDM    = Convert.ToInt32 ( DbReader_[ 6 ] );
          rfInfo.ENum        = Convert.ToInt32 ( DbReader_[ 7 ] );

          ZuführungsleerrohrListeAus.Add ( rfInfo );
        }
      }
      catch( Exception ex )
      {
        SYVELIO.MeldungsFenster.Zeigen ( ex );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Finds the first existing feeder cable between the two nodes with enough usable free fibres
    /// and returns that cable's next free fibres. Returns false when no cable has room.
    /// </summary>
    private bool Zuführung_NächsteFreieFasernErmitteln ( string KnotenVonIdEin,
                                                         string KnotenNachIdEin,
                                                         string SpleißmodulIdEin,
                                                         Int32  FaserbedarfEin,
                                                         Int32  FaserReserveEin,
                                                         out List<FaserInfo> FaserListeAus )
    {
      FaserListeAus = new List<FaserInfo> ();

      m_CmdZuführungKabelInfo.Parameters[ "ID_KNOTEN_VON" ].Value    = KnotenVonIdEin;
      m_CmdZuführungKabelInfo.Parameters[ "ID_KNOTEN_NACH" ].Value   = KnotenNachIdEin;
      m_CmdZuführungKabelInfo.Parameters[ "ID_SPLEISSMODUL" ].Value  = SpleißmodulIdEin;

      //zunächst die Kabel holen die von KnotenVon nach KnotenNach gehen
      List<KabelZuführungInfo> InfoList_ = new List<KabelZuführungInfo> ();

      try
      {
        DbDataReader DbReader_ = m_CmdZuführungKabelInfo.ExecuteReader();

        while ( DbReader_.Read() )
        {
          KabelZuführungInfo ZuFüEntry_ = new KabelZuführungInfo();

          ZuFüEntry_.Nummer     = Convert.ToInt32 ( DbReader_[ 0 ] );
          ZuFüEntry_.KabelId    = DbReader_[ 1 ].ToString();
          ZuFüEntry_.AnzahlFasern = Convert.ToInt32 ( DbReader_[ 2 ] );
          ZuFüEntry_.FaserNrFreiNext = Convert.ToInt32 ( DbReader_[ 3 ] );

          InfoList_.Add( ZuFüEntry_ );
        }
      }
      catch( Exception ex )
      {
        SYVELIO.MeldungsFenster.Zeigen ( ex );
        return false;
      }

      int AnzahlFasernReserve_ = 0;

      //ermittle Kabel mit genügend freien Fasern

      bool fgKabelGefunden = false;

      foreach ( KabelZuführungInfo ZuFü in InfoList_ )
      {
        // On a failed reserve lookup a message is shown but the loop goes on with reserve 0, since
        // FaserReserveErmitteln zeroes its out value first.
        if( !FaserReserveErmitteln( ZuFü.AnzahlFasern, out AnzahlFasernReserve_ ) )
        {
          SYVELIO.MeldungsFenster.Zeigen ( string.Format( "kann Faserreserve nicht aus Faseranzahl {0} ermitteln", ZuFü.AnzahlFasern ) );
        }

        // Usable free fibres are total minus reserve minus fibres already used: 48 fibres, reserve
        // 4, next free 41 leave 48 - 4 - 41 + 1 = 4, enough for a demand of 2 but not 6.
        if( ZuFü.AnzahlFasern - AnzahlFasernReserve_ - ZuFü.FaserNrFreiNext + 1 >= FaserbedarfEin )
        {
          //Fasern finden die am Kabel im Spleißmodul aufgelegt sind

          m_CmdZuführungKabelFasern.Parameters[ "ID_KABEL" ].Value = ZuFü.KabelId;
          // The fibres returned are the ones assigned to this subscriber, starting at the cable's
          // next free fibre.
          m_CmdZuführungKabelFasern.Parameters[ "FASERNRFREINEXT" ].Value= ZuFü.FaserNrFreiNext;
          m_CmdZuführungKabelFasern.Parameters[ "FASERBEDARF" ].Value= FaserbedarfEin;

          try
          {
            DbDataReader DbReader_ = m_CmdZuführungKabelFasern.ExecuteReader();

            while ( DbReader_.Read() )
            {
              FaserInfo FInfo_ = new FaserInfo();

              FInfo_.Nummer      = Convert.ToInt32 ( DbReader_[ 0 ] );
              FInfo_.IdGuid      = DbReader_[ 1 ].ToString();

              FaserListeAus.Add ( FInfo_ );
            }

            DbReader_.Close();
          }
          catch( Exception ex )
          {
            SYVELIO.MeldungsFenster.Zeigen ( ex );
            return false;
          }
          // Only the first cable with room is used; the demand is never spread over two cables.
          fgKabelGefunden = true;
          break;

        }
      }

      return fgKabelGefunden;
    }


    /// <summary>
    /// Returns as many free patch slots at the POP as requested: first from the field with the
    /// highest name, then from newly created fields.
    /// </summary>
    private bool POP_PatchfeldSteckplätzeErmitteln ( string POPIdEin, Int32 AnzahlSteckplätzeEin, out List<SteckplatzInfo> PatchfeldSteckplatzListeAus )
    {
      PatchfeldSteckplatzListeAus = new List<SteckplatzInfo> ();
      List<SteckplatzInfo> FreieSteckplatzList_ = new List<SteckplatzInfo> ();

      //zunächst freie Steckplätze im bzw. ggfs. in diesem Projekt angelegten Patchfeld suchen

      string SQL_ = @"
 SELECT
  sp.Nummer, sp.id_guid

FROM
 T_LWL_RANGIER_FELDER rf
  JOIN T_LWL_RANGIER_STECKPLAETZE sp
   ON sp.id_rangier_feld = rf.id_guid
   
WHERE
 rf.id_knoten = :POP_ID
 AND rf.Typ = '1'
 AND rf.Name =
 (
   SELECT MAX(Name)
   FROM
    T_LWL_RANGIER_FELDER
   WHERE
    id_knoten = :POP_ID
     AND Typ = '1'
 )
 AND sp.id_faser_links is null
 
ORDER BY 
 1
            ";

      // The POP id is placed into the text as a quoted literal, and the statement runs through
      // m_DB.SQLAbfrage without parameters.
      SQL_  = SQL_.Replace( ":POP_ID", "'" + POPIdEin + "'");

      if( !m_FormHaupt.m_DB.SQLAbfrage( SQL_ ) )
        return false;

      while( m_FormHaupt.m_DB.Reader.Read() )
      {
        SteckplatzInfo rfInfo = new SteckplatzInfo();

        rfInfo.Nummer      = Convert.ToInt32 ( m_FormHaupt.m_DB.Reader[ 0 ] );
        rfInfo.IdGuid      = m_FormHaupt.m_DB.Reader[ 1 ].ToString();

        FreieSteckplatzList_.Add ( rfInfo );
      }

      m_FormHaupt.m_DB.Reader.Close();

      //genügend freie Steckplätze gefunden?
      //wenn nein neue Patchfelder dazu in Aufbau anschließend die freien nehmen

      if(  FreieSteckplatzList_.Count >= AnzahlSteckplätzeEin )
      {
        // Enough free slots: the lowest-numbered ones are taken, since the query orders by slot
        // number.
        for( int i = 0; i < AnzahlSteckplätzeEin; i++ )
        {
          PatchfeldSteckplatzListeAus.Add( FreieSteckplatzList_[ i ] );
        }

        return true;
      }



      // Not enough: all free slots of the current field are used first and new fields supply the
      // rest.
      PatchfeldSteckplatzListeAus.AddRange( FreieSteckplatzList_ );

      Int32 FehlendeSteckplätze_ = AnzahlSteckplätzeEin -  FreieSteckplatzList_.Count;

      //wieviele Patchfelder sind für die ZuführungsKabelfasern nötig?

      Int32 FehlendePatchfelder_ = FehlendeSteckplätze_ / m_PatchFeldInfo.AnzahlSteckplätze;

      // Missing slots round up to whole fields: 10 needed, 3 free and 12 per field leave 7
      // missing, 7 / 12 = 0 plus 1 for the remainder gives 1 new field.
      if( (FehlendeSteckplätze_ % m_PatchFeldInfo.AnzahlSteckplätze ) != 0 )
        FehlendePatchfelder_ ++;

      if( FehlendePatchfelder_ <= 0 )
        return false;


      //Nummer des letzten Patchfeldes finden
      Int32    PatchFeldNrNext_ = 1;
      // The next number comes from the configured query for this POP.
      if(  !POPNächstePatchfeldNr( POPIdEin, out PatchFeldNrNext_) )
        return false;

      //Raster-Feld erzeugen anlegen als Patchfeld
      List<string> PatchFeldNameList_ = new List<string>();

      for( int i = 0; i < FehlendePatchfelder_; i++ )
      {
        // Zero-padding to three digits keeps text order equal to number order, e.g. "Element 009"
        // < "Element 010", which the MAX(Name) lookup and the name range below depend on.
        string PatchFeldName_ = SYVELIO.Format.sprintf( "Element %03d", PatchFeldNrNext_+i);

        if( !PatchfeldSchreiben( POPIdEin, PatchFeldName_, m_PatchFeldInfo.AnzahlSteckplätze ) )
          return false;

        PatchFeldNameList_.Add( PatchFeldName_ );
      }

      //Steckplätze im Patchfeld lesen

      m_CmdPOPSteckplätzeAusPatchfeldern.Parameters[ "ID_KNOTEN" ].Value= POPIdEin;
      // The range spans exactly the fields just created, from the first to the last name.
      m_CmdPOPSteckplätzeAusPatchfeldern.Parameters[ "PATCHFELDNAME_MIN" ].Value = PatchFeldNameList_[ 0 ];
      m_CmdPOPSteckplätzeAusPatchfeldern.Parameters[ "PATCHFELDNAME_MAX" ].Value = PatchFeldNameList_[ PatchFeldNameList_.Count - 1 ];

      try
      {
        DbDataReader DbReader_ = m_CmdPOPSteckplätzeAusPatchfeldern.ExecuteReader();

        while ( DbReader_.Read() )
        {
          //Steckplatzliste zusammenstellen
          SteckplatzInfo rfInfo = new SteckplatzInfo();

          rfInfo.Nummer      = Convert.ToInt32 ( DbReader_[ 0 ] );
          rfInfo.IdGuid      = DbReader_[ 1 ].ToString();

          PatchfeldSteckplatzListeAus.Add ( rfInfo );

          // Stops once the list holds the requested count, so extra slots in the last new field
          // stay free.
          if( PatchfeldSteckplatzListeAus.Count == AnzahlSteckplätzeEin)
            break;
        }

        DbReader_.Close();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }


      return true;
    }


    /// <summary>
    /// Adds as many new slots to the POP's active device as requested and returns them; the
    /// fictitious device is created with no slots of its own.
    /// </summary>
    private bool POP_AktivesGerätSteckplätzeErmitteln ( string POPIdEin, Int32 AnzahlSteckplätzeEin, out List<SteckplatzInfo> SteckplatzListeAus )
    {
      SteckplatzListeAus = new List<SteckplatzInfo> ();

      //Steckplatz nächste Nummer ermitteln

      Int32 SteckplatzNrNext_ = 1;

      // Slots are numbered on from this value, so each call appends a fresh block.
      if( !POPAktivesGerätNächsteSteckplatzdNr( POPIdEin, out SteckplatzNrNext_ )
      )
        return false;

      //neue Steckplätze anlegen
      string SQL_ = string.Format( @"
INSERT INTO T_LWL_RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()), NUMMERN, (SELECT id_guid FROM T_LWL_RANGIER_FELDER WHERE Typ = '4' AND ID_KNOTEN = '{0}' ) 

FROM
 T_LWL_VWG_REIHENFOLGE

WHERE 
 NUMMERN BETWEEN {1} AND {2}

ORDER BY
 NUMMERN", POPIdEin,  SteckplatzNrNext_, SteckplatzNrNext_ + AnzahlSteckplätzeEin - 1 );

      // Inserts one slot per number: next 13 and 2 slots give slots 13 and 14. The field
      // sub-select must find exactly one active device at the POP.
      if( !m_FormHaupt.m_DB.SQLAktion( SQL_ ) )
        return false;

      //Steckplätze im Patchfeld lesen
      m_CmdPOPAktivesGerätSteckplätze.Parameters[ "ID_KNOTEN" ].Value= POPIdEin;
      // The same bounds as the insert, so only the block just created is read back.
      m_CmdPOPAktivesGerätSteckplätze.Parameters[ "NUMMER_VON" ].Value= SteckplatzNrNext_;
      m_CmdPOPAktivesGerätSteckplätze.Parameters[ "NUMMER_BIS" ].Value= SteckplatzNrNext_ + AnzahlSteckplätzeEin -1;

      try
      {
        DbDataReader DbReader_ = m_CmdPOPAktivesGerätSteckplätze.ExecuteReader();

        while ( DbReader_.Read() )
        {
          //Steckplatzliste zusammenstellen
          SteckplatzInfo rfInfo = new SteckplatzInfo();

          rfInfo.Nummer      = Convert.ToInt32 ( DbReader_[ 0 ] );
          rfInfo.IdGuid      = DbReader_[ 1 ].ToString();

          SteckplatzListeAus.Add ( rfInfo );
        }

        DbReader_.Close();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      //akt. Anzahl Steckplätze am akt. Gerät schreiben
      m_CmdAktivesGerätAnzahlSteckplätze.Parameters[ "POP_ID" ].Value= POPIdEin;


      // Run after the new slots exist so the device's slot count can include them.
      try
      {
        m_CmdAktivesGerätAnzahlSteckplätze.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Creates the customer node, its service and the service fibres, and returns the customer GUID
    /// and the service fibres.
    /// </summary>
    private bool KundeSchreiben( AbnehmerInfo AbnInfoEin, out  string KundenIdAus, out List<FaserInfo> DienstFaserListeAus )
    {
      //Kundendaten schreiben
      DienstFaserListeAus = new List<FaserInfo>();

      m_CmdKundeErzeugen.Parameters["NUMMER"].Value = AbnInfoEin.Nummer;
      // The customer GUID is made here and returned, so later rows can refer to the customer
      // without reading it back.
      m_CmdKundeErzeugen.Parameters["ID_GUID"].Value = KundenIdAus = Guid.NewGuid().ToString();
      m_CmdKundeErzeugen.Parameters["ORTSTEIL"].Value = AbnInfoEin.Ortsteil;
      m_CmdKundeErzeugen.Parameters["STRASSE"].Value = AbnInfoEin.Straße;
      m_CmdKundeErzeugen.Parameters["HAUSNUMMER"].Value = AbnInfoEin.HausNr;
      m_CmdKundeErzeugen.Parameters["FLURSTUECKSNR"].Value = AbnInfoEin.FlrStkNr;
      m_CmdKundeErzeugen.Parameters["ID_PROJEKT"].Value = m_LWLInfrastrukturProjektId;
      m_CmdKundeErzeugen.Parameters["ID_PLANUNG"].Value = m_PlanungId;

      try
      {
        m_CmdKundeErzeugen.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      m_CmdDienstErzeugen.Parameters["NUMMER"].Value = AbnInfoEin.Nummer;
      m_CmdDienstErzeugen.Parameters["NAME"].Value = AbnInfoEin.DienstName;
      // The fibre count of the service follows the feeder flag, matching the number of service
      // fibres inserted below.
      m_CmdDienstErzeugen.Parameters["ANZAHL_FASERN"].Value = m_fgZuführungNurSpleißbedarfAuflegen ?  AbnInfoEin.Spleißbedarf: AbnInfoEin.Faserbedarf;
      string DienstId_;
      m_CmdDienstErzeugen.Parameters["ID_GUID"].Value = DienstId_ = Guid.NewGuid().ToString();
      m_CmdDienstErzeugen.Parameters["ID_PROJEKT"].Value = m_LWLInfrastrukturProjektId;
      m_CmdDienstErzeugen.Parameters["ID_PLANUNG"].Value = m_PlanungId;

      try
      {
        m_CmdDienstErzeugen.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      //Fasern des Dienstes erzeugen
      string SQL_ = string.Format(
      @"
INSERT INTO T_LWL_DIENSTE_FASERN
( Id_guid, Nummer, Id_Dienst )

SELECT
 RawToHex(sys_guid()), NUMMERN, '{0}'
FROM
 T_LWL_Vwg_Reihenfolge
WHERE
 Nummern <= {1}

ORDER BY
 NUMMERN

          ", DienstId_, m_fgZuführungNurSpleißbedarfAuflegen? AbnInfoEin.Spleißbedarf: AbnInfoEin.Faserbedarf );

      // Inserts one service fibre per number of the sequence table up to the count, each with a
      // database-generated GUID.
      if( !m_FormHaupt.m_DB.SQLAktion(SQL_ ) )
        return false;

      //Dienstfasern zum Kunden auslesen
      m_CmdFaserInfoAusDienstId.Parameters[ "ID_DIENST" ].Value = DienstId_;


      // The service fibres are read back so their GUIDs can be paired with feeder fibres at the
      // end of AbnehmerBerechnen.
      try
      {
        DbDataReader DbReader_ = m_CmdFaserInfoAusDienstId.ExecuteReader();

        while ( DbReader_.Read() )
        {
          FaserInfo InfoEntry_ = new FaserInfo();
          InfoEntry_.Nummer     = Convert.ToInt32 ( DbReader_[ 0 ] );
          InfoEntry_.IdGuid     = DbReader_[ 1 ].ToString();

          DienstFaserListeAus.Add(  InfoEntry_ );
        }

        DbReader_.Close();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Writes a distributor node with a new GUID, returned so it can be stored in
    /// m_VerteilerVorhandenMap.
    /// </summary>
    private bool VerteilerSchreiben( VerteilerInfo vi, out string VerteilerIdAus )
    {
      m_CmdVerteilerErzeugen.Parameters["NUMMER"].Value = vi.Nummer;
      m_CmdVerteilerErzeugen.Parameters["ID_GUID"].Value = VerteilerIdAus = Guid.NewGuid().ToString();
      m_CmdVerteilerErzeugen.Parameters["MODELL"].Value = vi.Typ;
      m_CmdVerteilerErzeugen.Parameters["ID_PROJEKT"].Value = m_LWLInfrastrukturProjektId;
      m_CmdVerteilerErzeugen.Parameters["ID_PLANUNG"].Value = m_PlanungId;


      try
      {
        m_CmdVerteilerErzeugen.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;
    }


    /// <summary>
    /// Writes a POP node with a new GUID returned to the caller.
    /// </summary>
    private bool POPSchreiben( int POPNrEin, out string POPIdAus )
    {
      m_CmdPOPErzeugen.Parameters["NUMMER"].Value = POPNrEin;
      m_CmdPOPErzeugen.Parameters["ID_GUID"].Value = POPIdAus = Guid.NewGuid().ToString();
      m_CmdPOPErzeugen.Parameters["ID_PROJEKT"].Value = m_LWLInfrastrukturProjektId;
      m_CmdPOPErzeugen.Parameters["ID_PLANUNG"].Value = m_PlanungId;

      try
      {
        m_CmdPOPErzeugen.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Reads the next patch field number of a POP; with no result row it returns false without a
    /// message.
    /// </summary>
    private bool POPNächstePatchfeldNr( string POPIdEin, out Int32 PatchFeldNrNextAus )
    {
      PatchFeldNrNextAus = 0;

      m_CmdPOPNächstePatchfeldNr.Parameters[ "ID_KNOTEN" ].Value = POPIdEin;

      try
      {
        DbDataReader DbReader_ = m_CmdPOPNächstePatchfeldNr.ExecuteReader();

        if( DbReader_.Read() )
        {
          PatchFeldNrNextAus = Convert.ToInt32( DbReader_[ 0 ] );
          DbReader_.Close();

        }
        else
        {
          //Fehler
          return false;
        }
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;

    }
    /// <summary>
    /// Reads the next active-device slot number of a POP; with no result row it returns false
    /// without a message.
    /// </summary>
    private bool POPAktivesGerätNächsteSteckplatzdNr( string POPIdEin, out Int32 SteckplatzNrNextAus )
    {
      SteckplatzNrNextAus = 0;

      m_CmdPOPAktivesGerätNächsteSteckplatzNr.Parameters[ "ID_KNOTEN" ].Value = POPIdEin;

      try
      {
        DbDataReader DbReader_ = m_CmdPOPAktivesGerätNächsteSteckplatzNr.ExecuteReader();

        if( DbReader_.Read() )
        {
          SteckplatzNrNextAus = Convert.ToInt32( DbReader_[ 0 ] );
          DbReader_.Close();

        }
        else
        {
          //Fehler
          return false;
        }
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;

    }


    /// <summary>
    /// Writes a cable with a new GUID, inserts its fibres and returns them in query order.
    /// </summary>
    private bool KabelSchreiben( int NrEin, string IdKnotenVonEin, string IdKnotenNachEin, double LenEin, Int32 AnzahlFasernEin, string RohrBezEin, out List<FaserInfo> FaserListeAus )
    {
      FaserListeAus = new List<FaserInfo>();

      //Kabel erzeugen
      string KabelId_                                 = Guid.NewGuid().ToString();

      m_CmdKabelErzeugen.Parameters[ "ID_GUID" ].Value     = KabelId_;
      m_CmdKabelErzeugen.Parameters[ "NUMMER" ].Value        = NrEin;
      m_CmdKabelErzeugen.Parameters[ "ID_KNOTEN_VON" ].Value = IdKnotenVonEin;
      m_CmdKabelErzeugen.Parameters[ "ID_KNOTEN_NACH" ].Value= IdKnotenNachEin;
      m_CmdKabelErzeugen.Parameters[ "LAENGE" ].Value        = LenEin;
      // The cable type is written as a database null.
      m_CmdKabelErzeugen.Parameters[ "TYP" ].Value           = System.DBNull.Value;
      m_CmdKabelErzeugen.Parameters[ "ANZ_FASERN" ].Value    = AnzahlFasernEin;
      m_CmdKabelErzeugen.Parameters[ "ID_PROJEKT" ].Value    = m_LWLInfrastrukturProjektId;
      m_CmdKabelErzeugen.Parameters[ "ID_PLANUNG" ].Value    = m_PlanungId;
      // An empty or null tube label is stored as a database null, not as an empty string.
      if( !string.IsNullOrEmpty( RohrBezEin) )
        m_CmdKabelErzeugen.Parameters[ "ROHR_BEZ" ].Value    = RohrBezEin;
      else
        m_CmdKabelErzeugen.Parameters[ "ROHR_BEZ" ].Value    = System.DBNull.Value;


      try
      {
        m_CmdKabelErzeugen.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      //Fasern eintragen
      string SQL_ = string.Format(
      @"
INSERT INTO T_LWL_KABEL_FASERN
( Id_guid, Nummer, Id_Kabel )

SELECT
 RawToHex(sys_guid()), NUMMERN, '{0}'
FROM
 T_LWL_Vwg_Reihenfolge
WHERE
 Nummern <= {1}

ORDER BY
 NUMMERN

          ", KabelId_, AnzahlFasernEin );

      // Inserts one fibre per number of the sequence table up to the fibre count, linked to the
      // new cable.
      if( !m_FormHaupt.m_DB.SQLAktion(SQL_ ) )
        return false;

      //Kabelfasern aus KabelId
      m_CmdFaserInfoAusKabelId.Parameters[ "ID_KABEL" ].Value = KabelId_;


      try
      {
        DbDataReader DbReader_ = m_CmdFaserInfoAusKabelId.ExecuteReader();

        while ( DbReader_.Read() )
        {
          FaserInfo InfoEntry_ = new FaserInfo();
          InfoEntry_.Nummer     = Convert.ToInt32 ( DbReader_[ 0 ] );
          InfoEntry_.IdGuid     = DbReader_[ 1 ].ToString();

          FaserListeAus.Add(  InfoEntry_ );
        }

        DbReader_.Close();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Creates the BUDI box as a field on the customer node, inserts its slots and returns them for
    /// the access fibres.
    /// </summary>
    private bool BudiBoxSchreiben( string KundenIdEin, string BudiBoxModellEin, Int32 SteckplätzeEin, out List<SteckplatzInfo> SteckPlatzListeAus )
    {
      SteckPlatzListeAus = new List<SteckplatzInfo>();

      m_CmdRangierfeldErzeugen.Parameters["NAME"].Value = "BUDI-Box";
      m_CmdRangierfeldErzeugen.Parameters["TYP"].Value = "1"; //Muffenfeld
      m_CmdRangierfeldErzeugen.Parameters["ANZ_STECKPLAETZE"].Value = SteckplätzeEin;
      m_CmdRangierfeldErzeugen.Parameters["ID_KNOTEN"].Value = KundenIdEin;
      // The field GUID stays in this parameter and is read back twice below, so no other command
      // may reset it in between.
      m_CmdRangierfeldErzeugen.Parameters["ID_GUID"].Value = Guid.NewGuid().ToString();
      m_CmdRangierfeldErzeugen.Parameters["HERSTELLER"].Value = System.DBNull.Value;
      m_CmdRangierfeldErzeugen.Parameters["MODELL"].Value = BudiBoxModellEin;
      m_CmdRangierfeldErzeugen.Parameters["ID_PLANUNG"].Value = m_PlanungId;

      try
      {
        m_CmdRangierfeldErzeugen.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      //Rangierfeldsockel erzeugen als Raster-Feld
      string SQL_ = string.Format(
      @"
INSERT INTO T_LWL_RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()), NUMMERN, '{0}'

FROM
 T_LWL_VWG_REIHENFOLGE

WHERE 
 NUMMERN <= {1}

ORDER BY
 NUMMERN",m_CmdRangierfeldErzeugen.Parameters["ID_GUID"].Value, SteckplätzeEin );

      // One slot per number up to the slot count, linked to the box through the field GUID.
      if( !m_FormHaupt.m_DB.SQLAktion( SQL_ ) )
        return false;

      //SteckplatzInfo aus RangierfeldId
      m_CmdSteckplatzInfoAusRangierfeld.Parameters[ "ID_RANGIER_FELD" ].Value = m_CmdRangierfeldErzeugen.Parameters["ID_GUID"].Value;


      // The slot list returned is the one RangierfeldAnschliessen pairs with the access fibres.
      try
      {
        DbDataReader DbReader_ = m_CmdSteckplatzInfoAusRangierfeld.ExecuteReader();

        while ( DbReader_.Read() )
        {
          //Info sammeln
          SteckplatzInfo rfInfo = new SteckplatzInfo();
          rfInfo.Nummer      = Convert.ToInt32 ( DbReader_[ 0 ] );
          rfInfo.IdGuid      = DbReader_[ 1 ].ToString();

          SteckPlatzListeAus.Add ( rfInfo );
        }

        DbReader_.Close();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Creates the distributor's splice module with its slots marked unconnected and returns them.
    /// </summary>
    private bool SpleißmodulSchreiben( string VerteilerIdEin, Int32 SteckplätzeEin, out List<SteckplatzInfo> SteckPlatzListeAus )
    {
      SteckPlatzListeAus = new List<SteckplatzInfo>();

      //in Verteiler erstes Spleißmodul erzeugen
      m_CmdRangierfeldErzeugen.Parameters["NAME"].Value = "Modul1";
      m_CmdRangierfeldErzeugen.Parameters["TYP"].Value = "2"; //Spleißfeld
      m_CmdRangierfeldErzeugen.Parameters["ANZ_STECKPLAETZE"].Value = SteckplätzeEin;
      m_CmdRangierfeldErzeugen.Parameters["ID_KNOTEN"].Value = VerteilerIdEin;
      m_CmdRangierfeldErzeugen.Parameters["ID_GUID"].Value = Guid.NewGuid().ToString();
      m_CmdRangierfeldErzeugen.Parameters["HERSTELLER"].Value = System.DBNull.Value;
      m_CmdRangierfeldErzeugen.Parameters["MODELL"].Value = System.DBNull.Value;
      m_CmdRangierfeldErzeugen.Parameters["ID_PLANUNG"].Value = m_PlanungId;

      try
      {
        m_CmdRangierfeldErzeugen.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      //Steckplätze erzeugen und gleich als nicht verbunden kennzeichnen, Verbindung kommt durch Anschluss des Kabels bzw. des Kunden

      string SQL_ = string.Format(
      @"
INSERT INTO T_LWL_RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD, FASER_VERBUNDEN )

SELECT
 RawToHex( sys_guid()), NUMMERN, '{0}', '0'

FROM
 T_LWL_VWG_REIHENFOLGE

WHERE 
 NUMMERN <= {1}

ORDER BY
 NUMMERN",m_CmdRangierfeldErzeugen.Parameters["ID_GUID"].Value, SteckplätzeEin );

      // Slots are inserted with FASER_VERBUNDEN '0'; RangierfeldAnschliessen later sets the flag
      // for the fibres it connects on the right side.
      if( !m_FormHaupt.m_DB.SQLAktion(SQL_ ) )
        return false;

      //SteckplatzInfo aus RangierfeldId
      m_CmdSteckplatzInfoAusRangierfeld.Parameters[ "ID_RANGIER_FELD" ].Value = m_CmdRangierfeldErzeugen.Parameters["ID_GUID"].Value;


      try
      {
        DbDataReader DbReader_ = m_CmdSteckplatzInfoAusRangierfeld.ExecuteReader();

        while ( DbReader_.Read() )
        {
          //Info sammeln
          SteckplatzInfo rfInfo = new SteckplatzInfo();
          rfInfo.Nummer      = Convert.ToInt32 ( DbReader_[ 0 ] );
          rfInfo.IdGuid      = DbReader_[ 1 ].ToString();

          SteckPlatzListeAus.Add ( rfInfo );
        }

        DbReader_.Close();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Creates the active-device field at a new POP without slots;
    /// POP_AktivesGerätSteckplätzeErmitteln adds slots per subscriber.
    /// </summary>
    private bool AktivesGerätFiktivSchreiben( string POPIdEin )
    {
      m_CmdRangierfeldErzeugen.Parameters["NAME"].Value = "Fiktiv";
      m_CmdRangierfeldErzeugen.Parameters["TYP"].Value = "4"; //aktivgerät
      m_CmdRangierfeldErzeugen.Parameters["ANZ_STECKPLAETZE"].Value = 12;
      m_CmdRangierfeldErzeugen.Parameters["ID_KNOTEN"].Value = POPIdEin;
      m_CmdRangierfeldErzeugen.Parameters["ID_GUID"].Value = Guid.NewGuid().ToString();
      m_CmdRangierfeldErzeugen.Parameters["HERSTELLER"].Value = System.DBNull.Value;
      m_CmdRangierfeldErzeugen.Parameters["MODELL"].Value = System.DBNull.Value;
      m_CmdRangierfeldErzeugen.Parameters["ID_PLANUNG"].Value = m_PlanungId;


      try
      {
        m_CmdRangierfeldErzeugen.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Creates one POP patch field with the configured maker, model and slot count, then its slots.
    /// </summary>
    private bool PatchfeldSchreiben( string POPIdEin, string NameEin, Int32 AnzahlSteckplätzeEin )
    {
      m_CmdRangierfeldErzeugen.Parameters["NAME"].Value = NameEin;
      m_CmdRangierfeldErzeugen.Parameters["TYP"].Value = "1"; //Muffenfeld
      // The field's slot count comes from the setting, while the slot insert below uses the
      // argument; the only caller passes the same setting value.
      m_CmdRangierfeldErzeugen.Parameters["ANZ_STECKPLAETZE"].Value = m_PatchFeldInfo.AnzahlSteckplätze;
      m_CmdRangierfeldErzeugen.Parameters["ID_KNOTEN"].Value = POPIdEin;
      m_CmdRangierfeldErzeugen.Parameters["ID_GUID"].Value = Guid.NewGuid().ToString();
      m_CmdRangierfeldErzeugen.Parameters["HERSTELLER"].Value = m_PatchFeldInfo.Hersteller;
      m_CmdRangierfeldErzeugen.Parameters["MODELL"].Value = m_PatchFeldInfo.Modell;
      m_CmdRangierfeldErzeugen.Parameters["ID_PLANUNG"].Value = m_PlanungId;


      try
      {
        m_CmdRangierfeldErzeugen.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      //Rangierfeldsockel erzeugen als Raster-Feld
      string SQL_ = string.Format(
      @"
INSERT INTO T_LWL_RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()), NUMMERN, '{0}'

FROM
 T_LWL_VWG_REIHENFOLGE

WHERE 
 NUMMERN <= {1}

ORDER BY
 NUMMERN",m_CmdRangierfeldErzeugen.Parameters["ID_GUID"].Value, AnzahlSteckplätzeEin );

      // One slot per number up to the count, linked through the field GUID left in the shared
      // command's parameter.
      if( !m_FormHaupt.m_DB.SQLAktion( SQL_ ) )
          return false;


      return true;
    }

    /// <summary>
    /// Links two slots by writing the connection once in each direction.
    /// </summary>
    private bool SteckplatzVerbindungSchreiben( string SteckplatzVonIdEin, string SteckplatzNachIdEin )
    {
      // Each connection is written in both directions, from-to and to-from. Both rows stay in the
      // run's transaction (TransaktionBeginnen keeps a running one) and are committed with it.
      m_FormHaupt.m_DB.TransaktionBeginnen();

      // Pass 0 writes from-to, pass 1 swaps the two ids and writes to-from, each row with its own
      // GUID.
      for( int i = 0; i < 2; i++ )
      {
        m_CmdSteckplatzVerbindung.Parameters[ "ID_GUID" ].Value = Guid.NewGuid().ToString();
        m_CmdSteckplatzVerbindung.Parameters[ "ID_RANGIER_STECKPLATZ_VON" ].Value = i == 0 ? SteckplatzVonIdEin:SteckplatzNachIdEin;
        m_CmdSteckplatzVerbindung.Parameters[ "ID_RANGIER_STECKPLATZ_NACH" ].Value= i == 0 ? SteckplatzNachIdEin:SteckplatzVonIdEin;

        try
        {
          m_CmdSteckplatzVerbindung.ExecuteNonQuery();

        }

        catch ( Exception e )
        {
          SYVELIO.MeldungsFenster.Zeigen ( e );
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Connects fibre i to slot i on the chosen side for the first FaserbedarfEin fibres, or fewer
    /// when the fibre list is shorter.
    /// </summary>
    private bool RangierfeldAnschliessen( List<SteckplatzInfo> SteckPlatzListeEin, List<FaserInfo> FaserListeEin, Anschluss eAnschlussEin, Int32 FaserbedarfEin,Int32 SpleißbedarfEin )
    {
      // The slot list must cover the whole demand, otherwise nothing is connected and false is
      // returned.
      if( SteckPlatzListeEin.Count < FaserbedarfEin)
        return false;

      // Pairing is by position, so the order of both lists decides which fibre lands on which
      // slot.
      for ( int i = 0; i < FaserListeEin.Count && i < FaserbedarfEin; i++ )
      {
        if( i == FaserbedarfEin )
          break;

        FaserInfo F = FaserListeEin[ i ];
        SteckplatzInfo RF = SteckPlatzListeEin[ i ];

        if ( eAnschlussEin == Anschluss.links )
        {
          m_CmdRangierfeldLinksAnschliessen.Parameters["ID_FASER_LINKS"].Value= F.IdGuid;
          m_CmdRangierfeldLinksAnschliessen.Parameters["ID_GUID"].Value= RF.IdGuid;

          try
          {
            m_CmdRangierfeldLinksAnschliessen.ExecuteNonQuery();
          }

          catch ( Exception e )
          {
            SYVELIO.MeldungsFenster.Zeigen ( e );
            return false;
          }

        }
        else
        {
          m_CmdRangierfeldRechtsAnschliessen.Parameters["ID_FASER_RECHTS"].Value= F.IdGuid;

          // The first SpleißbedarfEin fibres are marked connected and the rest not: demand 4 with
          // splice need 2 marks slots 1 and 2 with "1" and slots 3 and 4 with "0".
          if( i < SpleißbedarfEin )
            m_CmdRangierfeldRechtsAnschliessen.Parameters[ "FASER_VERBUNDEN" ].Value = "1";
          else
            m_CmdRangierfeldRechtsAnschliessen.Parameters[ "FASER_VERBUNDEN" ].Value = "0";

          m_CmdRangierfeldRechtsAnschliessen.Parameters["ID_GUID"].Value= RF.IdGuid;

          try
          {
            m_CmdRangierfeldRechtsAnschliessen.ExecuteNonQuery();
          }

          catch ( Exception e )
          {
            SYVELIO.MeldungsFenster.Zeigen ( e );
            return false;
          }
        }
      }

      return true;

    }

    /// <summary>
    /// Records the given object id under the planning id with a new row GUID.
    /// </summary>
    private bool ObjektMerken( string ObjektIdEin )
    {
      m_CmdObjektMerken.Parameters[ "ID_GUID" ].Value = Guid.NewGuid().ToString();
      m_CmdObjektMerken.Parameters[ "ID_PLANUNG" ].Value = m_PlanungId;
      m_CmdObjektMerken.Parameters[ "ID_OBJEKT" ].Value = ObjektIdEin;

      try
      {
        m_CmdObjektMerken.ExecuteNonQuery();
      }

      catch ( Exception e )
      {
        SYVELIO.MeldungsFenster.Zeigen ( e );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Inserts the planning row with the next number, the current user name with quotes doubled,
    /// today's date without time and m_PlanungId.
    /// </summary>
    private bool PlanungInit()
    {
      // coalesce gives number 1 when the planning table is empty; otherwise the highest number
      // plus one.
      string SQL_ = string.Format( @"
INSERT INTO T_LWL_FASERPLANUNG ( NUMMER, PLANER, DATUM, ID_GUID  )
SELECT 
   coalesce( max(Nummer)+1, 1),
   '{0}',
   trunc(sysdate),
   '{1}'
FROM 
  T_LWL_FASERPLANUNG", Environment.UserName.Replace( "'", "''" ), m_PlanungId );
   
      return m_FormHaupt.m_DB.SQLAktion( SQL_ );
    }

  }
}
