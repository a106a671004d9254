using System;
using System.Collections.Generic;

using System.IO;
using System.Data.SQLite;
using System.Linq;
using System.Data;

using SYVELIO;

using SYVELIO.FdoDienste;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Geometry;

namespace syvaVio
{
  namespace SIR3S
  {
    /// <summary>
    /// Klasse zum Arbeiten mit SIR3S-Szenarien
    /// Enthält sowohl eine direkte Verbindung zur SIR3S-Datenbank SIR3S.db3 
    /// als auch eine SYVELIO-Anbindung mittels zugehörigem SYVELIO-Zugriffsteil
    /// für den Aufruf von spezifischen Berechnungsmethoden
    /// </summary>    
    public class Szenarien : IDisposable
    {
      /// <summary>
      /// Pfad zum SIR3S-Datenmodell als *.db3
      /// </summary>
      public string Ein_SIR3S_Db3_Pfad { get; set; }
      /// <summary>
      /// Enthält letzte Statusmeldung
      /// </summary>
      public string AusStatus { get; set; }

      // Faktor, der von Bar umrechnet in Höhe Wassersäule in m
      // z.B. für Druckregler
      private const double m_Faktor_DruckInBar_zu_HöheInMeter = 10.1952092;

      /// <summary>
      /// Szenario-Informationen
      /// </summary>
      public class SzenarioInfo
      {
        /// <summary>
        /// Id
        /// </summary>
        public int Nummer;
        /// <summary>
        /// Beschreibung des Szenarios
        /// </summary>
        public string Beschreibung;
        /// <summary>
        /// wer hat Szenario erstellt
        /// </summary>
        public string erstellt_von;
        /// <summary>
        /// Erstellungsdatum
        /// </summary>
        public DateTime erstellt_am;
      }

      /// <summary>
      /// Attribut eines Objektes mit Bestands- und Szenariowert
      /// </summary>
      public class ObjektAttribut
      {
        
        /// <summary>
        /// Tabelle Spaltenname 
        /// </summary>
        public string Spalte;

        /// <summary>
        /// Tabelle Spaltenname alias für Anzeige
        /// </summary>
        public string Spalten_Alias;

        /// <summary>
        /// Wert aus dem Bestand
        /// </summary>
        public string Wert_Bestand;

        /// <summary>
        /// Wert, der für diese Tabelle und Spalte bereits im Szenario gesetzt ist; 
        /// null im Fall dass nicht
        /// </summary>
        public string Wert_Szenario;

        /// <summary>
        /// korrespondierendes Metadatum
        /// </summary>
        public ObjektMetadaten Metadaten;
      }

      /// <summary>
      /// Metadaten zum Objekt; angezeigte Eigenschaften
      /// </summary>
      public class ObjektMetadaten
      {
       
        /// <summary>
        /// Tabellennamen
        /// </summary>
        public string Tabelle;
        
        /// <summary>
        /// Spaltenname
        /// </summary>
        public string Spalte;
        
        /// <summary>
        /// Spaltenname alias
        /// </summary>
        public string Spalten_Alias;

        /// <summary>
        /// Validierng, als Bedingung formuliert^W ist Wert
        /// </summary>
        public string Validierung;

        /// <summary>
        /// ; getrennte Liste aller zünftigen Werte
        /// </summary>
        public string Werteliste;

        /// <summary>
        /// SQL_WertLesen;
        /// hat bevorzugten Vorrang beim Ermitteln des Ist-Wertes für ein Objekt.
        /// Es wird die Zeichenfolge der Objekt-Id verwendet:^Id
        /// </summary>
        public string SQL_WertLesen = "";
      }

      /// <summary>
      /// Aufschlüsselung aller Szenarien-Eigenschaften 
      /// </summary>
      public class SzenarienObjekt
      {
        /// <summary>
        /// Tabelle
        /// </summary>
        public string SIR3S_Tabelle;

        /// <summary>
        /// Id
        /// </summary>
        public string SIR3S_Id;
        
        /// <summary>
        /// Spaltenname
        /// </summary>
        public string Spalte;
        
        /// <summary>
        /// Spaltenname alias
        /// </summary>
        public string Spalten_Alias;

        /// <summary>
        /// Szenario-Wert
        /// </summary>
        public string Wert_Szenario;

        /// <summary>
        /// Bestandswert
        /// </summary>
        public string Wert_Bestand;

        /// <summary>
        /// ENum
        /// </summary>
        public Int64 ENum;

        /// <summary>
        /// WKT-Geometrie
        /// </summary>
        public string WKT;
      }

      /// <summary>
      /// Definition Lastfall
      /// </summary>
      public class Lastfall
      {
        /// <summary>
        /// Name
        /// </summary>
        public string Name;

        /// <summary>
        /// Faktor
        /// </summary>
        public double Lastfaktor = 1.0;
      }

      /// <summary>
      /// Farbdefinitionen
      /// </summary>
      public class FarbDefinition
      {
        /// <summary>
        /// Nummer
        /// </summary>
        public int Nummer;
        /// <summary>
        /// Titel
        /// </summary>
        public string Titel;
        /// <summary>
        /// WertVon
        /// </summary>
        public double WertVon;
        /// <summary>
        /// WertBis
        /// </summary>
        public double WertBis;
        /// <summary>
        /// Farbe
        /// </summary>
        public string Farbe;
        /// <summary>
        /// Beschreibung
        /// </summary>
        public string Beschreibung;
      }

      /// <summary>
      /// Definition Ergebnisvariablen
      /// </summary>
      public class ErgebnisVariable
      {

        /* Master-Tabelle in SIR 3S-Ergebnis.db3*/

        /// <summary>
        /// TabellenName
        /// </summary>
        public string tablename;
        
        /// <summary>
        /// ErgebnisName
        /// </summary>
        public string resultname;

        /// <summary>
        /// Einheit
        /// </summary>
        public string unit;
        /// <summary>
        /// Beschreibung
        /// </summary>
        public string description;
        
        /// <summary>
        /// Beschreibung zum SYVELIO-Zusatzteil
        /// </summary>
        public string SYVELIO_Beschreibung;

        /// <summary>
        /// Zugehöriges SIR3S-Objekt
        /// </summary>
        public string SYVELIO_SIR3S_Objekt;

        /// <summary>
        /// Sortierindex in SIR3S-Gewälkteil
        /// </summary>
        public int SYVELIO_SortierIndex;

      }

      /// <summary>
      /// Definition Aufruf der SIR3S-Api
      /// </summary>
      public class APIAufruf
      {

        /// <summary>
        /// Wie genau ist der Api-Aufruf durchzuführen
        /// Möglich sind Insert/Update/Delete
        /// </summary>
        public string Funktion;

        /// <summary>
        /// Tabellenname, in der geschrieben werden soll
        /// </summary>
        public string SIR3S_TabellenName;

        /// <summary>
        /// Id eines existierenden Table-Rows
        /// </summary>
        public string SIR3S_Id;

        /// <summary>
        /// UpdateAttributName
        /// </summary>
        public string UpdateAttributName;

        /// <summary>
        /// UpdateAttributWert
        /// </summary>
        public string UpdateAttributWert;

        /// <summary>
        /// UpdateAttributWertTyp
        /// </summary>
        public eDatenTyp UpdateAttributWertTyp;

        /// <summary>
        /// ein zu schreibender DataRow
        /// </summary>
        public DataRow InsertDataRow;

      }

      /// <summary>
      /// Info zu Maßnahmen
      /// </summary>
      public class MassnahmenInfo
      {
        /// <summary>
        /// Tabelle
        /// besitzt in Szenario Massnahme einen Wert
        /// </summary>
        public string Tabelle;

        /// <summary>
        /// Id des zugehörigen
        /// </summary>
        public string SIR3S_Id;

        /// <summary>
        /// Spaltenname
        /// </summary>
        public string Spalte;

        /// <summary>
        /// Wert Szenario
        /// </summary>
        public string Wert_Szenario;
        
      }

      private bool m_fgInit = false;
      /// <summary>
      /// This provider is used only when the map geometry file is written.
      /// </summary>
      private FdoDienste.FdoProvider m_FdoProvider = FdoDienste.FdoProvider.SQLite;
      private DBSQLite m_DbSIR3S = new DBSQLite();

      /// <summary>
      /// Standard-Konstruktor
      /// </summary>
      public Szenarien()
      { 
        // AusStatus holds "ok" until a call reports an error. Every public method resets it at its
        // start.
        AusStatus = "ok";
      }

      #region public functions

      /// <summary>
      /// gibt alle _cvSzenarien aus SIR3S-Db-Schema aus
      /// </summary>
      public List<SzenarioInfo> SzenarienAusgeben()
      {


        AusStatus = "ok";

        if (!Init()) return null;

        List<SzenarioInfo> SzenarienAus = new List<SzenarioInfo>();

        string SQL = @"
SELECT
 Nummer,
 Beschreibung,
 erstellt_von,
 erstellt_am
FROM
 _cvSzenarien
ORDER BY
 Nummer desc
";

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return null;
        }

        while (m_DbSIR3S.Reader.Read())
        {
          SzenarioInfo s = new SzenarioInfo();
          s.Nummer = Convert.ToInt32(m_DbSIR3S.Reader["Nummer"]);
          s.Beschreibung = m_DbSIR3S.Reader["Beschreibung"].ToString();
          s.erstellt_von = m_DbSIR3S.Reader["erstellt_von"].ToString();
          s.erstellt_am = Convert.ToDateTime(m_DbSIR3S.Reader["erstellt_am"]);
          SzenarienAus.Add(s);
        }

        m_DbSIR3S.Reader.Close();

        return SzenarienAus;

      }

