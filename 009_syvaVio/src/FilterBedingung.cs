/*
 * Plain data holders that carry filter conditions, table, field, operator, value and field-name
 * descriptions between the filter code and its callers. FilterBedingung is the input that
 * FilterDefinition turns into SQL; the other classes only hold strings and flags, and set no
 * values themselves beyond those their constructors receive.
 */
namespace syvaVio
    {
    /// <summary>
    /// One filter condition. Operator holds one of the German operator names that
    /// FilterDefinition.GibSQL(list) maps to SQL, or "vereinigen", which GibSQL() treats as a
    /// separator between OR-joined groups. TabellenId decides whether the condition lands directly
    /// on the main table or in a subquery on another table.
    /// </summary>
    public class FilterBedingung
       {
       public string TabellenId = "";
       public string FeldName = "";
       public string Operator = "";
       public string Wert = "";

       public FilterBedingung(string TabIdEin, string FeldNameEin, string OpEin, string WertEin)
          {
          TabellenId = TabIdEin;
          FeldName = FeldNameEin;
          Operator = OpEin;
          Wert = WertEin;
          }
       }

    //  Info-Struktur einer Tabelle.
    public class TabInfo
       {
       public string Id = "";
       public string Titel = "";
       public string Bezeichner = "";
       }

    //  Info-Struktur eines Feldes.
    public class FeldInfo
       {
       public bool gruppierbar = false;
       public string TabellenId = "";
       public string TabellenBezeichner = "";
       public string Name = "";
       public string Gruppe = "";
       public string Typ = "";
       public string Titel = "";
       public bool IstFeld = true;


       /// <summary>
       /// The only constructor takes just a title and sets IstFeld to false, so every FeldInfo
       /// built here starts out marked as a non-field entry; all other members keep their defaults
       /// until set by the caller.
       /// </summary>
       public FeldInfo(string BezEin)
          {
          Titel = BezEin;
          IstFeld = false;
          }
       }

    //  Info-Struktur eines Operators.
    public class OperatorInfo
       {
       public string Operator = "";
       public string Beschreibung = "";
       public OperatorInfo(string OpEin, string BesEin)
          {
          Operator = OpEin;
          Beschreibung = BesEin;
          }
       }

    //  Info-Struktur eines Wertes.
    public class WertInfo
       {
       public string Wert = "";
       public long Anzahl = 0;
       public WertInfo()
          {
          }
       }

    //  Info-Struktur eines Feldnamens.
    public class FeldNamenInfo
       {
       public string Name = "";
       public string Titel = "";

       public FeldNamenInfo()
          {
          }
       public FeldNamenInfo(string NameEin, string TitelEin)
          {
          Name = NameEin;
          Titel = TitelEin;
          }
       }
    }
