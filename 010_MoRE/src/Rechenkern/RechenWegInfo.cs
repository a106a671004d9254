using System;
using System.Collections.Generic;
using System.Text;
using Npgsql;
using MelleLor;

namespace MoRE.Rechenkern
{
    /// <summary>
    /// Aufbereitung Rechenweginfo 
    /// </summary>
    public class RechenwegInfo {
        /// <summary>
        /// Name of the calculation stack; ProtokollDetail.RechenStapel carries this name into the
        /// protocol, for steps possibly the name of the parent stack.
        /// </summary>
        public string RechenstapelName;
        public string Id_Rechenweg;
        public string Id_RechenstapelAlsSchritt;
        public string Thema;
        public string Variante;
        public string Stoffgruppe;        
    }

    /// <summary>
    /// Aufbereitung Rechenwegschrittinfo
    /// </summary> 
    public class RechenschrittInfo 
    {
        /// <summary>
        /// Kept as a string, while the formula ID in the next field is a long.
        /// </summary>
        public string IdRechenweg;
        /// <summary>
        /// Key of the formula evaluated in this step; the same value type as
        /// ProtokollDetail.FormelId.
        /// </summary>
        public long IdFormel;
        public string Schritt;
    }

    /// <summary>
    /// Aufbereitung Formelinfo 
    /// </summary>
    public class FormelInfo
    {
        /// <summary>
        /// Name, spezifische Bezeichnung Formel (intern)
        /// </summary>
        public string Name;
        /// <summary>
        /// Formelvariante
        /// </summary>
        public string Variante;
        /// <summary>
        /// Gespeicherter Formelinhalt 
        /// </summary>
        public string FormelInhalt;
        /// <summary>
        /// Aufbereiteter Formelinhalt mit gesetzten Variablenfamilien  
        /// </summary>
        public string FormelInhaltFormatiert;
 
        /// <summary>
        /// Ergebnisvariable (Ausgabe)
        /// </summary>
        public string ErgebnisVariable;
        /// <summary>
        /// Ergebnisvariable Art
        /// </summary>
        public VariablenArt ArtErgebnisVariable;
        /// <summary>
        /// Typ der Emissionsart
        /// </summary>
        public PunktquellenTyp PunktQuellenTyp;
        /// <summary>
        /// Variablenfamilien Kennzeichen
        /// </summary>
        public bool fgVariablenFamilien;
        /// <summary>
        /// gibt an ob der Parserausdruck bereits zugeteilt wurde
        /// </summary>
        public bool ParserAusdruckGesetzt;
        /// <summary>
        /// enthält die Parservariablen als VariablenInfo-Liste
        /// </summary>
        public List<VariablenInfo> Variablen = new List<VariablenInfo>();
        /// <summary>
        /// enthält einen Parser (MatheParser-Objekt, SYVELIO-Dienst)
        /// </summary>
        private muWrapper.Parser m_Parser = new muWrapper.Parser(muWrapper.Parser.EBaseType.tpDOUBLE);

        /// <summary>
        /// enthält die in der Formel vorgegebenen Familienvariablen mit einheitlich gesetztem Suffix
        /// </summary>
        private Dictionary<string, muWrapper.ParserVariable> Parservariablen = new Dictionary<string, muWrapper.ParserVariable>();