      /// <summary>
      /// wenn Szenario nicht existiert, wird es erstellt
      /// als Vergleichskriterium gilt die Nummer
      /// </summary>
      /// <param name="SzenarioEin"></param>
      /// <returns></returns>
      public bool SzenarioErstellenOderAktualisieren(SzenarioInfo SzenarioEin)
      {

        AusStatus = "ok";

        if (!Init()) return false;

        // Nummer is the key used for lookups and must be positive. Zero or negative values are
        // rejected before any query runs.
        if (SzenarioEin.Nummer <= 0)
        {
          AusStatus = "Szenario besitzt keine gültige Nummer!";
          return false;
        }

        bool fgExists = false;

        string SQL = string.Format(@"
SELECT
 1
FROM
 _cvSzenarien
WHERE
 Nummer = {0}
", SzenarioEin.Nummer);

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }


        // A row means the number exists. An update then replaces description, author and date but
        // keeps the existing Pk.
        if (m_DbSIR3S.Reader.Read())
        {
          fgExists = true;
          m_DbSIR3S.Reader.Close();
        }

        if (!fgExists)
        {
          // Only the date part is stored, in the form year-MM-dd. Month 3 and day 7, for example,
          // are written as -03-07, and the time of day is dropped.
          SQL = string.Format(@"
	INSERT INTO _cvSzenarien
	( Pk, Nummer, Beschreibung, erstellt_von, erstellt_am )
	VALUES( '{0}', {1}, '{2}', '{3}', '{4}-{5:00}-{6:00}' )
	", Guid.NewGuid().ToString(),
            SzenarioEin.Nummer,
            SQLText(SzenarioEin.Beschreibung),
            SQLText(SzenarioEin.erstellt_von),
            SzenarioEin.erstellt_am.Year,
            SzenarioEin.erstellt_am.Month,
            SzenarioEin.erstellt_am.Day);

        }
        else
        {
          SQL = string.Format(@"
	UPDATE _cvSzenarien
	SET
     Beschreibung = '{0}',
     erstellt_von = '{1}',
     erstellt_am = '{2}-{3:00}-{4:00}'
    WHERE
     Nummer = {5}
	",
                      SQLText(SzenarioEin.Beschreibung),
                      SQLText(SzenarioEin.erstellt_von),
                      SzenarioEin.erstellt_am.Year,
                      SzenarioEin.erstellt_am.Month,
                      SzenarioEin.erstellt_am.Day,
                      SzenarioEin.Nummer);
        }

        if (!m_DbSIR3S.SQLAktion(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        return true;
      }

      /// <summary>
      /// für den Editierbaren Teil eines Objektes
      /// werden Eigenschaft der Metadaten 
      /// mit der aktuellen Auslegung gezogen und 
      /// mit aktuellem Szenario-Wert ergänzt
      /// </summary>
      /// <param name="SIR3S_Id_Ein"></param>
      /// <param name="ObjektNameAus"></param>
      /// <returns></returns>
      public List<ObjektAttribut> ObjektAttributeAusgeben(int SzenarioNummerEin, string SIR3S_Id_Ein, out string ObjektNameAus)
      {


        AusStatus = "ok";
        ObjektNameAus = "";

        if (!Init()) return null;


        List<ObjektAttribut> Attribute = new List<ObjektAttribut>();

        // Metadaten der editierbaren Spalten
        string SQL = "";
        string SIR3S_Tabelle = "";
        if (!SIR3SObjektInfoErmitteln(SIR3S_Id_Ein, out SIR3S_Tabelle)) return null;

        List<ObjektMetadaten> OmdAlle = ObjektMetadatenAusgeben(SIR3S_Tabelle);

        if (OmdAlle == null || OmdAlle.Count == 0)
        {
          AusStatus = "Objekt besitzt keine editierbaren Eigenschaften";
          return null;
        }

        // Lies alle für dieses Szenario in der Masss- bzw. Szenarientabelle hinterlegten Szenaiowerte:
        // key=SIR3S_Id+Spalte,value = Wert_Szenario
        Dictionary<string, string> SzenarioWerte = new Dictionary<string, string>();

        // Blank and NULL scenario values are filtered out, so Wert_Szenario stays null for
        // attributes without a deviation.
        SQL = string.Format(@"
SELECT 
 sm.Attribut,
 sm.Wert_Szenario

FROM 
 _cvSzenarienMassnahmen sm
 JOIN _cvSzenarien s
  ON s.pk = sm.id_szenario
  
WHERE
 s.Nummer = '{0}'
 AND SIR3S_Id = '{1}'
 AND sm.Wert_Szenario is not null
 AND trim(sm.Wert_Szenario) <> ''
", SzenarioNummerEin,
                    SQLText(SIR3S_Id_Ein));

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return null;
        }

        while (m_DbSIR3S.Reader.Read())
        {
          string Spalte = m_DbSIR3S.Reader["Attribut"].ToString();
          string Wert = m_DbSIR3S.Reader["Wert_Szenario"].ToString();

          // Dictionary.Add throws on a second row for the same attribute. SzenarioWertSetzen
          // prevents that by deleting before inserting.
          SzenarioWerte.Add(Spalte, Wert);
        }

        m_DbSIR3S.Reader.Close();

        foreach (ObjektMetadaten Md in OmdAlle)
        {
          ObjektAttribut Attribut = new ObjektAttribut();
          Attribut.Metadaten = Md;
          Attribut.Spalte = Md.Spalte;
          Attribut.Spalten_Alias = Md.Spalten_Alias;

          // SQL_WertLesen takes precedence over the plain column read. ^Id is replaced by the
          // escaped id without quotes, and the statement must return a column named Wert.
          if (Md.SQL_WertLesen != "")
          {
            SQL = Md.SQL_WertLesen.Replace(@"^Id", SQLText(SIR3S_Id_Ein));
          }
          else
          {
            SQL = string.Format("SELECT {0} as Wert\nFROM {1}\nWHERE pk='{2}'", Md.Spalte, Md.Tabelle, SQLText(SIR3S_Id_Ein));
          }

          // Lies Wert aus SIR3S_Db-Bestand:
          if (!m_DbSIR3S.SQLAbfrage(SQL))
          {
            AusStatus = m_DbSIR3S.AusStatus;
            return null;
          }

          // Only the first row is used. A missing row aborts the whole attribute list, not just
          // this attribute.
          if (m_DbSIR3S.Reader.Read())
          {
            Attribut.Wert_Bestand = m_DbSIR3S.Reader["Wert"].ToString();
            m_DbSIR3S.Reader.Close();
          }
          else
          {
            AusStatus = string.Format("kein Wert für Tabelle: {0} und Spalte {1} gefunden", SIR3S_Tabelle, Md.Spalte);
            return null;
          }

          // Lies Wert aus SIR3S_Db-Szenario:
          if (SzenarioWerte.ContainsKey(Md.Spalte))
          {
            Attribut.Wert_Szenario = SzenarioWerte[Md.Spalte];
          }
          
          Attribute.Add(Attribut);
        }

        ObjektNameAus = SIR3S_Tabelle;

        return Attribute;

      }

      /// <summary>
      /// alle für ein Szenario definierten und in _cvSzenarienMassnahmen
      /// gepflegten Werte werden aufgelistet
      /// </summary>
      /// <param name="SzenarioNummerEin"></param>
      /// <returns></returns>
      public List<SzenarienObjekt> SzenarienObjekteAusgeben(int SzenarioNummerEin)
      {

        AusStatus = "ok";

        if (!Init()) return null;

        List<SzenarienObjekt> SzenarienObjekteAus = new List<SzenarienObjekt>();

        // The inner joins list only measures whose object, metadata row and ENum entry all exist.
        // The output is sorted by table, id and column.
        string SQL = string.Format(@"
SELECT 
 ob.SIR3S_Tabelle, 
 sm.SIR3S_Id,
 md.spalte, 
 md.spalten_alias,
 sm.Wert_Szenario,
 sm.Wert_Bestand,
 e.enum,
 ob.WKT

FROM
 [_cvSzenarien] s
  JOIN [_cvSzenarienMassnahmen] sm
   ON sm.id_szenario = s.pk
   
  JOIN [_cvSIR3S_Objekte] ob
   ON ob.SIR3S_Id = sm.SIR3S_Id
   
  JOIN [_cvSzenarienMetadaten] md
   ON md.tabelle = ob.SIR3S_Tabelle 
    AND md.spalte = sm.Attribut    

  JOIN [_cvSIR3S_ENum] e
   ON e.SIR3S_Id = ob.SIR3S_Id

  
   
WHERE
 s.Nummer = {0}
 
ORDER BY
 1, 2, 3 
", SzenarioNummerEin);

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return null;
        }

        while (m_DbSIR3S.Reader.Read())
        {
          SzenarienObjekt SzenarioObjekt = new SzenarienObjekt();
          SzenarioObjekt.SIR3S_Tabelle = m_DbSIR3S.Reader[0].ToString();
          SzenarioObjekt.SIR3S_Id = m_DbSIR3S.Reader[1].ToString();
          SzenarioObjekt.Spalte = m_DbSIR3S.Reader[2].ToString();
          SzenarioObjekt.Spalten_Alias = m_DbSIR3S.Reader[3].ToString();
          SzenarioObjekt.Wert_Szenario = m_DbSIR3S.Reader[4].ToString();
          SzenarioObjekt.Wert_Bestand = m_DbSIR3S.Reader[5].ToString();
          // Reads the ENum column into the Int64 field.
          SzenarioObjekt.ENum = Convert.ToInt32(m_DbSIR3S.Reader[6]);
          SzenarioObjekt.WKT = m_DbSIR3S.Reader[7].ToString();

          SzenarienObjekteAus.Add(SzenarioObjekt);
        }

        m_DbSIR3S.Reader.Close();


        return SzenarienObjekteAus;

      }

      /// <summary>
      /// Löscht bzw. Schreibt einen Wert in ein Szenario
      /// In AusDatensatz wird der veränderte Datensatz vermerkt
      /// </summary>
      /// <param name="SzenarioNummerEin"></param>
      /// <param name="SIR3S_Id_Ein"></param>
      /// <param name="SpalteEin"></param>
      /// <param name="WertSzenarioEin"></param>
      /// <param name="WertBestandEin"></param>
      /// <returns></returns>
      public bool SzenarioWertSetzen(int SzenarioNummerEin, string SIR3S_Id_Ein, string SpalteEin, string WertSzenarioEin, string WertBestandEin)
      {

        AusStatus = "ok";

        if (!Init()) return false;

        string SQL = "";
        // Both values must be non-null, because Trim is called on them directly.
        WertSzenarioEin = WertSzenarioEin.Trim();
        WertBestandEin = WertBestandEin.Trim();

        // Prüfe Eingabe von WertSzenario aufgrund Validierung:
        string SIR3S_Tabelle = "";
        if (!SIR3SObjektInfoErmitteln(SIR3S_Id_Ein, out SIR3S_Tabelle)) return false;

        List<ObjektMetadaten> OmdAlle = ObjektMetadatenAusgeben(SIR3S_Tabelle);

        if (OmdAlle == null || OmdAlle.Count == 0)
        {
          AusStatus = "Objekt besitzt keine editierbaren Eigenschaften";
          return false;
        }

        // Metadaten für Prüfung finden:
        ObjektMetadaten Omd = null;
        foreach (ObjektMetadaten MdTemp in OmdAlle)
        {
          if (MdTemp.Spalte == SpalteEin)
          {
            Omd = MdTemp;
            break;
          }
        }

        if (Omd == null)
        {
          AusStatus = string.Format("keine Metadaten für Spalte: {0} gefunden", SpalteEin);
          return false;
        }


        // Prüfung Werte gegeben durch Validierung, 
        // diese ist aber nur auszuwerten, wenn der Bestandswert nicht '' ist
        if (Omd.Validierung != "" && WertBestandEin.Trim() != "")
        {
          // Validierung is an SQL condition in which ^W stands for the input. The input goes in
          // as a parameter: a quoted '^W' as text, a bare ^W as a number where the input is one,
          // else as text. For example, "^W between 0 and 100" with input 50 runs "SELECT 1 WHERE
          // @W between 0 and 100" with @W = 50. No row means the value is rejected.
          SQL = string.Format("SELECT 1 WHERE {0}", Omd.Validierung.Replace("'^W'", "@WText").Replace("^W", "@W"));

          long WertGanzzahl;
          double WertZahl;
          if (!m_DbSIR3S.SQLAbfrage(SQL, new SQLiteParameter("@WText", (object)WertSzenarioEin), new SQLiteParameter("@W", long.TryParse(WertSzenarioEin, out WertGanzzahl) ? (object)WertGanzzahl
            : double.TryParse(WertSzenarioEin, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out WertZahl) ? (object)WertZahl : WertSzenarioEin)))
          {
            AusStatus = m_DbSIR3S.AusStatus;
            return false;
          }

          if (!m_DbSIR3S.Reader.Read())
          {
            AusStatus = string.Format("eingegebener Wert: {0} unzulässig für Spalte {1}", WertSzenarioEin, Omd.Spalte);
            return false;
          }

          m_DbSIR3S.Reader.Close();

        }


        // Prüfung der erlaubten Werte aus Werteliste, 
        // -> Diese ist aber nur auszuwerten, wenn ein Wert im Eingabefeld Wert_Szenario existiert, 
        // dh. wenn Bestandswert <> '' ist 
        if (Omd.Werteliste != "" && WertBestandEin != "")
        {
          // Werteliste is split on ';' without trimming. The input must match one entry exactly,
          // including case and spaces. For example, "offen;geschlossen" rejects "Offen".
          string[] Werte = Omd.Werteliste.Split(';');

          bool fgEnthalten = false;
          foreach (string Wert in Werte)
          {
            if (Wert == WertSzenarioEin)
            {
              fgEnthalten = true;
              break;
            }
          }

          if (!fgEnthalten)
          {
            AusStatus = string.Format("eingegebener Wert: {0} nicht in Liste {1} vorhanden", WertSzenarioEin, Omd.Werteliste);
            return false;
          }

        }


        // jetzt kann mit dem Löschen des Wertes für das Tripel SIR3S_Id, Szenario und Spaltenname begonnen werden
        SQL = string.Format(@"
DELETE FROM
 _cvSzenarienMassnahmen
WHERE
 Id_Szenario = ( SELECT pk FROM _cvSzenarien WHERE Nummer = {0} )
 AND SIR3S_Id = '{1}'
 AND Attribut = '{2}'
", SzenarioNummerEin, SQLText(SIR3S_Id_Ein), SQLText(SpalteEin));

        if (!m_DbSIR3S.SQLAktion(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        // An empty value, or one equal to the Bestand value, leaves no row behind. The scenario
        // table therefore only holds real deviations.
        if (WertSzenarioEin == "" || WertSzenarioEin == WertBestandEin)
        {
          // wird der Wert wieder auf den Bestandwert=blank gesetzt,
          // dann wird in der Tabelle _cvSzenarienMassnahmen nichts vermerkt

          return true;
        }

        // jetzt wird der Wert geändert bzw. neu eingefügt:
        SQL = string.Format(@"
INSERT INTO _cvSzenarienMassnahmen
( Pk, Id_Szenario, SIR3S_Id, Attribut, Wert_Szenario, Wert_Bestand )
SELECT
 '{0}', pk, '{1}', '{2}', '{3}', '{4}'
FROM 
 _cvSzenarien 
WHERE 
 Nummer = {5} 
", Guid.NewGuid().ToString(),
                    SQLText(SIR3S_Id_Ein),
                    SQLText(SpalteEin),
                    SQLText(WertSzenarioEin),
                    SQLText(WertBestandEin),
                    SzenarioNummerEin);

        if (!m_DbSIR3S.SQLAktion(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        return true;
      }

      /// <summary>
      /// Szenario mit der zugehörigen
      /// Detailliste von Szenario-Maßnahmen löschen
      /// </summary>
      /// <param name="SzenarioNummerEin"></param>
      /// <returns></returns>
      public bool SzenarioLöschen(int SzenarioNummerEin)
      {

        AusStatus = "ok";

        if (!Init()) return false;


        // Both deletes run inside one transaction.
        m_DbSIR3S.TransaktionBeginnen();

        // Sammeln von SQL-Anweisungen

        List<string> SQLList = new List<string>();

        // Measures are deleted before the scenario itself. Their subquery resolves the pk through
        // _cvSzenarien, and once that row is gone it would match nothing.
        string SQL = string.Format(@"
DELETE FROM _cvSzenarienMassnahmen
WHERE 
 Id_Szenario = ( SELECT pk FROM _cvSzenarien WHERE Nummer = {0} )
", SzenarioNummerEin);

        SQLList.Add(SQL);

        SQL = string.Format(@"
DELETE FROM _cvSzenarien
WHERE Nummer = {0}
", SzenarioNummerEin);

        SQLList.Add(SQL);

        foreach (string SQLTemp in SQLList)
        {
          if (!m_DbSIR3S.SQLAktion(SQLTemp))
          {
            AusStatus = m_DbSIR3S.AusStatus;
            return false;
          }
        }

        m_DbSIR3S.TransaktionBeenden();

        return true;
      }

      /// <summary>
      /// eine zur Szenariennummer zugehörige SIR3S_Id aus der _cvSzenarienMassnahmen löschen
      /// </summary>
      /// <param name="SzenarioNummerEin"></param>
      /// <param name="SIR3S_Id_Ein"></param>
      /// <returns></returns>
      public bool SzenarioMassnahmeLöschen(int SzenarioNummerEin, string SIR3S_Id_Ein)
      {

        AusStatus = "ok";

        if (!Init()) return false;

        string SQL = "";
        string SIR3S_Tabelle = "";
        if (!SIR3SObjektInfoErmitteln(SIR3S_Id_Ein, out SIR3S_Tabelle)) return false;


        SQL = string.Format(@"
DELETE FROM _cvSzenarienMassnahmen
WHERE 
 SIR3S_Id = '{0}' 
 AND Id_Szenario = ( SELECT pk FROM _cvSzenarien WHERE Nummer = {1} )
", SQLText(SIR3S_Id_Ein), SzenarioNummerEin);

        if (!m_DbSIR3S.SQLAktion(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        return true;
      }

      /// <summary>
      /// Nummernkreis für SzenarienNummer, d.h. max+1 wird ermittelt
      /// </summary>
      /// <param name="NummerAus"></param>
      /// <returns></returns>
      public bool SzenarioNächsteNummer(out int NummerAus)
      {

        AusStatus = "ok";
        NummerAus = 1;

        if (!Init()) return false;


        // The result is the largest existing number plus one, or 1 when the table is empty. For
        // example, a highest number of 7 gives 8. The number is not reserved, so two callers can
        // receive the same one.
        string SQL = @"
SELECT coalesce( max(Nummer)+1, 1) as Nummer FROM _cvSzenarien
";

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        // The aggregate always yields exactly one row, so the result of Read is not checked.
        m_DbSIR3S.Reader.Read();
        NummerAus = Convert.ToInt32(m_DbSIR3S.Reader[0]);
        m_DbSIR3S.Reader.Close();

        return true;
      }

      /// <summary>
      /// man legt in den Szenarien einen Lastfall fest, der für alle 
      /// Knoten ungleich Verbraucher als skalierender Knotenfaktor
      /// an Stelle Q angesetzt wird
      /// diese Funktion gibt die Lastfälle aus der Datenbanktabelle
      /// _cvLastfaelle aus
      /// Diese Tabelle ist weder Teil der SIR3S- noch der SYVELIO-Anwendung.
      /// </summary>
      /// <returns></returns>
      public List<Lastfall> LastfälleAusgeben()
      {

        AusStatus = "ok";

        if (!Init()) return null;

        List<Lastfall> LastfälleAus = new List<Lastfall>();

        string SQL = @"
SELECT
 Name,
 Lastfaktor
FROM
 _cvLastfälle
ORDER BY
 1
";

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return null;
        }

        while (m_DbSIR3S.Reader.Read())
        {
          Lastfall Lastfall = new Lastfall();
          Lastfall.Name = m_DbSIR3S.Reader["Name"].ToString();
          // Each load factor must be numeric and non-null. DBNull cannot be converted to double.
          Lastfall.Lastfaktor = Convert.ToDouble(m_DbSIR3S.Reader["Lastfaktor"]);

          LastfälleAus.Add(Lastfall);
        }

        m_DbSIR3S.Reader.Close();

        return LastfälleAus;

      }

      /// <summary>
      /// allg. Insert für BzZkDef
      /// wird für das Einfügen von Massnahmen in Szenarien benutzt ,etwa 
      /// in APIAufrufeErmitteln
      /// </summary>
      /// <param name="TypEin"></param>
      /// <param name="BeschreibungEin"></param>
      /// <param name="fkBzEin"></param>
      /// <param name="BzZkDefIdAus"></param>
      /// <returns></returns>
      private DataRow APIInsertBzZkDef(int TypEin, string BeschreibungEin, string fkBzEin, out string BzZkDefIdAus)
      {

        // The new Pk is also returned through BzZkDefIdAus, so that value rows can refer to it.
        BzZkDefIdAus = Guid.NewGuid().ToString();

        // Definition der Spaltennamen eines Table-Rows:
        DataTable Tabelle = new DataTable();
        Tabelle.Columns.Add("Pk");
        Tabelle.Columns.Add("Typ");
        Tabelle.Columns.Add("Beschreibung");
        Tabelle.Columns.Add("fkBz");
        Tabelle.Columns.Add("BzObjRef");

        // Insert in das Table-Row:
        DataRow ZeileNeu = Tabelle.NewRow();
        ZeileNeu[0] = BzZkDefIdAus;
        ZeileNeu[1] = TypEin;
        ZeileNeu[2] = BeschreibungEin;
        ZeileNeu[3] = fkBzEin;
        ZeileNeu[4] = BzZkDefIdAus;// ist identisch mit Pk

        Tabelle.Rows.Add(ZeileNeu);

        return ZeileNeu;
      }

      /// <summary>
      /// allg. Insert für Instationäre Zu-/Abluftwerte
      /// wird für das Einfügen von Massnahmen in Szenarien benutzt,etwa
      /// in APIAufrufeErmitteln
      /// </summary>
      /// <param name="fkBzZkDefEin"></param>
      /// <param name="WertNeuEin"></param>
      /// <param name="BzZkWertIdAus"></param>
      /// <returns></returns>
      private DataRow APIInsertBzZkWerte(string fkBzZkDefEin, string WertNeuEin, out string BzZkWertIdAus)
      {

        // The new Pk is returned so the caller can reference this value row.
        BzZkWertIdAus = Guid.NewGuid().ToString();

        // Definition der Spaltennamen eines Table-Rows:
        DataTable Tabelle = new DataTable();
        Tabelle.Columns.Add("Pk");
        Tabelle.Columns.Add("fkBzZkDef");
        Tabelle.Columns.Add("Wert");

        // Insert in das Table-Row:
        DataRow ZeileNeu = Tabelle.NewRow();
        ZeileNeu[0] = BzZkWertIdAus;
        ZeileNeu[1] = fkBzZkDefEin;
        ZeileNeu[2] = WertNeuEin;

        Tabelle.Rows.Add(ZeileNeu);

        return ZeileNeu;
      }

      /// <summary>
      /// allg. Insert für Zählerdef
      /// wird für das Einfügen von Massnahmen in Szenarien benutzt,etwa
      /// in APIAufrufeErmitteln
      /// </summary>
      /// <param name="fkAbnehmerEin"></param>
      /// <param name="JahresverbrauchEin"></param>
      /// <param name="ZaehlerIdAus"></param>
      /// <returns></returns>
      private DataRow APIInsertZaehler(string fkAbnehmerEin, string JahresverbrauchEin, out string ZaehlerIdAus)
      {

        // The row key and ZaehlerID are two separate new GUIDs.
        ZaehlerIdAus = Guid.NewGuid().ToString();
        string ZaehlerIdTemp = Guid.NewGuid().ToString();

        // Definition der Spaltennamen eines Table-Rows:
        DataTable Tabelle = new DataTable();
        Tabelle.Columns.Add("Pk");
        Tabelle.Columns.Add("fkAbnehmer");
        Tabelle.Columns.Add("ZaehlerID");
        Tabelle.Columns.Add("Jahresverbrauch");
        Tabelle.Columns.Add("Bezugsjahr");

        // Insert in das Table-Row:
        DataRow ZeileNeu = Tabelle.NewRow();
        ZeileNeu[0] = ZaehlerIdAus;
        ZeileNeu[1] = fkAbnehmerEin;
        ZeileNeu[2] = ZaehlerIdTemp;
        // The consumption text is parsed with the current culture, and non-numeric text throws.
        ZeileNeu[3] = Convert.ToDouble(JahresverbrauchEin);
        // Bezugsjahr is the year in which the call list is built.
        ZeileNeu[4] = DateTime.Now.Year;

        Tabelle.Rows.Add(ZeileNeu);

        return ZeileNeu;
      }

      /// <summary>
      /// allg. Insert für Nennweite
      /// wird für das Einfügen von Massnahmen in Szenarien benutzt,etwa
      /// in APIAufrufeErmitteln
      /// </summary>
      /// <param name="fkNennweitenDefEin"></param>
      /// <param name="NennweiteEin"></param>
      /// <param name="NennweitenIdAus"></param>
      /// <returns></returns>
      private DataRow APIInsertNennweite(string fkNennweitenDefEin, string NennweiteEin, out string NennweitenIdAus)
      {
        // The new Pk is returned so the pipe update can point fkNennWeite at it.
        NennweitenIdAus = Guid.NewGuid().ToString();


        // Definition der Spaltennamen eines Table-Rows:
        DataTable Tabelle = new DataTable();
        Tabelle.Columns.Add("Pk");
        Tabelle.Columns.Add("fkNennweitenDef");
        Tabelle.Columns.Add("DI");

        // Insert in das Table-Row:
        DataRow ZeileNeu = Tabelle.NewRow();
        ZeileNeu[0] = NennweitenIdAus;
        ZeileNeu[1] = fkNennweitenDefEin;
        ZeileNeu[2] = NennweiteEin;

        Tabelle.Rows.Add(ZeileNeu);


        return ZeileNeu;
      }

      /// <summary>
      /// es werden für ein Szenario alle
      /// aufgelaufenen Massnahmen zu einer
      /// Liste von SIR3S-API-Aufrufen
      /// zusammengestellt
      /// </summary>
      /// <param name="SzenarioNummerEin"></param>
      /// <param name="SIR3S_Db3_Neu_Pfad"></param>
      /// <param name="LastfallNameEin"></param>
      /// <param name="APIAufrufeAus"></param>
      /// <returns></returns>
      public bool APIAufrufeErmitteln(int SzenarioNummerEin, string SIR3S_Db3_Neu_Pfad, string LastfallNameEin, out List<APIAufruf> APIAufrufeAus)
      {

        AusStatus = "ok";

        APIAufrufeAus = new List<APIAufruf>();

        if (!Init()) return false;


        // holt zuerst die Anzahl von den MassnahmenObjekten und wenn > 0:
        string SQL = string.Format(@"
SELECT
 count(*) as Anzahl_Massnahmen
FROM
 [_cvSzenarien] s
  JOIN [_cvSzenarienMassnahmen] sm
   ON sm.id_szenario = s.pk
   
WHERE
 s.Nummer = {0}    
", SzenarioNummerEin);

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        // count(*) always yields one row, even when the scenario has no measures.
        m_DbSIR3S.Reader.Read();
        int Anzahl_Massnahmen = Convert.ToInt32(m_DbSIR3S.Reader[0]);
        m_DbSIR3S.Reader.Close();

        // man trägt einen Lastfall in den APIAufruf-Liste nur ein, wenn ein Fall gefunden wurde:
        if (LastfallNameEin != "")
        {
          SQL = string.Format(@"
SELECT
 Lastfaktor
FROM
 [_cvLastfälle]
   
WHERE
 Name = '{0}'    
", SQLText(LastfallNameEin));

          if (!m_DbSIR3S.SQLAbfrage(SQL))
          {
            AusStatus = m_DbSIR3S.AusStatus;
            return false;
          }

          string Lastfaktor;

          if (m_DbSIR3S.Reader.Read())
          {
            Lastfaktor = m_DbSIR3S.Reader[0].ToString();
            m_DbSIR3S.Reader.Close();
          }
          else
          {
            AusStatus = string.Format("keine Definition für Lastfall: {0} in _cvLastfälle gefunden", LastfallNameEin);
            return false;
          }

          /* Szenario:Lastfall anwenden */
          APIAufruf Api = new APIAufruf();
          // The load factor is applied by updating Y of the fixed curve-value row
          // cvKurveLastfaktorAktuellWert, not by touching each node.
          Api.Funktion = "Update";
          Api.SIR3S_TabellenName = "Kurvenwerte";
          Api.SIR3S_Id = "cvKurveLastfaktorAktuellWert";
          Api.UpdateAttributName = "Y";
          Api.UpdateAttributWert = Lastfaktor;
          Api.UpdateAttributWertTyp = eDatenTyp.Double;
          APIAufrufeAus.Add(Api);
        }

        // hole nun die Liste von SIR3S-Objekten aus dem Szenario:
        List<ObjektMetadaten> MetadatenListe = new List<ObjektMetadaten>();

        SQL = @"
SELECT
 Tabelle,
 Spalte,
 SQL_WertLesen 
FROM
 [_cvSzenarienMetadaten]
";
        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        while (m_DbSIR3S.Reader.Read())
        {
          ObjektMetadaten Metadaten = new ObjektMetadaten();
          Metadaten.Tabelle = m_DbSIR3S.Reader[0].ToString();
          Metadaten.Spalte = m_DbSIR3S.Reader[1].ToString();
          Metadaten.SQL_WertLesen = m_DbSIR3S.Reader[2].ToString();
          MetadatenListe.Add(Metadaten);
        }

        m_DbSIR3S.Reader.Close();

        // The inner join with _cvSIR3S_Objekte drops measures whose id has no object entry. Such
        // measures produce no call and no message.
        SQL = string.Format(@"
SELECT
 ob.SIR3S_Tabelle, 
 sm.SIR3S_Id,
 sm.Attribut,
 sm.Wert_Szenario
FROM
 [_cvSzenarien] s
  JOIN [_cvSzenarienMassnahmen] sm
   ON sm.id_szenario = s.pk
  JOIN [_cvSIR3S_Objekte] ob
   ON ob.SIR3S_Id = sm.SIR3S_Id   
   
WHERE
 s.Nummer = {0}    
", SzenarioNummerEin);

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        List<MassnahmenInfo> MassnahmenEinzeln = new List<MassnahmenInfo>();
        while (m_DbSIR3S.Reader.Read())
        {
          MassnahmenInfo Massnahmen = new MassnahmenInfo();
          Massnahmen.Tabelle = m_DbSIR3S.Reader[0].ToString();
          Massnahmen.SIR3S_Id = m_DbSIR3S.Reader[1].ToString();
          Massnahmen.Spalte = m_DbSIR3S.Reader[2].ToString();
          Massnahmen.Wert_Szenario = m_DbSIR3S.Reader[3].ToString();
          MassnahmenEinzeln.Add(Massnahmen);
        }

        m_DbSIR3S.Reader.Close();

        // hole für jede einzelne Massnahme die zugehörige Api:
        foreach (MassnahmenInfo Massnahmen in MassnahmenEinzeln)
        {
          APIAufruf Api = null;

          // nimm aus den Metadaten die Zusatzinfos, die gelten:
          List<ObjektMetadaten> MassnahmenLoop = (from md in MetadatenListe where md.Tabelle == Massnahmen.Tabelle && md.Spalte == Massnahmen.Spalte select md).ToList();

          // Every measure must have a metadata row for its table and column. If one is missing,
          // the whole conversion stops with false, and the calls built so far are discarded by the
          // caller's check.
          if (MassnahmenLoop.Select<ObjektMetadaten, string>(md => md.Spalte).Count() == 0)
          {
            AusStatus = string.Format("keine Metadaten für Tabelle: {0} und Spalte: {1} definiert", Massnahmen.Tabelle, Massnahmen.Spalte);

            return false;
          }
          else
          {
            // The scenario holds one yearly consumption per consumer, but a consumer may have
            // several meters. Every existing meter is zeroed first and then one new meter carrying
            // the scenario value is inserted. The total over the consumer's meters then equals the
            // scenario value.
            if (Massnahmen.Tabelle == "Abnehmer" && Massnahmen.Spalte == "Jahresverbrauch")
            {
              SQL = string.Format("SELECT pk FROM Zaehler WHERE fkAbnehmer = '{0}'", SQLText(Massnahmen.SIR3S_Id));
              if (!m_DbSIR3S.SQLAbfrage(SQL))
              {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
              }
              // The meter keys are read before the insert call is built, so the new meter is never
              // among the ones set to zero.
              while (m_DbSIR3S.Reader.Read())
              {
                // es kann pro Abnehmer mehr als ein Zähler vorhanden sein,weshalb hier ein Update benötigt wird:
                Api = new APIAufruf();
                Api.Funktion = "Update";
                Api.SIR3S_TabellenName = "Zaehler";
                Api.SIR3S_Id = m_DbSIR3S.Reader[0].ToString();
                Api.UpdateAttributName = "Jahresverbrauch";
                Api.UpdateAttributWert = "0";
                Api.UpdateAttributWertTyp = eDatenTyp.Double;
                APIAufrufeAus.Add(Api);
              }

              m_DbSIR3S.Reader.Close();

              // The insert comes after the zeroing updates in the list. If the calls ran in the
              // other order, the zeroing would still only hit the old meters, but keep this order
              // so the list reads as replace-then-add.
              Api = new APIAufruf();
              Api.Funktion = "Insert";
              Api.SIR3S_TabellenName = "Zaehler";
              DataRow DataRowTemp;
              DataRowTemp = APIInsertZaehler(Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario, out _);
              Api.InsertDataRow = DataRowTemp;
              APIAufrufeAus.Add(Api);
            }
            else if (Massnahmen.Tabelle == "Behaelterkammer"
          && (Massnahmen.Spalte == "Flaeche" || Massnahmen.Spalte == "Fuellstand" || Massnahmen.Spalte == "H_Beh" || Massnahmen.Spalte == "H_Boden"))
            {

              Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario, eDatenTyp.Double);
              APIAufrufeAus.Add(Api);

            }
            else if (Massnahmen.Tabelle == "Druckregler" && Massnahmen.Spalte == "Solldruck")
            {
              
              // auslegen auf der stärksten vorkommenden Dichte von 1000
 
              string WertNeu = (Convert.ToDouble(Massnahmen.Wert_Szenario.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture) * m_Faktor_DruckInBar_zu_HöheInMeter).ToString();

              Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, WertNeu, eDatenTyp.Double);
              APIAufrufeAus.Add(Api);
            }
            else if (Massnahmen.Tabelle == "Hydranten")
            {
              if (Massnahmen.Spalte == "Status")
              {
                SQL = string.Format("SELECT fkKnoten FROM Hydranten WHERE pk = '{0}'", SQLText(Massnahmen.SIR3S_Id));
                if (!m_DbSIR3S.SQLAbfrage(SQL))
                {
                  AusStatus = m_DbSIR3S.AusStatus;
                  return false;
                }


                if (m_DbSIR3S.Reader.Read())
                {
                  string SIR3S_Id_Knoten = m_DbSIR3S.Reader[0].ToString();
                  m_DbSIR3S.Reader.Close();
                }

                Api = new APIAufruf();
                Api.Funktion = "Update";
                Api.SIR3S_TabellenName = "Hydranten";
                Api.SIR3S_Id = Massnahmen.SIR3S_Id;
                Api.UpdateAttributName = "Status";
                // Hydrant status text maps to model codes: "offen" becomes 2, and any other text
                // becomes 0.
                Api.UpdateAttributWert = Massnahmen.Wert_Szenario == "offen" ? "2" : "0";
                Api.UpdateAttributWertTyp = eDatenTyp.Integer;
                APIAufrufeAus.Add(Api);
              }
              else if (Massnahmen.Spalte == "Menge")
              {
                Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario, eDatenTyp.Double);
                APIAufrufeAus.Add(Api);
              }
            }
            else if (Massnahmen.Tabelle == "Knoten")
            {
              switch (Massnahmen.Spalte)
              {

                // H0, Lastfaktor and Mindestdruck share one branch. Their scenario text is passed
                // through unchanged as a double.
                case "H0":// Druckknoten H0 für Szenario setzen
                case "Lastfaktor":// Knoten-Lastfaktor für Szenario setzen

                case "Mindestdruck":// Knoten-Mindestdruck für Szenario setzen
                  Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario, eDatenTyp.Double);
                  APIAufrufeAus.Add(Api);
                  break;
                case "Q0":// Knoten-Q0 für Szenario setzen

                  // Q0 is entered as a yearly quantity. Dividing by 365 and then by 24 gives the
                  // hourly value, so 17520 becomes 2 and 8760 becomes 1. A decimal comma is turned
                  // into a point before parsing.
                  string WertNeu = (Convert.ToDouble(Massnahmen.Wert_Szenario.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture) / 365.0 / 24.0).ToString();

                  Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, WertNeu, eDatenTyp.Double);
                  APIAufrufeAus.Add(Api);

                  break;
                case "Typ"://Verbraucher JA/NEIN

                  Api = new APIAufruf();
                  Api.Funktion = "Update";
                  Api.SIR3S_TabellenName = Massnahmen.Tabelle;
                  Api.SIR3S_Id = Massnahmen.SIR3S_Id;
                  Api.UpdateAttributName = "Typ";
                  // "ja" (consumer) sets Typ 0, and anything else sets Typ 1. A second call then
                  // sets Mindestdruck to 0 for consumers and to an empty value otherwise, so both
                  // attributes change together.
                  Api.UpdateAttributWert = Massnahmen.Wert_Szenario == "ja" ? "0" : "1";
                  Api.UpdateAttributWertTyp = eDatenTyp.Integer;
                  APIAufrufeAus.Add(Api);

                  Api = new APIAufruf();
                  Api.Funktion = "Update";
                  Api.SIR3S_TabellenName = Massnahmen.Tabelle;
                  Api.SIR3S_Id = Massnahmen.SIR3S_Id;
                  Api.UpdateAttributName = "Mindestdruck";
                  Api.UpdateAttributWert = Massnahmen.Wert_Szenario == "ja" ? "0" : "";
                  Api.UpdateAttributWertTyp = eDatenTyp.Double;
                  APIAufrufeAus.Add(Api);

                  break;
              }

            }

            // Mengenregler Stellmenge
            else if (Massnahmen.Tabelle == "Mengenregler" && Massnahmen.Spalte == "MaxFluss")
            {
              Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario, eDatenTyp.Double);
              APIAufrufeAus.Add(Api);
            }
            else if (Massnahmen.Tabelle == "Netzschieber" && Massnahmen.Spalte == "Status")
            {
              // Valve status: "offen" becomes 1, and any other text becomes 0.
              Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario == "offen" ? "1" : "0", eDatenTyp.Integer);
              APIAufrufeAus.Add(Api);
            }
            else if (Massnahmen.Tabelle == "Pumpen")
            {
              if (Massnahmen.Spalte == "Steuerungsart")
              {
                // -1 ist keines
                // "0","Drehzahl","" 
                // "1","Druck","" 
                // "2","Menge","" 

                string PumpenSteuerungsartInt = "-1";
                // Control modes map to Drehzahl 0, Druck 1 and Menge 2. Any other text leaves -1,
                // and no call is produced for it.
                switch (Massnahmen.Wert_Szenario)
                {
                  case "Drehzahl":
                    PumpenSteuerungsartInt = "0";
                    break;
                  case "Druck":
                    PumpenSteuerungsartInt = "1";
                    break;
                  case "Menge":
                    PumpenSteuerungsartInt = "2";
                    break;
                }

                if (PumpenSteuerungsartInt != "-1")
                {
                  Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, PumpenSteuerungsartInt, eDatenTyp.Double);
                  APIAufrufeAus.Add(Api);
                }
              }
              else if (Massnahmen.Spalte == "SteuerungSollwert")
              {
                Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario, eDatenTyp.Double);
                APIAufrufeAus.Add(Api);
              }
              else if (Massnahmen.Spalte == "Zustand")
              {
                Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario, eDatenTyp.Integer);
                APIAufrufeAus.Add(Api);
              }
            }
            else if (Massnahmen.Tabelle == "Rohre")
            {
              //Rohre //Nennweite ändern
              if (Massnahmen.Spalte == "fkNennweite")
              {
                // FALLS Nennweite neu angelegt werden muss 

                // ein Teilschritt um die fkNennweite des zu erzeugenden Rohres zu ermitteln
                // in welcher die fkNennweite der Altnennweite eingesetzt wird:
                string fkNennweite = "";

                // This looks up a nominal-width row with the scenario DI in the same NennweitenDef
                // name that the pipe currently uses. The pipe keeps its material family and only
                // the diameter changes. DI is compared as a quoted text literal.
                SQL = string.Format(@"
    WITH
    V_Nennweiten as
    (
      /* vorhandenen Nennweiten zu Rohrmaterial */
      SELECT
       nww.pk, DI

      FROM
        NennweitenWerte nww
  
        JOIN NennweitenDef nwd
         ON nwd.pk = nww.fkNennweitenDef
     
      WHERE
       nwd.Name = 
       (
         SELECT
          nwd.Name
         FROM
          NennweitenDef nwd
      
           JOIN NennweitenWerte nww 
            ON nww.fkNennweitenDef = nwd.pk
      
           JOIN Rohre r
            ON r.fkNennWeite = nww.pk
             AND r.pk = '^ObjektId' 
       )   
    )   
   
    SELECT
     pk as Wert

    FROM
      V_Nennweiten
  
    WHERE
     DI  = '{0}' 
    ", SQLText(Massnahmen.Wert_Szenario)).Replace("^ObjektId", SQLText(Massnahmen.SIR3S_Id));

                // ^ObjektId is replaced after string.Format. An id containing braces therefore
                // cannot break the format string, and only the Wert_Szenario braces slot is filled
                // by Format.
                if (!m_DbSIR3S.SQLAbfrage(SQL))
                {
                  AusStatus = m_DbSIR3S.AusStatus;
                  return false;
                }
                // If a matching row exists, its pk is reused, and no new NennweitenWerte row is
                // created.
                if (m_DbSIR3S.Reader.Read())
                {
                  // es gibt die Nennweite im Rohr bereits
                  fkNennweite = m_DbSIR3S.Reader[0].ToString();
                  m_DbSIR3S.Reader.Close();
                }
                else
                {
                  // es gibt beim Rohr den Rohrwerkstoff, aber noch nicht den Nennweitenwert, somit muss dieser geschaffen werden:
                  string fkNennweitenDef = "";

                  // If no row with this DI exists yet, a new NennweitenWerte row is created under
                  // the pipe's current NennweitenDef.
                  SQL = string.Format(@"
    SELECT
     nww.fkNennweitenDef

    FROM
     Rohre r
      JOIN NennweitenWerte nww 
       ON nww.pk = r.fkNennWeite
   
    WHERE
     r.pk = '{0}' 
    ", SQLText(Massnahmen.SIR3S_Id));

                  if (!m_DbSIR3S.SQLAbfrage(SQL))
                  {
                    AusStatus = m_DbSIR3S.AusStatus;
                    return false;
                  }
                  if (m_DbSIR3S.Reader.Read())
                  {
                    fkNennweitenDef = m_DbSIR3S.Reader[0].ToString();
                    m_DbSIR3S.Reader.Close();
                  }

                  // The insert call is added before the pipe update below. The update references
                  // the new row's pk, so the insert must run first.
                  Api = new APIAufruf();
                  Api.Funktion = "Insert";
                  Api.SIR3S_TabellenName = "NennweitenWerte";
                  DataRow DataRowTemp;
                  DataRowTemp = APIInsertNennweite(fkNennweitenDef, Massnahmen.Wert_Szenario, out fkNennweite);

                  Api.InsertDataRow = DataRowTemp;
                  APIAufrufeAus.Add(Api);
                }

                // In both paths fkNennweite now holds the pk of either the existing row or the
                // freshly generated one.
                Api = new APIAufruf();
                Api.Funktion = "Update";
                Api.SIR3S_TabellenName = Massnahmen.Tabelle;
                Api.SIR3S_Id = Massnahmen.SIR3S_Id;
                Api.UpdateAttributName = "fkNennWeite";
                Api.UpdateAttributWert = fkNennweite;
                Api.UpdateAttributWertTyp = eDatenTyp.String;
                APIAufrufeAus.Add(Api);
              }
              else if (Massnahmen.Spalte == "ITrenn")
              {
                // "in Betrieb" becomes ITrenn 0, and any other text becomes 1.
                Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario == "in Betrieb" ? "0" : "1", eDatenTyp.Integer);
                APIAufrufeAus.Add(Api);
              }
              else if (Massnahmen.Spalte == "Rau")
              {
                Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario, eDatenTyp.Double);
                APIAufrufeAus.Add(Api);
              }
            }
            else if (Massnahmen.Tabelle == "Ventile" && Massnahmen.Spalte == "Phi")
            {
              Api = APIAufrufUpdateDirekt(Massnahmen.Tabelle, Massnahmen.Spalte, Massnahmen.SIR3S_Id, Massnahmen.Wert_Szenario, eDatenTyp.Double);
              APIAufrufeAus.Add(Api);
            }
          }
          // A measure that no branch turns into a call only sets AusStatus. The loop goes on and
          // the method still returns true. Callers therefore have to look at AusStatus as well as
          // the return value.
          if (Api == null)
          {
            AusStatus = string.Format("Tabelle: {0} Spalte: {1} nicht für Szenarien behandelt", Massnahmen.Tabelle, Massnahmen.Spalte);
          }
        }

        return true;
      }

      /// <summary>
      /// Erzeugt einen Funktionsaufruf auf der SIR3S-Api-Teil 
      /// als Update auf ein Tabelle und dort die Spalte
      /// </summary>
      /// <param name="SIR3S_TabelleEin"></param>
      /// <param name="SpalteEin"></param>
      /// <param name="SIR3S_IdEin"></param>
      /// <param name="WertNeu"></param>
      /// <param name="DatenTypEin"></param>
      /// <returns></returns>
      private APIAufruf APIAufrufUpdateDirekt(string SIR3S_TabelleEin, string SpalteEin, string SIR3S_IdEin, string WertNeu, eDatenTyp DatenTypEin)
      {

        // This builds a single-attribute update and does no conversion. The value is sent exactly
        // as given.
        APIAufruf Api = new APIAufruf();
        Api.Funktion = "Update";
        Api.SIR3S_TabellenName = SIR3S_TabelleEin;
        Api.SIR3S_Id = SIR3S_IdEin;
        Api.UpdateAttributName = SpalteEin;
        Api.UpdateAttributWert = WertNeu;
        Api.UpdateAttributWertTyp = DatenTypEin;

        return Api;
      }


      /// <summary>
      /// Ergebnis-Datenbank als Differenz zweier Ergebnis-SQLTtables 
      /// erstellen
      /// entweder Pumpe oder Druckknoten in Konfigurationsanalyse unverändert
      /// führt schon zur Differenz = 0
      /// </summary>
      /// <param name="SIR3S_Db3_Ergebnis_Bestand_Pfad"></param>
      /// <param name="SIR3S_Db3_Ergebnis_Szenario_Pfad"></param>
      /// <param name="SIR3S_Db3_Ergebnis_Differenz_Pfad"></param>
      /// <returns></returns>
      public bool ErgebnisDifferenzDatenbankErzeugen(string SIR3S_Db3_Ergebnis_Bestand_Pfad, string SIR3S_Db3_Ergebnis_Szenario_Pfad, string SIR3S_Db3_Ergebnis_Differenz_Pfad)
      {


        AusStatus = "ok";

        try
        {
          // The difference database starts as an overwritten copy of the scenario result. Each
          // result column is then rewritten in place as scenario minus Bestand.
          File.Copy(SIR3S_Db3_Ergebnis_Szenario_Pfad, SIR3S_Db3_Ergebnis_Differenz_Pfad, true);
        }
        catch (Exception ex)
        {
          AusStatus = ex.Message;
          return false;
        }


        // FailIfMissing makes the connection fail if the copy is not present at the path.
        string connString = string.Format("Data Source={0};FailIfMissing=true", SIR3S_Db3_Ergebnis_Differenz_Pfad);

        DBSQLite DBSQLiteDifferenz = new DBSQLite();
        try
        {
        DBSQLiteDifferenz.FehlerMeldungAusgeben = false;

        if (!DBSQLiteDifferenz.Verbinden(connString))
        {
          AusStatus = DBSQLiteDifferenz.AusStatus;
          return false;
        }

        // zunächst nochmal den alten Bestand als cvSIR3s_Bestand detachn, falls hängt
        DBSQLiteDifferenz.SQLAktion("detach database cvSIR3s_Bestand");

        // hänge ATTACH DATABASE 'Bearbeiten/cvSIR3s.db3' AS 'cvSIR3s_Bestand' 
        string SQL = string.Format(@"attach database ""{0}"" as cvSIR3s_Bestand", SIR3S_Db3_Ergebnis_Bestand_Pfad);
        if (!DBSQLiteDifferenz.SQLAktion(SQL))
        {
          AusStatus = DBSQLiteDifferenz.AusStatus;
          return false;
        }

        // All column updates run in one transaction on the difference database.
        DBSQLiteDifferenz.TransaktionBeginnen();

        // zuerst müssen für die Differenzendatenbank Knoten Druck und Druckeinwalung
        // wohin? in Sicherheits-Ergebnis und künftig auch noch Rohr

        List<string> Tabellen = new List<string>();
        // Only the node and pipe result tables are differenced. All other tables in the copy keep
        // their scenario values.
        Tabellen.Add("KNOT");
        Tabellen.Add("ROHR");

        foreach (string Tabelle in Tabellen)
        {
          SQL = string.Format(@"
 select
  resultname
 from
  master
 where
  tablename = '{0}'
 order by
  1     
", Tabelle);
          if (!DBSQLiteDifferenz.SQLAbfrage(SQL))
          {
            AusStatus = DBSQLiteDifferenz.AusStatus;
            return false;
          }

          // All result names are collected before the first UPDATE runs against the same
          // connection.
          List<string> resultnamen = new List<string>();
          while (DBSQLiteDifferenz.Reader.Read())
          {
            string resultname = DBSQLiteDifferenz.Reader[0].ToString();
            resultnamen.Add(resultname);
          }

          foreach (string resultname in resultnamen)
          {
            // Rows are matched by pk. For example, a scenario pressure of 3.2 and a Bestand
            // pressure of 2.9 give 0.3. A row with no matching pk in Bestand gets NULL, because
            // the subquery returns no row. The result name is used as a bare column identifier.
            SQL = string.Format(@"
 UPDATE {0}
 set {1} =
 (
   SELECT
    {1} - b.{1}
   FROM
    cvSIR3s_Bestand.{0} b
   WHERE
    b.pk = {0}.pk
 )
", Tabelle, resultname);

            if (!DBSQLiteDifferenz.SQLAktion(SQL))
            {
              AusStatus = DBSQLiteDifferenz.AusStatus;
              return false;
            }
          }
        }

        DBSQLiteDifferenz.TransaktionBeenden();

        return true;
        }
        finally
        {
          DBSQLiteDifferenz.Dispose();
        }
      }

      /// <summary>
      /// FdoDienste-Provider für Erlangung der InfoEmapConnect (DTM bzw. Riss) benutzen
      /// SDF-Datei aus den Szenarien erzeugen und mit Geometrie der FdoDienste lesen
      /// und schreiben: das ist wie gefordert generisch
      /// 
      /// </summary>
      /// <param name="SzenarioNummerEin"></param>
      /// <param name="ZielSQLitePfadEin"></param>
      /// <param name="FeatureKlassenAus"></param>
      /// <returns></returns>
      public bool GrafikErzeugen(int SzenarioNummerEin, string ZielSQLitePfadEin, out List<string> FeatureKlassenAus)
      {

        AusStatus = "ok";


        FeatureKlassenAus = new List<string>();
        HashSet<string> FeatureKlassen = new HashSet<string>();


        if (!Init()) return false;


        // holt zuerst die Anzahl von den MassnahmenObjekten und wenn > 0:
        string SQL = string.Format(@"
SELECT
 count(*) as Anzahl_Massnahmen
FROM
 [_cvSzenarien] s
  JOIN [_cvSzenarienMassnahmen] sm
   ON sm.id_szenario = s.pk
   
WHERE
 s.Nummer = {0}    
", SzenarioNummerEin);

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        m_DbSIR3S.Reader.Read();
        int Anzahl_Massnahmen = Convert.ToInt32(m_DbSIR3S.Reader[0]);
        m_DbSIR3S.Reader.Close();

        // hole nun die Liste von SIR3S-Objekten aus dem Szenario:
        Dictionary<string, string> Werte = new Dictionary<string, string>();

        SQL = string.Format(@"
SELECT
 ob.SIR3S_Tabelle, 
 sm.SIR3S_Id,
 sm.Attribut,
 sm.Wert_Bestand,
 sm.Wert_Szenario,
 md.Spalten_Alias

FROM
 [_cvSzenarien] s
  JOIN [_cvSzenarienMassnahmen] sm
   ON sm.id_szenario = s.pk

  JOIN [_cvSIR3S_Objekte] ob
   ON ob.SIR3S_Id = sm.SIR3S_Id   
 
  
  JOIN [_cvSzenarienMetadaten] md
   ON md.Tabelle = ob.SIR3S_Tabelle
    AND md.Spalte = sm.Attribut
   
WHERE
 s.Nummer = {0}  

ORDER BY
 sm.SIR3S_Id,
 ob.SIR3S_Tabelle, 
 md.Spalten_Alias
", SzenarioNummerEin);

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }
        while (m_DbSIR3S.Reader.Read())
        {
          string SIR3S_Tabelle = m_DbSIR3S.Reader[0].ToString();
          string SIR3S_Id = m_DbSIR3S.Reader[1].ToString();
          string Spalte = m_DbSIR3S.Reader[2].ToString();
          string Wert_Bestand = m_DbSIR3S.Reader[3].ToString();
          string Wert_Szenario = m_DbSIR3S.Reader[4].ToString();
          string Spalten_Alias = m_DbSIR3S.Reader[5].ToString();

          // Tooltips are built per object. The first attribute starts the text with "Objekt:
          // <table>", and each further attribute adds a line such as "Alias: 5 (Bestand: 3)". The
          // lines follow the ORDER BY on id, table and alias.
          if (!Werte.ContainsKey(SIR3S_Id))
          {
            Werte[SIR3S_Id] = string.Format("Objekt: {0}\n{1}: {2} (Bestand: {3})", SIR3S_Tabelle, Spalten_Alias, Wert_Szenario, Wert_Bestand);
          }
          else
          {
            var Tooltip = Werte[SIR3S_Id];
            Tooltip += string.Format("\n{0}: {1} (Bestand: {2})", Spalten_Alias, Wert_Szenario, Wert_Bestand);
            // value löschen :
            Werte.Remove(SIR3S_Id);
            // value aktualisieren
            Werte[SIR3S_Id] = Tooltip;
          }
        }

        m_DbSIR3S.Reader.Close();


        using (FdoDienste FdoDiensteTemp = new FdoDienste(m_FdoProvider))
        {
          // The target file is created before any geometry is written into it.
          if (!FdoDiensteTemp.SDFErzeugen(ZielSQLitePfadEin))
          {
            AusStatus = FdoDiensteTemp.AusStatus;
            return false;
          }

          // DISTINCT writes each object once, even when it carries several changed attributes.
          SQL = string.Format(@"
SELECT DISTINCT
 ob.SIR3S_Tabelle, 
 sm.SIR3S_Id,
 e.enum,
 ob.WKT

FROM
 [_cvSzenarien] s
  JOIN [_cvSzenarienMassnahmen] sm
   ON sm.id_szenario = s.pk

  JOIN [_cvSIR3S_Objekte] ob
   ON ob.SIR3S_Id = sm.SIR3S_Id 

  JOIN [_cvSIR3S_ENum] e
   ON e.SIR3S_Id = ob.SIR3S_Id

  
   
WHERE
 s.Nummer = {0}  
", SzenarioNummerEin);

          if (!m_DbSIR3S.SQLAbfrage(SQL))
          {
            AusStatus = m_DbSIR3S.AusStatus;
            return false;
          }
          while (m_DbSIR3S.Reader.Read())
          {

            string SIR3S_Tabelle = m_DbSIR3S.Reader[0].ToString();
            string SIR3S_Id_Alt = m_DbSIR3S.Reader[1].ToString();
            string ENum = m_DbSIR3S.Reader[2].ToString();
            string WKT = m_DbSIR3S.Reader[3].ToString();

            FdoProp OFdoProp = new FdoProp();
            OFdoProp.ENum = ENum;
            OFdoProp.Thema = SIR3S_Tabelle;

            // Every object read here must have an entry in Werte. That holds only when each of its
            // measures has a metadata row, because the tooltip query joins _cvSzenarienMetadaten
            // and this one does not.
            OFdoProp.Tooltip = Werte[SIR3S_Id_Alt];
            OFdoProp.ObjektBezeichner = SIR3S_Id_Alt;

            // hier muss "Polylinie,Symbol" in Abhängigkeit von WKT/MGeom gesteuert werden:
            // Polylinie für Rohre, sonst Symbol:

            string FeatureClass = SIR3S_Tabelle == "Rohre" ? "Polylinie" : "Symbol";
            FeatureKlassen.Add(FeatureClass);

            if (!FdoDiensteTemp.SchreibeGeometrie(FeatureClass, WKT, OFdoProp))
            {
              AusStatus = FdoDiensteTemp.AusStatus;
              return false;
            }
          }

          m_DbSIR3S.Reader.Close();
        }

        foreach (string FeatureKlasse in FeatureKlassen)
        {
          FeatureKlassenAus.Add(FeatureKlasse);
        }

        return true;
      }

      /// <summary>
      /// gibt verfügbare Fabrschemas für die Zusatzmetadaten aus SIR3S-Datenbank aus
      /// </summary>
      /// <returns></returns>
      public List<string> FarbschemaAusgeben()
      {

        AusStatus = "ok";


        if (!Init()) return null;

        List<string> FarbenAus = new List<string>();

        string SQL = @"
SELECT
 Name
FROM
 _cvFarbschema
ORDER BY
 1
";

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return null;
        }

        while (m_DbSIR3S.Reader.Read())
        {
          string FarbschemaTemp = m_DbSIR3S.Reader["Name"].ToString();

          FarbenAus.Add(FarbschemaTemp);
        }

        m_DbSIR3S.Reader.Close();

        return FarbenAus;
      }

      /// <summary>
      /// sucht vordefiniert in Datenbank festgelegte Farbwerte heraus
      /// es gibt viele verschiedene Farbwerte
      /// </summary>
      /// <param name="ErgebnisVariableEin"></param>
      /// <param name="FarbschemaEin"></param>
      /// <returns></returns>
      public List<FarbDefinition> FarbDefinitionenAusgeben(string ErgebnisVariableEin, string FarbschemaEin)
      {

        AusStatus = "ok";


        if (!Init()) return null;

        List<FarbDefinition> FarbDefinitionenAus = new List<Szenarien.FarbDefinition>();

        string SQL = string.Format(@"
SELECT
 wbw.Nummer,
 wbw.Titel,
 wbw.von,
 wbw.bis,
 fsf.farbe,
 wb.Beschreibung
  
FROM
 _cvWerteBereich wb
  JOIN _cvWerteBereich_Werte wbw
   ON wbw.WerteBereichId = wb.id
   
  JOIN _cvFarbschema_Farben fsf
   ON fsf.Nummer = wbw.Nummer
   
  JOIN _cvFarbschema fs
   ON fs.id = fsf.FarbschemaId   
      
 
WHERE
 upper(wb.Name) = upper('{0}')
 AND fs.Name = '{1}'
 
ORDER BY
 wbw.Nummer
", SQLText(ErgebnisVariableEin), SQLText(FarbschemaEin));

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return null;
        }

        while (m_DbSIR3S.Reader.Read())
        {
          FarbDefinition FarbDefinition = new FarbDefinition();
          FarbDefinition.Nummer = Convert.ToInt32(m_DbSIR3S.Reader[0]);
          FarbDefinition.Titel = m_DbSIR3S.Reader[1].ToString();
          FarbDefinition.WertVon = Convert.ToDouble(m_DbSIR3S.Reader[2]);
          FarbDefinition.WertBis = Convert.ToDouble(m_DbSIR3S.Reader[3]);
          FarbDefinition.Farbe = m_DbSIR3S.Reader[4].ToString();
          FarbDefinition.Beschreibung = m_DbSIR3S.Reader[5].ToString();

          FarbDefinitionenAus.Add(FarbDefinition);
        }

        m_DbSIR3S.Reader.Close();

        return FarbDefinitionenAus;

      }

      /// <summary>
      /// sucht für eine aktuelle Ergebnisdatenbank die 
      /// aus Simulations-/Sicherheitsanalyse zu findenden Ergebnisvariablen 
      /// heraus und ergänzt diese ggfs. mit Metadaten
      /// </summary>
      /// <param name="ErgebnisSQLitePfadEin"></param>
      /// <returns></returns>
      public List<ErgebnisVariable> ErgebnisVariablenAusgeben(string ErgebnisSQLitePfadEin)
      {

        AusStatus = "ok";


        if (!Init()) return null;

        Dictionary<string, ErgebnisVariable> ErgebnisVariablenMetadaten = new Dictionary<string, ErgebnisVariable>();

        string SQL = @"
SELECT
 Name, SIR3S_Objekt, SortierIndex, Beschreibung
 
FROM
 _cvWerteBereich
 
ORDER BY
 SIR3S_Objekt, SortierIndex
";

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return null;
        }

        while (m_DbSIR3S.Reader.Read())
        {
          ErgebnisVariable ErgVar = new ErgebnisVariable();
          string Name = m_DbSIR3S.Reader["Name"].ToString();
          ErgVar.SYVELIO_SIR3S_Objekt = m_DbSIR3S.Reader["SIR3S_Objekt"].ToString();
          ErgVar.SYVELIO_SortierIndex = Convert.ToInt32(m_DbSIR3S.Reader["SortierIndex"]);
          ErgVar.SYVELIO_Beschreibung = m_DbSIR3S.Reader["Beschreibung"].ToString();
          // The indexer keeps the last row for a duplicate Name instead of throwing.
          ErgebnisVariablenMetadaten[Name] = ErgVar;
        }

        m_DbSIR3S.Reader.Close();

        // verbindet eine SQLite-Datenbank, benutzt dazu die Library System.Data.SQLite
        string connString = string.Format("Data Source={0};FailIfMissing=true", ErgebnisSQLitePfadEin);

        // The result database gets its own connection, separate from the model connection kept in
        // m_DbSIR3S.
        DBSQLite DBSQLiteErgebnis = new DBSQLite();
        DBSQLiteErgebnis.FehlerMeldungAusgeben = false;

        if (!DBSQLiteErgebnis.Verbinden(connString))
        {
          AusStatus = DBSQLiteErgebnis.AusStatus;
          return null;
        }

        List<ErgebnisVariable> ErgebnisVariablen = new List<ErgebnisVariable>();


        SQL = @"
SELECT
 tablename,
 resultname,
 unit,
 description
  
FROM
 Master

ORDER BY
 1, 2
";

        if (!DBSQLiteErgebnis.SQLAbfrage(SQL))
        {
          AusStatus = DBSQLiteErgebnis.AusStatus;
          return null;
        }

        while (DBSQLiteErgebnis.Reader.Read())
        {
          ErgebnisVariable ErgebnisVariable = new ErgebnisVariable();
          ErgebnisVariable.tablename = DBSQLiteErgebnis.Reader[0].ToString();
          ErgebnisVariable.resultname = DBSQLiteErgebnis.Reader[1].ToString();
          ErgebnisVariable.unit = DBSQLiteErgebnis.Reader[2].ToString();
          ErgebnisVariable.description = DBSQLiteErgebnis.Reader[3].ToString();

          // setzt Metadaten, wenn verfügbar:
          if (ErgebnisVariablenMetadaten.ContainsKey(ErgebnisVariable.resultname))
          {
            var MetaDaten = ErgebnisVariablenMetadaten[ErgebnisVariable.resultname];
            ErgebnisVariable.SYVELIO_Beschreibung = MetaDaten.SYVELIO_Beschreibung;
            ErgebnisVariable.SYVELIO_SIR3S_Objekt = MetaDaten.SYVELIO_SIR3S_Objekt;
            ErgebnisVariable.SYVELIO_SortierIndex = MetaDaten.SYVELIO_SortierIndex;
          }

          ErgebnisVariablen.Add(ErgebnisVariable);
        }

        DBSQLiteErgebnis.Reader.Close();

        // für die Sortierung gilt: zuöderst gesrotier: "SIR3S_Objekt","SortierIndex"
        var l2 = from ev in ErgebnisVariablen
                 orderby string.Format("{0}_{1}", ev.SYVELIO_SIR3S_Objekt, ev.SYVELIO_SortierIndex)
                 select ev;


        // Output
        ErgebnisVariablen = new List<ErgebnisVariable>();
        ErgebnisVariablen.AddRange(l2);

        return ErgebnisVariablen;
      }

      /// <summary>
      /// schreibt in eine zu übergebende SIR3S-_Ergebnis.db3-Datenbank
      /// die Tooltips anhand des bereits in der cvSIR3s.db3 
      /// </summary>
      /// <param name="ErgebnisSQLitePfadEin"></param>
      /// <returns></returns>
      public bool ErgebnisSQLite_Tooltips_Erzeugen(string ErgebnisSQLitePfadEin)
      {
        AusStatus = "ok";

        if (!Init()) return false;

        // hole nun die SQL-String aus der SIR3S.db3
        string Thema = "ErgebnisDb > Tooltips";
        string SQL = string.Format(@"
SELECT
 Wert Beschreibung
FROM
 _cvAllgemeinePara
WHERE
 Thema = '{0}'
", Thema);

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        string SQLCurrent;
        if (m_DbSIR3S.Reader.Read())
        {
          SQLCurrent = m_DbSIR3S.Reader[0].ToString();
          m_DbSIR3S.Reader.Close();
        }
        else
        {
          AusStatus = string.Format("kann Thema: '{0}' nicht in _cvAllgemeinePara finden", Thema);
          return false;
        }

        // es folgt der SQL-Aufruf in der Ergebnistabelle:
        DBSQLite DBSQLiteErgebnis = new DBSQLite();
        string connString = string.Format("Data Source={0};FailIfMissing=true", ErgebnisSQLitePfadEin);
        DBSQLiteErgebnis.FehlerMeldungAusgeben = false;

        if (!DBSQLiteErgebnis.Verbinden(connString))
        {
          AusStatus = DBSQLiteErgebnis.AusStatus;
          return false;
        }

        // zunächst nochmal die SIR3S.db3 als cvSIR3s detachn, falls hängt
        DBSQLiteErgebnis.SQLAktion("detach database cvSIR3s");

        // hänge ATTACH DATABASE 'Bearbeiten/cvSIR3s.db3' AS 'cvSIR3s' 
        SQL = string.Format(@"attach database ""{0}"" as cvSIR3s", Ein_SIR3S_Db3_Pfad);
        if (!DBSQLiteErgebnis.SQLAktion(SQL))
        {
          AusStatus = DBSQLiteErgebnis.AusStatus;
          return false;
        }

        // The configured statements are separated by '#', so '#' cannot appear inside a statement.
        // Empty parts between separators are skipped.
        string[] SQLs = SQLCurrent.Split('#');

        // All tooltip statements run in one transaction on the result database.
        DBSQLiteErgebnis.TransaktionBeginnen();

        foreach (string SQLCmd in SQLs)
        {
          if (!string.IsNullOrEmpty(SQLCmd.Trim()))
          {
            if (!DBSQLiteErgebnis.SQLAktion(SQLCmd))
            {
              AusStatus = DBSQLiteErgebnis.AusStatus;
              return false;
            }
          }
        }

        DBSQLiteErgebnis.TransaktionBeenden();

        return true;
      }

      /// <summary>
      /// liefert von _cvSIR3s-Objekte die kleinste Id einer bestimmten SIR3S-Tabelle aus
      /// desweiteren wird die Verbindung geöffnet
      /// </summary>
      /// <param name="SIR3S_Tabelle_Ein"></param>
      /// <returns></returns>
      public string Kleinstes_SIR3S_Id_Ausgeben(string SIR3S_Tabelle_Ein)
      {
        AusStatus = "ok";

        string SQL;
        string Id = "";


        if (!Init()) return ""; ;

        // The table name is bracket-quoted, with ']' doubled. An empty table gives NULL from min,
        // which is returned as an empty string.
        SQL = string.Format(@"
SELECT
min(pk) as pk
FROM
[{0}] 
", SIR3S_Tabelle_Ein == null ? null : SIR3S_Tabelle_Ein.Replace("]", "]]"));
        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return Id;
        }

        m_DbSIR3S.Reader.Read();
        Id = m_DbSIR3S.Reader[0].ToString();
        m_DbSIR3S.Reader.Close();

        return Id;
      }
      #endregion

      #region private functions

      /// <summary>
      /// stellt zur Ein_SIR3S_Db3_Pfad-Datenbank eine SQLite-Verbindung her
      /// </summary>
      /// <returns></returns>
      private bool Init()
      {

        // The connection is opened once and reused. Ein_SIR3S_Db3_Pfad must be set before the
        // first public call, and changing it afterwards has no effect.
        if (m_fgInit) return true;

        // verbindet eine SQLite-Datenbank, benutzt dazu die Library System.Data.SQLite
        string connString = string.Format("Data Source={0};FailIfMissing=true", Ein_SIR3S_Db3_Pfad);

        m_DbSIR3S.FehlerMeldungAusgeben = false;

        if (!m_DbSIR3S.Verbinden(connString))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        m_fgInit = true;

        return true;
      }

      /// <summary>
      /// maskiert Hochkommata für die Verwendung eines Wertes als SQL-Zeichenkette
      /// </summary>
      /// <param name="WertEin"></param>
      /// <returns></returns>
      private static string SQLText(string WertEin)
      {
        // Single quotes are doubled for use inside '...' literals; for example, a'b becomes a''b.
        // This does not make a value safe as an identifier or as unquoted SQL.
        return WertEin == null ? null : WertEin.Replace("'", "''");
      }

      /// <summary>
      /// überprüft ob nur ein SIR3S-Objekt übergeben wurde,
      /// Fehler ansonsten
      /// </summary>
      /// <param name="SIR3S_Id_Ein"></param>
      /// <param name="SIR3S_Tabelle"></param>
      /// <returns></returns>
      private bool SIR3SObjektInfoErmitteln(string SIR3S_Id_Ein, out string SIR3S_Tabelle)
      {

        SIR3S_Tabelle = "";

        // Every object id must be listed in _cvSIR3S_Objekte. Its table name determines which
        // metadata applies.
        string SQL = string.Format(@"
SELECT 
 o.SIR3S_Tabelle
FROM
  _cvSIR3S_Objekte o
WHERE
 o.SIR3S_Id = '{0}'
", SQLText(SIR3S_Id_Ein));

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return false;
        }

        if (m_DbSIR3S.Reader.Read())
        {
          SIR3S_Tabelle = m_DbSIR3S.Reader["SIR3S_Tabelle"].ToString();
          m_DbSIR3S.Reader.Close();
        }
        else
        {
          AusStatus = "kein SIR3S-Objekt gewählt";
          return false;
        }

        return true;

      }

      /// <summary>
      /// gibt die Eigenschaften eines SIR3S-Objektes
      /// hier die editierbaren Eigenschaften
      /// zurück
      /// </summary>
      /// <param name="ObjektNameEin"></param>
      /// <returns></returns>
      private List<ObjektMetadaten> ObjektMetadatenAusgeben(string ObjektNameEin)
      {

        List<ObjektMetadaten> Objekte = new List<ObjektMetadaten>();

        // Only the columns listed for this table in _cvSzenarienMetadaten count as editable. They
        // are ordered by their display alias.
        string SQL = string.Format(@"
SELECT
 Tabelle,
 Spalte,
 Spalten_Alias,
 Validierung,
 Werteliste,
 SQL_WertLesen 
FROM
 [_cvSzenarienMetadaten]
WHERE
 Tabelle = '{0}'
ORDER BY
 Spalten_Alias
", SQLText(ObjektNameEin));

        if (!m_DbSIR3S.SQLAbfrage(SQL))
        {
          AusStatus = m_DbSIR3S.AusStatus;
          return null;
        }

        while (m_DbSIR3S.Reader.Read())
        {
          ObjektMetadaten Objekt = new ObjektMetadaten();
          Objekt.Tabelle = m_DbSIR3S.Reader["Tabelle"].ToString();
          Objekt.Spalte = m_DbSIR3S.Reader["Spalte"].ToString();
          Objekt.Spalten_Alias = m_DbSIR3S.Reader["Spalten_Alias"].ToString();
          Objekt.Validierung = m_DbSIR3S.Reader["Validierung"].ToString();
          Objekt.Werteliste = m_DbSIR3S.Reader["Werteliste"].ToString();
          Objekt.SQL_WertLesen = m_DbSIR3S.Reader["SQL_WertLesen"].ToString();
          Objekte.Add(Objekt);
        }

        m_DbSIR3S.Reader.Close();

        return Objekte;
      }      

      #endregion

      private void Schliessen()
      {
        // Errors during release are swallowed, so Dispose and the finalizer never throw.
        try
        {
          if (m_DbSIR3S != null) m_DbSIR3S.Dispose();
          GC.Collect();
        }
        catch (Exception)
        {
        }
      }

      /// <summary>
      /// Implementierung der IDisposable-Schnittstelle
      /// </summary>
      public void Dispose()
      {
        Schliessen();
      }
      /// <summary>
      /// Desktruktur benutzt Dispose
      /// </summary>
      ~Szenarien()
      {
        // The finalizer goes through the same release path as an explicit Dispose.
        Dispose();
      }


    }
  }
}
