// Ersatz für System.Data.OleDb.OleDbException (Access-Datenbank-Engine): SQLite-Fehler mit den Meldungstexten und
// HRESULT-Codes, die Jet/ACE für denselben Fehler liefert.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace JetOleDb
{
    [Serializable]
    public sealed class OleDbException : DbException
    {
        private readonly OleDbErrorCollection m_Fehler;

        private OleDbException(string meldung, int hresult, Exception innen) : base(meldung, innen)
        {
            HResult = hresult;
            // The collection holds exactly this one error, so a failure never carries several
            // errors here the way a real OLE DB provider can report them.
            m_Fehler = new OleDbErrorCollection(new OleDbError(meldung, hresult, "Microsoft Access Database Engine"));
        }

        public OleDbErrorCollection Errors { get { return m_Fehler; } }

        public override int ErrorCode { get { return HResult; } }

        /// <summary>
        /// Source is always "Microsoft Access Database Engine", also when the connection names the
        /// Jet 4.0 provider, which in System.Data.OleDb reports "Microsoft JET Database Engine".
        /// </summary>
        public override string Source { get { return "Microsoft Access Database Engine"; } }

        internal static OleDbException Erzeuge(string meldung, int hresult, Exception innen = null)
        {
            return new OleDbException(meldung, hresult, innen);
        }

        /// <summary>SQLite-Fehler in die Meldung übersetzen, die Jet für diese Anweisung gäbe.</summary>
        internal static OleDbException AusSQLite(SQLiteException ex, JetAnweisung anw, string datei = null)
        {
            string roh = ex.Message ?? string.Empty;
            // System.Data.SQLite: "<Fehlerart>\r\n<Text von SQLite>"
            string[] zeilen = roh.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            string text = zeilen.Length > 0 ? zeilen[zeilen.Length - 1] : roh;
            int hr;
            string meldung = JetFehler.Meldung(text, ex.ResultCode, anw, datei, out hr);
            return new OleDbException(meldung, hr, ex);
        }
    }

    public sealed class OleDbError
    {
        internal OleDbError(string meldung, int hresult, string quelle)
        {
            Message = meldung;
            // NativeError repeats the HRESULT here, whereas System.Data.OleDb fills it with the
            // provider's own error number.
            NativeError = hresult;
            Source = quelle;
            // SQLState is the same "3000" for every error in this stub, while System.Data.OleDb
            // reports the state the provider gives for each error.
            SQLState = "3000";
        }

        public string Message { get; private set; }
        public int NativeError { get; private set; }
        public string Source { get; private set; }
        public string SQLState { get; private set; }

        public override string ToString() { return Message; }
    }

    public sealed class OleDbErrorCollection : ICollection
    {
        private readonly List<OleDbError> m_Liste = new List<OleDbError>();

        internal OleDbErrorCollection(OleDbError fehler) { m_Liste.Add(fehler); }

        public OleDbError this[int index] { get { return m_Liste[index]; } }
        public int Count { get { return m_Liste.Count; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }
        public void CopyTo(Array array, int index) { ((ICollection)m_Liste).CopyTo(array, index); }
        public IEnumerator GetEnumerator() { return m_Liste.GetEnumerator(); }
    }

    /// <summary>Die Meldungstexte von Jet/ACE (deutsch oder englisch nach der Oberflächensprache).</summary>
    internal static class JetFehler
    {
        internal const int E_FAIL = unchecked((int)0x80004005);
        internal const int DB_E_ERRORSINCOMMAND = unchecked((int)0x80040E14);   // Syntaxfehler
        internal const int DB_E_NOTABLE = unchecked((int)0x80040E37);           // Tabelle nicht vorhanden
        internal const int DB_E_PARAMNOTOPTIONAL = unchecked((int)0x80040E10);  // Parameter ohne Wert
        internal const int DB_E_INTEGRITYVIOLATION = unchecked((int)0x80040E2F);
        internal const int DB_E_CANTCONVERTVALUE = unchecked((int)0x80040E07);

        static bool Deutsch { get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de"; } }

        internal static string DateiFehlt(string datei)
        {
            return Deutsch ? string.Format("Die Datei '{0}' konnte nicht gefunden werden.", datei)
                           : string.Format("Could not find file '{0}'.", datei);
        }

        internal static string Format(string datei)
        {
            return Deutsch ? string.Format("Nicht erkanntes Datenbankformat '{0}'.", datei)
                           : string.Format("Unrecognized database format '{0}'.", datei);
        }

        internal static string Meldung(string text, SQLiteErrorCode code, JetAnweisung anw, string datei, out int hr)
        {
            bool de = Deutsch;
            string verb = anw == null ? "" : anw.Verb;
            Match m;
            hr = E_FAIL;

            if ((m = Regex.Match(text, @"no such table: (?:\w+\.)?(.+)$")).Success)
            {
                string tab = m.Groups[1].Value;
                hr = DB_E_NOTABLE;
                if (verb == "DROP" || verb == "ALTER" || verb == "CREATE")
                {
                    return de ? string.Format("Tabelle '{0}' ist nicht vorhanden.", tab) : string.Format("Table '{0}' does not exist.", tab);
                }
                if (verb == "INSERT" && anw.Tabelle != null && string.Equals(anw.Tabelle, tab, StringComparison.OrdinalIgnoreCase))
                {
                    return de ? string.Format("Die Ausgabetabelle '{0}' wurde nicht gefunden.", tab) : string.Format("Could not find output table '{0}'.", tab);
                }
                return de ? string.Format("Das Microsoft Access-Datenbankmodul findet die Eingabetabelle oder -abfrage '{0}' nicht. Stellen Sie sicher, dass sie vorhanden ist und der Name richtig geschrieben wurde.", tab)
                          : string.Format("The Microsoft Access database engine cannot find the input table or query '{0}'. Make sure it exists and that its name is spelled correctly.", tab);
            }
            if ((m = Regex.Match(text, @"(?:table|view) (?:\w+\.)?""?(.+?)""? already exists")).Success)
            {
                return de ? string.Format("Tabelle '{0}' ist bereits vorhanden.", Ohne(m.Groups[1].Value)) : string.Format("Table '{0}' already exists.", Ohne(m.Groups[1].Value));
            }
            if ((m = Regex.Match(text, @"duplicate column name: (.+)$")).Success)
            {
                string tab = anw != null ? anw.Tabelle : "";
                return de ? string.Format("Das Feld '{0}' ist bereits in der Tabelle '{1}' vorhanden.", m.Groups[1].Value, tab)
                          : string.Format("Field '{0}' already exists in table '{1}'.", m.Groups[1].Value, tab);
            }
            if ((m = Regex.Match(text, @"index (?:\w+\.)?(.+) already exists")).Success)
            {
                JetSql.IndexNameZerlegen(Ohne(m.Groups[1].Value), out string tab, out string idx);
                return de ? string.Format("Die Tabelle '{0}' hat bereits einen Index mit dem Namen '{1}'.", tab, idx)
                          : string.Format("Table '{0}' already has an index named '{1}'.", tab, idx);
            }
            if ((m = Regex.Match(text, @"no such index: (?:\w+\.)?(.+)$")).Success)
            {
                JetSql.IndexNameZerlegen(Ohne(m.Groups[1].Value), out string tab, out string idx);
                return de ? string.Format("Index '{0}' in Tabelle '{1}' nicht vorhanden.", idx, tab)
                          : string.Format("No such index '{0}' on table '{1}'.", idx, tab);
            }
            if (text.StartsWith("UNIQUE constraint failed") || text.StartsWith("PRIMARY KEY must be unique") || text.IndexOf("is not unique", StringComparison.Ordinal) >= 0)
            {
                hr = E_FAIL;
                return de ? "Die von Ihnen vorgenommenen Änderungen an der Tabelle konnten nicht vorgenommen werden, da der Index, der Primärschlüssel oder die Beziehung mehrfach vorkommende Werte enthalten würde. Ändern Sie die Daten in den Feldern, die gleiche Daten enthalten, entfernen Sie den Index, oder definieren Sie den Index neu, damit doppelte Einträge möglich sind, und versuchen Sie es erneut."
                          : "The changes you requested to the table were not successful because they would create duplicate values in the index, primary key, or relationship. Change the data in the field or fields that contain duplicate data, remove the index, or redefine the index to permit duplicate entries and try again.";
            }
            if ((m = Regex.Match(text, @"NOT NULL constraint failed: (.+)$")).Success)
            {
                hr = DB_E_INTEGRITYVIOLATION;
                return de ? string.Format("Das Feld '{0}' kann keinen Nullwert enthalten, weil die Required-Eigenschaft für dieses Feld auf True gesetzt ist. Geben Sie einen Wert in dieses Feld ein.", m.Groups[1].Value)
                          : string.Format("The field '{0}' cannot contain a Null value because the Required property for this field is set to True. Enter a value in this field.", m.Groups[1].Value);
            }
            if (Regex.IsMatch(text, @"^no such column: ") || Regex.IsMatch(text, @"^(\d+ values for \d+ columns|table .+ has \d+ columns but \d+ values were supplied)"))
            {
                if (text.StartsWith("no such column"))
                {
                    // Jet hält einen unbekannten Namen für einen Parameter
                    hr = DB_E_PARAMNOTOPTIONAL;
                    return de ? "Für mindestens einen erforderlichen Parameter wurden keine Werte angegeben." : "No value given for one or more required parameters.";
                }
                hr = DB_E_ERRORSINCOMMAND;
                return de ? "Die Anzahl der Abfragewerte und die Anzahl der Zielfelder sind nicht identisch." : "Number of query values and destination fields are not the same.";
            }
            if ((m = Regex.Match(text, @"no such function: (?:JET_)?(.+)$")).Success)
            {
                hr = DB_E_ERRORSINCOMMAND;
                return de ? string.Format("Undefinierte Funktion '{0}' in Ausdruck.", m.Groups[1].Value) : string.Format("Undefined function '{0}' in expression.", m.Groups[1].Value);
            }
            if (code == SQLiteErrorCode.NotADb || text.IndexOf("not a database", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return Format(datei ?? "");
            }
            if (code == SQLiteErrorCode.CantOpen)
            {
                return DateiFehlt(datei ?? "");
            }
            if (code == SQLiteErrorCode.Busy || code == SQLiteErrorCode.Locked)
            {
                return de ? "Die Datenbank wurde von einem anderen Benutzer gesperrt. (" + text + ")" : "The database has been locked by another user. (" + text + ")";
            }
            if (code == SQLiteErrorCode.ReadOnly)
            {
                return de ? "Es muss eine aktualisierbare Abfrage verwendet werden." : "Operation must use an updateable query.";
            }
            if (text.IndexOf("syntax error", StringComparison.OrdinalIgnoreCase) >= 0 || text.StartsWith("incomplete input") || text.StartsWith("unrecognized token"))
            {
                hr = DB_E_ERRORSINCOMMAND;
                return (de ? "Syntaxfehler in SQL-Anweisung." : "Syntax error in SQL statement.") + " (" + text + ")";
            }
            // SQLite text not matched above is passed on unchanged with DB_E_ERRORSINCOMMAND, so
            // the message then reads as SQLite wording instead of a Jet message.
            hr = DB_E_ERRORSINCOMMAND;
            return text;
        }

        static string Ohne(string name)
        {
            name = name.Trim();
            if (name.Length > 1 && (name[0] == '"' || name[0] == '[' || name[0] == '`')) name = name.Substring(1, name.Length - 2);
            return name;
        }
    }

    /// <summary>Prüft, ob die Datei eine SQLite-Datei ist (eine echte Access-Datei kann hier nicht geöffnet werden).</summary>
    internal static class JetDatei
    {
        internal static void PruefeFormat(string pfad)
        {
            var kopf = new byte[32];
            int n;
            using (var fs = new FileStream(pfad, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                n = fs.Read(kopf, 0, kopf.Length);
            }
            if (n == 0) return;   // leere Datei: SQLite legt die Datenbank darin an
            string text = System.Text.Encoding.ASCII.GetString(kopf, 0, n);
            // A file can be opened only if it starts with the SQLite header or is empty. A file in
            // the real Access format is refused with the unrecognized-format message, although the
            // Access engine would open it.
            if (text.StartsWith("SQLite format 3")) return;
            throw OleDbException.Erzeuge(JetFehler.Format(pfad), JetFehler.E_FAIL);
        }
    }
}