        //oParser-Property: MatheParser-Objekt, SYVELIO-Dienst
        public Object oParser { get { return m_Parser; } }
        /// <summary>
        /// Parservariablen definieren
        /// </summary>
        /// <returns>void</returns>  
        public void ParserVariablenDefinieren()
        {
            // Defining "NaN" as a constant lets a stored formula write NaN literally. The constant
            // is registered before the variables, so a formula variable that is also named NaN
            // meets an existing definition.
            m_Parser.DefineConst("NaN", Double.NaN);

            //für jede Variable aus der Formel wird die ParserVariable (oParVar) abgelegt
            //zusätzlich Merken in Dictionary, hier noch nix setzen
            foreach (VariablenInfo oVarInfo in Variablen)
            {
                // The parser is bound to the ParserVariable object held by the VariablenInfo, not
                // to a copied value. A value written later to that same object is what the parser
                // reads on the next evaluation, so no redefinition is needed per loop.
                m_Parser.DefineVar(oVarInfo.Name, oVarInfo.oParVar as muWrapper.ParserVariable); 

                // The same object is also kept by name so that ParserVariablenWertSetzen can reach
                // it without searching the list. When two entries share a name, the indexer keeps
                // the last one in the dictionary.
                Parservariablen[oVarInfo.Name] = oVarInfo.oParVar as muWrapper.ParserVariable;
            }
            
        }

        /// <summary>
        /// Sets the value of a formula variable before evaluation. Returns false without changing
        /// anything when the name was not defined by ParserVariablenDefinieren, so that method must
        /// run first or every call returns false. The name lookup is case-sensitive.
        /// </summary>
        public bool ParserVariablenWertSetzen(string Variable, double Wert)
        {
            //Variable nicht in der Formel vorhanden
            if (!(Parservariablen.ContainsKey(Variable))) return false;
            
            // Writing to the shared ParserVariable is enough, because the parser holds the same
            // object reference from DefineVar.
            Parservariablen[Variable].Value = Wert;

            return true; //alles OK
        }
     
    }


    /// <summary>
    /// Aufbereitung VariablenInfo 
    /// </summary>
    public class VariablenInfo
    {
        /// <summary>
        /// Name, spezifische Bezeichnung der Variable
        /// </summary>
        public string Name;
        /// <summary>
        /// Stringposition Start
        /// </summary>
        public int StartIndex;
        /// <summary>
        /// Stringposition Ende
        /// </summary>
         public int EndIndex;
        /// <summary>
        /// privates Variablenobjekt
        /// </summary>
         private muWrapper.ParserVariable ParVar = new muWrapper.ParserVariable();

         /// <summary>
         /// oParVar-Property: MatheParser-Objekt ParserVariable - SYVELIO-Dienst
         /// </summary>
         public Object oParVar { get { return ParVar; } }

    }

    /// <summary>
    /// Aufbereitung Variablenfamilie
    /// </summary>
    public class Variablenfamilie
    {
        /// <summary>
        /// One entry maps a family and a substance to a concrete variable name and suffix.
        /// FormelInfo keeps family variables with a uniformly set suffix.
        /// </summary>
        public string Familie;
        public string Variablenname;
        public string Stoff;
        public string Variablensuffix;
    }

    /// <summary>
    /// Aufbereitung Stoffinfo
    /// </summary>
    public class StoffInfo
    {
        /// <summary>
        /// The field name is spelled this way; renaming it affects every place that reads it.
        /// </summary>
        public string Stoffgrupe;
        public string Stoff;
    }

