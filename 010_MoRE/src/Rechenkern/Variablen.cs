using SYVELIO.LogNet;
using System.Data.Common;

namespace MoRE.Rechenkern
{
    /// <summary>
    /// Enumeration über elf Punktquellen-Typen
    /// </summary>
    public enum PunktquellenTyp
    {
        /// <summary>Keine PunktQuelle.</summary>
        KeinePunktQuelle = -1,
        /// <summary>Abwasserbehandlungsanlage.</summary>
        ABA,
        /// <summary>Einleitstelle.</summary>
        ES,
        /// <summary>Gemeinde, Ortslage.</summary>
        GEM,
        /// <summary>Gewerbe, Industrie.</summary>
        GI,
        /// <summary>Grundwasser-Eintrag.</summary>
        GW_Eintrag,
        /// <summary>Industriekraftwerk.</summary>
        IKW,
        /// <summary>Klärwerkseinleiter.</summary>
        K_EIN,
        /// <summary>Regenüberlaufbecken.</summary>
        RUEB,
        /// <summary>Speicherübeflaufbecken.</summary>
        SUEB,
        /// <summary>Wärmekraftwerk.</summary>
        WKW
    }

    /// <summary>
    /// Datenstruktur einer Punktquelle.
    /// </summary>
    public class PunktQuelle
    {
        /// <summary>
        /// Typ der Punktquelle
        /// </summary>
        public PunktquellenTyp Typ;
        /// <summary>
        /// AnalyseEinzugsgebietId ZU der man PunktQuelle befindet
        /// </summary>
        public int FlaechenId;
        /// <summary>
        /// DB-Id der Punktquelle.
        /// </summary>
        public int PunktquellenId;
        /// <summary>
        /// Gültigkeit der Punktquelle ("alle" oder aus der DB-Tabelle T_Jg..).
        /// </summary>
        public string Gueltigkeit;
    }

    /// <summary>
    /// Datenstruktur enthält Infos über eine Variante.
    /// </summary>
    public class Variante
    {
        /// <summary>
        /// Name der Wirkung.
        /// </summary>
        public string Wirkungsname;
        /// <summary>
        /// Bezeichnung der Variable.
        /// </summary>
        public string Variablenname;
        /// <summary>
        /// DB-Id der Variablen.
        /// </summary>
        public int VariablenId;
        /// <summary>
        /// Art der Variablen in der Datenbank.
        /// </summary>
        public int Variablenart;
        /// <summary>
        /// DB-Id der des Szenariums.
        /// </summary>
        public int SzenarienId;
        /// <summary>
        /// Variantennummer der Variablen.
        /// </summary>
        public int Nummer;
        /// <summary>
        /// Beschreibung der Variante.
        /// </summary>
        public string Beschreibung;
    }

    /// <summary>
    /// Datenstruktur enthält Infos über eine Variable.
    /// </summary>
    public class EingangsDatum
    {
        /// <summary>
        /// Bezeichnung der Variable.
        /// </summary>
        public string Variablenname;
        /// <summary>
        /// Wert der Variablen.
        /// </summary>
        public double Variablenwert;
        /// <summary>
        /// Hinweis für Variante,bewirkt Übersteuern des originalen Variablenwerts.
        /// </summary>
        public bool IstVariante = false;
    }

    /// <summary>
    /// Datenstruktur einer Metadatum für eine Variable.
    /// </summary>
    public class VariablenMetadatum
    {
        /// <summary>
        /// DB-Id der Variablen.
        /// </summary>
        public int VariablenId;
        /// <summary>
        /// Variablennamen.
        /// </summary>
        public string Variablenname;
        /// <summary>
        /// Numerischer Bearbeiter der Variablen.
        /// </summary>
        public int Bearbeiter;
        /// <summary>
        /// Bezeichnung der Variablenart.
        /// </summary>
        public int Art;
        /// <summary>
        /// Summationsvorschrift der Variablen.
        /// </summary>
        public int Summenvorschrift;
        /// <summary>
        /// Zelititerierungsvorschrift der Variablen.
        /// </summary>
        public int Zeititerierung;
        /// <summary>
        /// Konsistenzpruefungen der Variablen.
        /// </summary>
        public string Konsistenzpruefungen;
        /// <summary>
        /// Erwarteter misingwert der Variablen.
        /// </summary>
        public string Missingwert;
        /// <summary>
        /// Systemrelevanz der Variablen.
        /// </summary>
        public string Systemrelevanz;
        /// <summary>
        /// Einheit der Variablen.
        /// </summary>
        public string Einheit;
        /// <summary>
        /// Detaillierte Ergebnisdatensatz der Variablen.
        /// </summary>
        public string DetailergebnisDS;
        /// <summary>
        /// Datensatzart geschätzte der Variablen.
        /// </summary>
        public string Datensatzart;
    }

    /// <summary>
    /// Datenstruktur enthält Infos über eine Bilanzzeitraumsvariable.
    /// </summary>
    public class BilanzzeitraumDatum
    {
        /// <summary>
        /// Name des Bilanzzeitraums.
        /// </summary>
        public string Name;
        /// <summary>
        /// Id der Fläche.
        /// </summary>
        public int FlaechenId;
        /// <summary>
        /// Bezeichnung der Variable.
        /// </summary>
        public string Variablenname;
        /// <summary>
        /// Wert der Variablen.
        /// </summary>
        public double Variablenwert;
        /// <summary>
        /// Number of single values for that variable - necassairy to elimiate zero values in resulting averages.
        /// </summary>
        public int AnzahlWerte;
    }


    /// <summary>
    /// Datenstruktur zu Bilanzzeitraum mit Namen und jährlichen Zeitspannen.
    /// </summary>
    public class Bilanzzeitraum
    {
        /// <summary>
        /// Name der Summe-Besonderheit für Bilanzzeitraum auf Basis der Variable "Basisvar", falls Basisvar==NULL, alle Variablen.
        /// </summary>
        public string Name;
        /// <summary>
        /// Startjahr für die Datenabfrage des Bilanzzeitraums.
        /// </summary>
        public int JahrVon;
        /// <summary>
        /// Endjahr für die Datenabfrage des Bilanzzeitraums.
        /// </summary>
        public int JahrBis;
    }

    /// <summary>
    /// Informationen zu einzelner Variable.
    /// </summary>
    public class VariablenInfo
    {
        /// <summary>
        /// Name der Variablen.
        /// </summary>
        public string Name;
        /// <summary>
        /// Position im Formelstring.
        /// </summary>
        public int StartIndex;
        /// <summary>
        /// Position im Formelstring.
        /// </summary>
        public int EndIndex;
    }

}
