/*
 * Plain data holders for measures, column entries and SQL run results, plus a set of fixed status
 * message texts. Each class only stores what its constructor or setters are given, with no checks
 * or conversions, and none of them calls another.
 */
using System.Collections.Generic;

namespace BeldaVik
{
    /// <summary>
    /// Holds one measure as six text values and a flag. The cost is kept as a string, so any number
    /// parsing is left to code that reads it.
    /// </summary>
    public class Massnahme
    {
        private string _Id;
        private string _LVPos;
        private string _Massnahme;
        private string _Kosten;
        private string _Beschr;
        private string _Bemerk;
        private bool _anlegen;

        public string m_Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string m_LVPos
        {
            get { return _LVPos; }
            set { _LVPos = value; }
        }
        public string m_Massnahme
        {
            get { return _Massnahme; }
            set { _Massnahme = value; }
        }
        public string m_Kosten
        {
            get { return _Kosten; }
            set { _Kosten = value; }
        }
        public string m_Beschr
        {
            get { return _Beschr; }
            set { _Beschr = value; }
        }

        public string m_Bemerk
        {
            get { return _Bemerk; }
            set { _Bemerk = value; }
        }

        public bool m_Anlegen
        {
            get { return _anlegen; }
            set { _anlegen = value; }
        }

        /// <summary>
        /// Copies every argument through the property setters. Nothing is trimmed, validated or
        /// defaulted, so null arguments stay null.
        /// </summary>
        public Massnahme(string Id, string LVPos, string Massnahme, string Kosten, string Beschr, string Bemerk, bool Anlegen)
        {
            m_Id = Id;
            m_LVPos = LVPos;
            m_Massnahme = Massnahme;
            m_Kosten = Kosten;
            m_Beschr = Beschr;
            m_Bemerk = Bemerk;
            m_Anlegen = Anlegen;
        }
    }

    /// <summary>
    /// Speicherung von Namen, Typ und Wert eines Spalteneintrags
    /// </summary>
    public class Spalte
    {
        private string _Name;
        private string _Typ;
        private string _Wert;

        public string m_Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string m_Typ
        {
            get { return _Typ; }
            set { _Typ = value; }
        }
        public string m_Wert
        {
            get { return _Wert; }
            set { _Wert = value; }
        }
        public Spalte(string Name, string Typ, string Wert)
        {
            m_Name = Name;
            m_Typ = Typ;
            m_Wert = Wert;
        }

        /// <summary>
        /// Without a value, m_Wert becomes the four-letter text "NULL", not a null reference, so a
        /// caller comparing m_Wert to null will not see a missing value.
        /// </summary>
        public Spalte(string Name, string Typ)
        {
            m_Name = Name;
            m_Typ = Typ;
            m_Wert = "NULL";
        }

        /// <summary>
        /// All three properties become the text "NULL", so code that reads them must compare
        /// against that string.
        /// </summary>
        public Spalte()
        {
            m_Name = "NULL";
            m_Typ = "NULL";
            m_Wert = "NULL";
        }
    }
    /// <summary>
    /// Speicherung von gesammelten Daten ueber das Objekt, aktuelle Zahlen und Fehler
    /// </summary>
    public class SQLErgebnis
    {
        private string _Objekt;
        /// <summary>
        /// Gesamtzahl and Ausgefuehrt are independent counts; nothing keeps Ausgefuehrt at or below
        /// Gesamtzahl.
        /// </summary>
        private int _Gesamtzahl;
        private int _Ausgefuehrt;
        /// <summary>
        /// Holds the caller's list reference, not a copy, so adding to m_Fehlgeschlagen after
        /// construction changes the same list the caller passed in.
        /// </summary>
        private List<string> _Fehlgeschlagen;
        private string _Bemerkung;

        // Get-Set-Funktionen
        public string m_Objekt
        {
            get { return _Objekt; }
            set { _Objekt = value; }
        }
        public int m_Gesamtzahl
        {
            get { return _Gesamtzahl; }
            set { _Gesamtzahl = value; }
        }
        public int m_Ausgefuehrt
        {
            get { return _Ausgefuehrt; }
            set { _Ausgefuehrt = value; }
        }
        public List<string> m_Fehlgeschlagen
        {
            get { return _Fehlgeschlagen; }
            set { _Fehlgeschlagen = value; }
        }
        public string m_Bemerkung
        {
            get { return _Bemerkung; }
            set { _Bemerkung = value; }
        }
        // public Konstruktor
        public SQLErgebnis(string Objekt, int Gesamtzahl, int Ausgefuehrt, List<string> Fehlgeschlagen, string Bemerkung)
        {
            m_Objekt = Objekt;
            m_Gesamtzahl = Gesamtzahl;
            m_Ausgefuehrt = Ausgefuehrt;
            m_Fehlgeschlagen = Fehlgeschlagen;
            m_Bemerkung = Bemerkung;
        }

    }

    /// <summary>
    /// The message texts are public static fields rather than constants, so they are read at run
    /// time and any code can assign new text to them.
    /// </summary>
    public static class SQLErgebnisMsgs
    {
        public static string msgDBConnectError = "Verbindung zur Datenbank fehlgeschlagen!";
        public static string msgSQLError = "Einige SQLs fehlgeschlagen!";
        public static string msgSuccess = "SQLs erfolgreich!";
        public static string msgNoSQLs = "Liste enthaelt keine SQLs!";
        public static string msgSQLInvalid = "SQLs ungueltig!";
    }
}