    /// <summary>
    /// Aufbereitung Protokolldetail
    /// </summary>
    public class ProtokollDetail 
    {
        /// <summary>
        /// Flächen-ID
        /// </summary>
        public long FlaechenId;
        /// <summary>
        /// Punktquellen-ID
        /// </summary>
        public int PunktQuellenId;
        /// <summary>
        /// Jahr 
        /// </summary>
        public long Jahr;
        /// <summary>
        /// Bilanzzeitraum
        /// </summary>
        public string Bilanzzeitraum;
        /// <summary>
        /// Name des Rechenstapels (für Rechenschritte ggf. lt. übergeordnetem Rechenstapel)
        /// </summary>
        public string RechenStapel;
        /// <summary>
        /// Szenario
        /// </summary>
        public string Szenario;
        /// <summary>
        /// Rechenwegthema
        /// </summary>
        public string RechenwegThema;
        /// <summary>
        /// Rechenwegvariante
        /// </summary>
        public string RechenwegVariante;
        /// <summary>
        /// Rechenwegstoffgruppe
        /// </summary>
        public string RechenwegStoffgruppe;
        /// <summary>
        /// Formel-ID
        /// </summary>
        public long FormelId;      
        /// <summary>
        /// Formelname
        /// </summary>
        public string FormelName;
        /// <summary>
        /// Formelvariante
        /// </summary>
        public string FormelVariante;
        /// <summary>
        /// Formelinhalt formatiert
        /// </summary>
        public string FormelInhaltFormatiert;
        /// <summary>
        /// Formelstoff
        /// </summary>
        public string FormelStoff;
        /// <summary>
        /// Formelvariablen
        /// </summary>
        public StringBuilder FormelVariablen;
        /// <summary>
        /// Ergebnisvariablen
        /// </summary>
        public string ErgebnisVariable;
        /// <summary>
        /// Ergebnisvariable Wert
        /// </summary>
        public double ErgebnisWert;      
        /// <summary>
        /// Ergebnisvariable Einheit
        /// </summary>
        public string ErgebnisEinheit;      
        /// <summary>
        /// Status 
        /// </summary>
        public StringBuilder Status;

        
        /// <summary>
        /// Init
        /// </summary>
        /// <returns>void</returns>
        public void Init()
        {
            // PunktQuellenId is reset here but FlaechenId is not, so the area ID survives Init.
            // ErgebnisEinheit is not reset either and keeps the unit from the previous step unless
            // it is assigned again.
            PunktQuellenId = 0;
          
            //Werte pro Loop 

            RechenStapel = "";
            // The fields from here on are reset for each loop pass so that no value from the
            // previous step leaks into the next protocol entry.
            Jahr = 0;
            Bilanzzeitraum = "";
            Szenario = "";
            RechenwegThema = "";
            RechenwegVariante = "";
            RechenwegStoffgruppe = "";
            FormelId = 0;
            FormelName = "";
            FormelVariante = "";
            FormelInhaltFormatiert = "";
            FormelStoff = "";
            // New builder instances are created instead of clearing the old ones, so a builder
            // that was handed on earlier keeps its content.
            FormelVariablen = new StringBuilder();
            ErgebnisVariable = "";
            // A result of 0 after Init cannot be told apart from a computed zero; Status is the
            // place to look for whether a step actually ran.
            ErgebnisWert = 0;
            Status = new StringBuilder();
        }
    }
    /// <summary>
    /// Aufbereitung Laufabbruch
    /// </summary>
    public class AbbruchKlasse
    {
        /// <summary>
        /// Kennzeichen Abbruch
        /// </summary>
        public bool fgAbbruch;
    }

    /// <summary>
    /// Zwischenspeicherung der berechneten Variablen
    /// </summary>
    public class RechenlaufErgebnis
    {
        /// <summary>
        /// ID des Rechenlaufes
        /// </summary>
        public long Id_rechenlauf { get; set; }

        /// <summary>
        ///  Fläche-ID
        /// </summary>
        public long Flaechen_id { get; set; }

        /// <summary>
        ///  Jahr
        /// </summary>
        public long Jahr { get; set; }

        /// <summary>
        /// Variablenname
        /// </summary>
        public string Var_name { get; set; }

        /// <summary>
        /// Variablenwert
        /// </summary>
        public double Var_wert { get; set; }

        /// <summary>
        ///Beschreibung
        /// </summary>
        public string Beschreibung { get; set; }

        /// <summary>
        ///Kategorie
        /// </summary>
        public string Kategorie { get; set; }

        /// <summary>
        /// Einheit
        /// </summary>
        public string Einheit { get; set; }

        /// <summary>
        /// Parameter-Id
        /// </summary>
        public long Id_var { get; set; }

        /// <summary>
        /// Bilanzzeitraum (optional)
        /// </summary>
        public string Bilanz_zeitraum { get; set; }

        /// <summary>
        /// Punktquellen-ID
        /// </summary>
        public long Punktquellen_id { get; set; }
    }
}
