// Ersatz für die Access-Datenbank-Engine (Jet/ACE): setzt Jet-SQL, wie der Code es schickt, in SQLite-SQL um.
// Kleiner Zerleger (Token + Klammergruppen), kein vollständiger Parser; Zeichenkettenliterale bleiben unberührt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace JetOleDb
{
    /// <summary>
    /// Translates one Jet SQL command into SQLite statements in a fixed order. Zerlege cuts the
    /// text into tokens: double-quoted strings are re-quoted with single quotes, backtick names
    /// become bracket names, and #date# and {guid} literals become text. Umsetzen then turns every
    /// parameter into a positional ?, Baue nests the tokens into bracket groups, and EbeneUmsetzen
    /// rewrites each level with the inner groups first. The first word then picks a special rewrite
    /// for DDL, SELECT … INTO, DELETE or UPDATE … JOIN, and the tree is written back as text into a
    /// JetAnweisung. The steps edit the shared token objects in place, so later ones see earlier
    /// rewrites; for example, DEFAULT Now() is matched as JET_NOW because function renaming ran
    /// first.
    /// </summary>
    internal enum TokArt { Leer, Text, Name, Klammername, Zahl, Param, Op, Auf, Zu, Komma, Semikolon, Punkt }

    internal sealed class Tok
    {
        public TokArt Art;
        public string Text;
        public Tok(TokArt art, string text) { Art = art; Text = text; }
        public override string ToString() { return Text; }
    }

    /// <summary>Ein Element einer Ebene: ein Token oder eine Klammergruppe "( ... )".</summary>
    internal sealed class Knoten
    {
        public Tok T;
        public List<Knoten> Kinder;   // nur bei Gruppen
        public bool IstGruppe { get { return Kinder != null; } }
        public Knoten(Tok t) { T = t; }
        public static Knoten Gruppe(List<Knoten> kinder) { return new Knoten(new Tok(TokArt.Auf, "(")) { Kinder = kinder }; }
        public static Knoten Wort(string s) { return new Knoten(new Tok(TokArt.Name, s)); }
        public static Knoten Leer() { return new Knoten(new Tok(TokArt.Leer, " ")); }
        public bool IstWort(string w) { return !IstGruppe && T.Art == TokArt.Name && string.Equals(T.Text, w, StringComparison.OrdinalIgnoreCase); }
        public bool IstOp(string o) { return !IstGruppe && T.Art == TokArt.Op && T.Text == o; }
        public bool IstLeer { get { return !IstGruppe && T.Art == TokArt.Leer; } }
        public bool IstBezeichner { get { return !IstGruppe && (T.Art == TokArt.Name || T.Art == TokArt.Klammername); } }
        public override string ToString() { var sb = new StringBuilder(); JetSql.Schreibe(this, sb); return sb.ToString(); }
    }

    /// <summary>Ergebnis der Umsetzung einer Jet-Anweisung.</summary>
    internal sealed class JetAnweisung
    {
        /// <summary>SQLite-Anweisungen in Reihenfolge; die mit Index Haupt liefert Reader bzw. Anzahl.</summary>
        public List<string> Anweisungen = new List<string>();
        public int Haupt;
        /// <summary>Anzahl der Parameter (? und @name) in Reihenfolge.</summary>
        public int ParameterAnzahl;
        /// <summary>Dateien aus "IN 'x.mdb'" bzw. "[;DATABASE=x]": Alias → Pfad.</summary>
        public Dictionary<string, string> Anhaenge = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>SELECT … INTO: Zieltabelle und die Abfrage ohne INTO (wird beim Ausführen angelegt).</summary>
        public string SelectIntoZiel;
        public string SelectIntoAbfrage;
        /// <summary>Art der Anweisung (erstes Wort), für die Jet-Fehlertexte.</summary>
        public string Verb = "";
        public string Tabelle;
        /// <summary>CREATE VIEW/PROCEDURE name AS …: die Abfrage als Jet-SQL (JetAbfragen legt sie bei Bedarf als gespeicherte Abfrage ab).</summary>
        public string Abfrage;
    }

    internal static class JetSql
    {
        /// <summary>Jet-Funktionen, die unter dem Namen JET_&lt;NAME&gt; als SQLite-Funktion angemeldet werden.</summary>
        internal static readonly HashSet<string> Funktionen = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "IIF", "NZ", "ISNULL", "MID", "LEFT", "RIGHT", "LEN", "INSTR", "INSTRREV", "UCASE", "LCASE", "FORMAT",
            "CSTR", "CLNG", "CINT", "CDBL", "CSNG", "CCUR", "CDATE", "CBOOL", "CBYTE", "CVAR", "CDEC", "VAL", "STR",
            "YEAR", "MONTH", "DAY", "HOUR", "MINUTE", "SECOND", "WEEKDAY", "DATEADD", "DATEDIFF", "DATEPART",
            "DATESERIAL", "TIMESERIAL", "DATEVALUE", "TIMEVALUE", "NOW", "DATE", "TIME", "INT", "FIX", "SGN", "SQR",
            "CHR", "CHRW", "ASC", "ASCW", "SPACE", "STRING", "STRCOMP", "SWITCH", "CHOOSE", "ISNUMERIC", "ISDATE",
            "FIRST", "LAST", "STDEV", "STDEVP", "VAR", "VARP", "STRREVERSE", "MONTHNAME", "WEEKDAYNAME", "GENGUID",
        };

        static readonly HashSet<string> KonkatGrenzen = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "AS", "ON", "THEN", "ELSE", "WHEN", "CASE", "END", "ORDER",
            "GROUP", "BY", "HAVING", "UNION", "LIKE", "IS", "IN", "BETWEEN", "SET", "VALUES", "INTO", "JOIN", "ASC",
            "DESC", "ALL", "DISTINCT", "LIMIT", "EXISTS", "INNER", "LEFT", "RIGHT", "OUTER", "XOR", "EQV",
        };

        static readonly HashSet<string> VergleichsOps = new HashSet<string> { "=", "<>", "<", ">", "<=", ">=", "!=", "==" };

        #region Zerlegen

        internal static List<Tok> Zerlege(string sql)
        {
            var l = new List<Tok>();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                int s = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(sql[i])) i++;
                    l.Add(new Tok(TokArt.Leer, sql.Substring(s, i - s)));
                }
                else if (c == '\'' || c == '"')
                {
                    // Jet nimmt ' und " als Zeichenkettenbegrenzer; verdoppeltes Zeichen steht für sich selbst.
                    var sb = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (sql[i] == c)
                        {
                            if (i + 1 < n && sql[i + 1] == c) { sb.Append(c); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(sql[i++]);
                    }
                    l.Add(new Tok(TokArt.Text, Literal(sb.ToString())));
                }
                else if (c == '[')
                {
                    int e = sql.IndexOf(']', i + 1);
                    if (e < 0) e = n - 1;
                    // "]]" im Namen (DB.Felder verdoppelt ein "]")
                    while (e + 1 < n && sql[e + 1] == ']') { e = sql.IndexOf(']', e + 2); if (e < 0) { e = n - 1; break; } }
                    i = e + 1;
                    l.Add(new Tok(TokArt.Klammername, sql.Substring(s, i - s)));
                }
                else if (c == '`')
                {
                    int e = sql.IndexOf('`', i + 1);
                    if (e < 0) e = n - 1;
                    i = e + 1;
                    l.Add(new Tok(TokArt.Klammername, "[" + sql.Substring(s + 1, i - s - 2).Replace("]", "]]") + "]"));
                }
                else if (c == '{' && GuidLiteral(sql, i, out int guidEnde, out string guid))
                {
                    i = guidEnde;
                    l.Add(new Tok(TokArt.Text, Literal(guid)));
                }
                else if (c == '#' && DatumsLiteral(sql, i, out int ende, out string datum))
                {
                    i = ende;
                    l.Add(new Tok(TokArt.Text, Literal(datum)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '.')) 
                    {
                        if ((sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (sql[i + 1] == '+' || sql[i + 1] == '-')) i++;
                        i++;
                    }
                    l.Add(new Tok(TokArt.Zahl, sql.Substring(s, i - s)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '$')
                {
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '$')) i++;
                    l.Add(new Tok(TokArt.Name, sql.Substring(s, i - s)));
                }
                else if (c == '@' && i + 1 < n && sql[i + 1] == '@')
                {
                    i += 2;
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_')) i++;
                    l.Add(new Tok(TokArt.Name, sql.Substring(s, i - s)));
                }
                else if (c == '?' || ((c == '@' || c == ':') && i + 1 < n && (char.IsLetter(sql[i + 1]) || sql[i + 1] == '_')))
                {
                    i++;
                    if (c != '?') while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_')) i++;
                    l.Add(new Tok(TokArt.Param, sql.Substring(s, i - s)));
                }
                else if (c == '(') { i++; l.Add(new Tok(TokArt.Auf, "(")); }
                else if (c == ')') { i++; l.Add(new Tok(TokArt.Zu, ")")); }
                else if (c == ',') { i++; l.Add(new Tok(TokArt.Komma, ",")); }
                else if (c == ';') { i++; l.Add(new Tok(TokArt.Semikolon, ";")); }
                else if (c == '.') { i++; l.Add(new Tok(TokArt.Punkt, ".")); }
                else
                {
                    i++;
                    if (i < n)
                    {
                        string zwei = sql.Substring(s, 2);
                        if (zwei == "<>" || zwei == "<=" || zwei == ">=" || zwei == "!=" || zwei == "||" || zwei == "==") i++;
                    }
                    l.Add(new Tok(TokArt.Op, sql.Substring(s, i - s)));
                }
            }
            return l;
        }

        internal static string Literal(string s)
        {
            return "'" + s.Replace("'", "''") + "'";
        }

        static readonly System.Text.RegularExpressions.Regex GuidMuster = new System.Text.RegularExpressions.Regex(
            @"\G\{\s*(?:guid\s*\{\s*([0-9A-Fa-f]{8}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{12})\s*\}\s*|([0-9A-Fa-f]{8}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{12})\s*)\}",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>GUID-Literal {xxxxxxxx-…} oder {guid {…}} als Text, in der Form, in der GUIDs abgelegt werden ("{…}", groß).</summary>
        static bool GuidLiteral(string sql, int i, out int ende, out string guid)
        {
            var m = GuidMuster.Match(sql, i);
            ende = i + m.Length;
            guid = m.Success ? "{" + (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToUpperInvariant() + "}" : null;
            return m.Success;
        }

        /// <summary>#Datum# (Jet: amerikanisch M/d/yyyy oder ISO yyyy-mm-dd, wahlweise mit Uhrzeit).</summary>
        static bool DatumsLiteral(string sql, int i, out int ende, out string datum)
        {
            ende = i; datum = null;
            int e = sql.IndexOf('#', i + 1);
            if (e < 0 || e - i > 40) return false;
            string inhalt = sql.Substring(i + 1, e - i - 1).Trim();
            if (inhalt.Length == 0 || !char.IsDigit(inhalt[0])) return false;
            foreach (char ch in inhalt)
            {
                if (!(char.IsDigit(ch) || ch == '/' || ch == '-' || ch == '.' || ch == ':' || ch == ' ' || "APMapm".IndexOf(ch) >= 0)) return false;
            }
            DateTime d;
            string[] us = { "M/d/yyyy", "M/d/yyyy H:m:s", "M/d/yyyy H:m", "M/d/yyyy h:m:s tt", "M/d/yyyy h:m tt", "M/d/yy",
                            "yyyy-M-d", "yyyy-M-d H:m:s", "yyyy-M-d H:m", "yyyy/M/d", "yyyy/M/d H:m:s", "d.M.yyyy", "d.M.yyyy H:m:s", "H:m:s", "H:m" };
            if (!DateTime.TryParseExact(inhalt, us, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out d))
            {
                return false;
            }
            if (d.Year == 1 && d.Month == 1 && d.Day == 1) d = new DateTime(1899, 12, 30) + d.TimeOfDay;
            datum = JetWerte.DatumText(d);
            ende = e + 1;
            return true;
        }

        internal static List<Knoten> Baue(List<Tok> toks)
        {
            int i = 0;
            return BaueEbene(toks, ref i);
        }

        static List<Knoten> BaueEbene(List<Tok> toks, ref int i)
        {
            var l = new List<Knoten>();
            while (i < toks.Count)
            {
                var t = toks[i++];
                if (t.Art == TokArt.Auf)
                {
                    var kinder = BaueEbene(toks, ref i);
                    l.Add(new Knoten(t) { Kinder = kinder });
                }
                else if (t.Art == TokArt.Zu)
                {
                    return l;
                }
                else
                {
                    l.Add(new Knoten(t));
                }
            }
            return l;
        }

        internal static void Schreibe(Knoten k, StringBuilder sb)
        {
            if (k.IstGruppe)
            {
                sb.Append('(');
                foreach (var x in k.Kinder) Schreibe(x, sb);
                sb.Append(')');
            }
            else
            {
                sb.Append(k.T.Text);
            }
        }

        internal static string Schreibe(List<Knoten> l)
        {
            var sb = new StringBuilder();
            foreach (var k in l) Schreibe(k, sb);
            return sb.ToString();
        }

        #endregion

        #region Umsetzen

        /// <summary>Setzt eine Jet-Anweisung um. anhangNamen vergibt Aliasnamen für eingebundene Dateien.</summary>
        internal static JetAnweisung Umsetzen(string sql, Func<string, string> anhangAlias)
        {
            var erg = new JetAnweisung();
            var toks = Zerlege(sql ?? string.Empty);

            // Parameter: Jet bindet nach Position, auch @name.
            foreach (var t in toks)
            {
                if (t.Art == TokArt.Param)
                {
                    t.Text = "?";
                    erg.ParameterAnzahl++;
                }
            }

            var ebene = Baue(toks);
            EbeneUmsetzen(ebene, erg, anhangAlias);

            var erste = ErstesWort(ebene);
            erg.Verb = erste == null ? "" : erste.T.Text.ToUpperInvariant();

            // Anweisungen, die Jet anders schreibt als SQLite (DDL, SELECT … INTO)
            switch (erg.Verb)
            {
                case "CREATE":
                    CreateUmsetzen(ebene, erg);
                    var abfrage = System.Text.RegularExpressions.Regex.Match(sql, @"^\s*CREATE\s+(?:VIEW|PROCEDURE)\s+(?:`[^`]*`|\[[^\]]*\]|[\w$]+)\s+AS\s+(.*)$",
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
                    if (abfrage.Success) erg.Abfrage = abfrage.Groups[1].Value;
                    return erg;
                case "ALTER":
                    AlterUmsetzen(ebene, erg);
                    return erg;
                case "DROP":
                    DropUmsetzen(ebene, erg);
                    return erg;
                case "SELECT":
                    if (SelectIntoUmsetzen(ebene, erg)) return erg;
                    break;
                case "DELETE":
                    DeleteUmsetzen(ebene);
                    break;
                case "UPDATE":
                    UpdateJoinUmsetzen(ebene);
                    break;
            }
            erg.Tabelle = ZielTabelle(ebene, erg.Verb);
            erg.Anweisungen.Add(Schreibe(ebene));
            return erg;
        }

        static Knoten ErstesWort(List<Knoten> l)
        {
            foreach (var k in l)
            {
                if (k.IstLeer) continue;
                if (k.IstGruppe) return ErstesWort(k.Kinder);
                return k.T.Art == TokArt.Name ? k : null;
            }
            return null;
        }

        /// <summary>Index des nächsten nicht leeren Elements ab i (oder -1).</summary>
        static int Naechstes(List<Knoten> l, int i)
        {
            for (; i < l.Count; i++) if (!l[i].IstLeer) return i;
            return -1;
        }

        static int Vorheriges(List<Knoten> l, int i)
        {
            for (; i >= 0; i--) if (!l[i].IstLeer) return i;
            return -1;
        }

        static string ZielTabelle(List<Knoten> l, string verb)
        {
            int i = Naechstes(l, 0);
            if (i < 0) return null;
            string nach = verb == "INSERT" ? "INTO" : verb == "DELETE" ? "FROM" : verb == "UPDATE" ? null : null;
            int j = Naechstes(l, i + 1);
            if (nach != null)
            {
                while (j >= 0 && !l[j].IstWort(nach)) j = Naechstes(l, j + 1);
                if (j >= 0) j = Naechstes(l, j + 1);
            }
            return j >= 0 && l[j].IstBezeichner ? Entklammern(l[j].T.Text) : null;
        }

        internal static string Entklammern(string name)
        {
            if (name == null) return null;
            if (name.StartsWith("[") && name.EndsWith("]")) return name.Substring(1, name.Length - 2).Replace("]]", "]");
            return name;
        }

        /// <summary>Ausdrücke einer Ebene (rekursiv): Literale, Funktionen, &amp;, TOP, IN 'datei'.</summary>
        static void EbeneUmsetzen(List<Knoten> l, JetAnweisung erg, Func<string, string> anhangAlias)
        {
            foreach (var k in l)
            {
                if (k.IstGruppe) EbeneUmsetzen(k.Kinder, erg, anhangAlias);
            }

            for (int i = 0; i < l.Count; i++)
            {
                var k = l[i];
                if (k.IstGruppe) continue;
                var t = k.T;
                int nx = Naechstes(l, i + 1);
                int vor = Vorheriges(l, i - 1);
                bool nachPunkt = vor >= 0 && !l[vor].IstGruppe && l[vor].T.Art == TokArt.Punkt;
                bool vorPunkt = nx >= 0 && !l[nx].IstGruppe && l[nx].T.Art == TokArt.Punkt;
                bool funktionsAufruf = nx >= 0 && l[nx].IstGruppe;

                if (t.Art == TokArt.Name && !nachPunkt && !vorPunkt)
                {
                    string w = t.Text.ToUpperInvariant();
                    // Left$, Mid$, Format$ … sind dieselben Funktionen mit Text als Ergebnis
                    if (funktionsAufruf && w.Length > 1 && w.EndsWith("$") && Funktionen.Contains(w.TrimEnd('$'))) w = w.TrimEnd('$');
                    if (funktionsAufruf && Funktionen.Contains(w))
                    {
                        t.Text = "JET_" + w;
                        // Leerraum zwischen Name und Klammer entfernen (JET_LEFT (x) ist auch in SQLite gültig)
                        continue;
                    }
                    switch (w)
                    {
                        case "TRUE": t.Text = "-1"; t.Art = TokArt.Zahl; break;
                        case "FALSE": t.Text = "0"; t.Art = TokArt.Zahl; break;
                        case "YES": if (vor >= 0 && (l[vor].IstOp("=") || l[vor].IstOp("<>"))) { t.Text = "-1"; t.Art = TokArt.Zahl; } break;
                        case "NOW": if (!funktionsAufruf) t.Text = "JET_NOW()"; break;
                        case "MOD": t.Text = "%"; t.Art = TokArt.Op; break;
                        // In Jet, DISTINCTROW leaves out rows that repeat whole records of the
                        // underlying tables; here the keyword is simply removed, so such duplicate
                        // rows stay in the result.
                        case "DISTINCTROW": t.Text = ""; t.Art = TokArt.Leer; break;
                        case "@@IDENTITY": t.Text = "last_insert_rowid()"; break;
                    }
                }
                else if (t.Art == TokArt.Op && t.Text == "\\")
                {
                    t.Text = "/";
                }
                else if (t.Art == TokArt.Klammername && t.Text.StartsWith("['") && t.Text.EndsWith("$']"))
                {
                    // Excel-Blatt, wie GetOleDbSchemaTable es nennt: ['Blatt 1$'] = [Blatt 1$]
                    t.Text = "[" + t.Text.Substring(2, t.Text.Length - 4) + "]";
                }
            }

            InKlauselUmsetzen(l, erg, anhangAlias);
            TopUmsetzen(l);
            PlusMinusUmsetzen(l);
            KonkatUmsetzen(l);
        }

        /// <summary>"tabelle IN 'x.mdb'" und "[;DATABASE=x].tabelle": andere Datei als Alias einbinden.</summary>
        static void InKlauselUmsetzen(List<Knoten> l, JetAnweisung erg, Func<string, string> anhangAlias)
        {
            for (int i = 0; i < l.Count; i++)
            {
                var k = l[i];
                if (k.IstWort("IN"))
                {
                    int p = Naechstes(l, i + 1);
                    if (p < 0 || l[p].IstGruppe || l[p].T.Art != TokArt.Text) continue;
                    string pfad = TextWert(l[p].T.Text);
                    int ende = p;
                    // IN '' [MS Access;DATABASE=x] bzw. IN '' [;DATABASE=x]
                    int q = Naechstes(l, p + 1);
                    if (q >= 0 && !l[q].IstGruppe && l[q].T.Art == TokArt.Klammername && l[q].T.Text.IndexOf("DATABASE=", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        pfad = DatenbankAusKlammer(l[q].T.Text);
                        ende = q;
                    }
                    int v = Vorheriges(l, i - 1);
                    if (v < 0 || !l[v].IstBezeichner || string.IsNullOrEmpty(pfad)) continue;
                    // "FROM t AS a IN 'x'" bzw. "FROM t a IN 'x'": die Tabelle steht vor dem Alias
                    int vv = Vorheriges(l, v - 1);
                    if (vv >= 0 && l[vv].IstWort("AS")) v = Vorheriges(l, vv - 1);
                    else if (vv >= 0 && l[vv].IstBezeichner && !KonkatGrenzen.Contains(l[vv].T.Text) && !l[vv].IstWort("TABLE") && !l[vv].IstWort("UPDATE")) v = vv;
                    if (v < 0 || !l[v].IstBezeichner) continue;
                    string alias = anhangAlias(pfad);
                    erg.Anhaenge[alias] = pfad;
                    l[v].T.Text = alias + "." + l[v].T.Text;
                    for (int j = i; j <= ende; j++) { l[j].T.Text = ""; l[j].T.Art = TokArt.Leer; }
                }
                else if (!k.IstGruppe && k.T.Art == TokArt.Klammername && k.T.Text.IndexOf("DATABASE=", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    int p = Naechstes(l, i + 1);
                    if (p < 0 || l[p].IstGruppe || l[p].T.Art != TokArt.Punkt) continue;
                    string pfad = DatenbankAusKlammer(k.T.Text);
                    string alias = anhangAlias(pfad);
                    erg.Anhaenge[alias] = pfad;
                    k.T.Text = alias;
                    k.T.Art = TokArt.Name;
                }
            }
        }

        static string DatenbankAusKlammer(string klammer)
        {
            string inhalt = Entklammern(klammer);
            foreach (var teil in inhalt.Split(';'))
            {
                int g = teil.IndexOf('=');
                if (g > 0 && teil.Substring(0, g).Trim().Equals("DATABASE", StringComparison.OrdinalIgnoreCase)) return teil.Substring(g + 1).Trim();
            }
            return null;
        }

        internal static string TextWert(string literal)
        {
            if (literal.Length >= 2 && literal[0] == '\'') return literal.Substring(1, literal.Length - 2).Replace("''", "'");
            return literal;
        }

        /// <summary>SELECT [DISTINCT] TOP n [PERCENT] … → SELECT [DISTINCT] … LIMIT n (am Ende der Ebene bzw. der Anweisung).</summary>
        static void TopUmsetzen(List<Knoten> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (!l[i].IstWort("SELECT")) continue;
                int j = Naechstes(l, i + 1);
                if (j >= 0 && (l[j].IstWort("DISTINCT") || l[j].IstWort("ALL"))) j = Naechstes(l, j + 1);
                if (j < 0 || !l[j].IstWort("TOP")) continue;
                int z = Naechstes(l, j + 1);
                if (z < 0 || l[z].IstGruppe || l[z].T.Art != TokArt.Zahl) continue;
                string anzahl = l[z].T.Text;
                int ende = z;
                int p = Naechstes(l, z + 1);
                // PERCENT is blanked together with TOP, so TOP 10 PERCENT yields 10 rows here,
                // whereas Jet returns ten percent of the rows; LIMIT also stops at exactly n rows,
                // while Jet's TOP also returns further rows that tie with the last one in the
                // ORDER BY.
                if (p >= 0 && l[p].IstWort("PERCENT")) ende = p;
                for (int x = j; x <= ende; x++) { l[x].T = new Tok(TokArt.Leer, x == j ? "" : " "); }
                // Ende der Anweisung: nächstes ";" auf dieser Ebene oder Ebenenende
                int s = i + 1;
                while (s < l.Count && !(!l[s].IstGruppe && l[s].T.Art == TokArt.Semikolon)) s++;
                int letzt = Vorheriges(l, s - 1);
                l.InsertRange(letzt + 1, new[] { Knoten.Leer(), Knoten.Wort("LIMIT"), Knoten.Leer(), new Knoten(new Tok(TokArt.Zahl, anzahl)) });
            }
        }

        /// <summary>a &amp; b &amp; c → JET_CONCAT(a, b, c): Jet verknüpft Null wie eine leere Zeichenkette.</summary>
        static void KonkatUmsetzen(List<Knoten> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (!l[i].IstOp("&")) continue;
                // linke Grenze
                int anfang = i - 1;
                while (anfang >= 0 && !IstKonkatGrenze(l[anfang])) anfang--;
                anfang++;
                // rechte Grenze über die ganze Kette
                int ende = i + 1;
                var teile = new List<List<Knoten>>();
                var aktuell = new List<Knoten>(l.GetRange(anfang, i - anfang));
                teile.Add(aktuell);
                aktuell = new List<Knoten>();
                while (ende < l.Count && !IstKonkatGrenze(l[ende]))
                {
                    if (l[ende].IstOp("&")) { teile.Add(aktuell); aktuell = new List<Knoten>(); }
                    else aktuell.Add(l[ende]);
                    ende++;
                }
                teile.Add(aktuell);
                // führenden/folgenden Leerraum außen lassen
                var kinder = new List<Knoten>();
                for (int t = 0; t < teile.Count; t++)
                {
                    if (t > 0) kinder.Add(new Knoten(new Tok(TokArt.Komma, ", ")));
                    kinder.AddRange(Beschnitten(teile[t]));
                }
                var ersatz = new List<Knoten>();
                var vorn = teile[0].TakeWhile(x => x.IstLeer).ToList();
                var hinten = teile[teile.Count - 1].AsEnumerable().Reverse().TakeWhile(x => x.IstLeer).Reverse().ToList();
                ersatz.AddRange(vorn);
                ersatz.Add(Knoten.Wort("JET_CONCAT"));
                ersatz.Add(Knoten.Gruppe(kinder));
                ersatz.AddRange(hinten);
                l.RemoveRange(anfang, ende - anfang);
                l.InsertRange(anfang, ersatz);
                i = anfang + ersatz.Count - 1;
            }
        }

        /// <summary>Ist k ein Operand (kein Operator, keine Grenze)? Danach ist + bzw. - zweistellig.</summary>
        static bool IstOperand(Knoten k)
        {
            if (k.IstGruppe) return true;
            switch (k.T.Art)
            {
                case TokArt.Name:
                    return !KonkatGrenzen.Contains(k.T.Text);
                case TokArt.Klammername:
                case TokArt.Zahl:
                case TokArt.Text:
                case TokArt.Param:
                    return true;
                default:
                    return false;
            }
        }

        static bool IstPlusMinus(List<Knoten> l, int i)
        {
            if (!(l[i].IstOp("+") || l[i].IstOp("-"))) return false;
            int v = Vorheriges(l, i - 1);
            return v >= 0 && IstOperand(l[v]);
        }

        static bool IstPlusMinusGrenze(Knoten k)
        {
            return IstKonkatGrenze(k) || k.IstOp("&") || k.IstOp("||");
        }

        /// <summary>a + b - c → JET_MINUS(JET_PLUS(a, b), c): Jet rechnet mit Datum (+ Tage), verkettet Texte mit + und
        /// rechnet sonst wie SQLite.</summary>
        static void PlusMinusUmsetzen(List<Knoten> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (!IstPlusMinus(l, i)) continue;
                int anfang = i - 1;
                while (anfang >= 0 && !IstPlusMinusGrenze(l[anfang])) anfang--;
                anfang++;
                var operanden = new List<List<Knoten>> { l.GetRange(anfang, i - anfang) };
                var ops = new List<string>();
                int ende = i;
                var aktuell = (List<Knoten>)null;
                while (ende < l.Count && !IstPlusMinusGrenze(l[ende]))
                {
                    if (IstPlusMinus(l, ende))
                    {
                        if (aktuell != null) operanden.Add(aktuell);
                        ops.Add(l[ende].T.Text);
                        aktuell = new List<Knoten>();
                    }
                    else aktuell.Add(l[ende]);
                    ende++;
                }
                operanden.Add(aktuell);
                if (operanden.Any(o => Beschnitten(o).Count == 0)) continue;
                Knoten ausdruck = null;
                var vorn = operanden[0].TakeWhile(x => x.IstLeer).ToList();
                var letzter = operanden[operanden.Count - 1];
                var hinten = letzter.AsEnumerable().Reverse().TakeWhile(x => x.IstLeer).Reverse().ToList();
                List<Knoten> links = Beschnitten(operanden[0]);
                for (int o = 0; o < ops.Count; o++)
                {
                    var kinder = new List<Knoten>();
                    kinder.AddRange(links);
                    kinder.Add(new Knoten(new Tok(TokArt.Komma, ", ")));
                    kinder.AddRange(Beschnitten(operanden[o + 1]));
                    ausdruck = Knoten.Gruppe(kinder);
                    links = new List<Knoten> { Knoten.Wort(ops[o] == "+" ? "JET_PLUS" : "JET_MINUS"), ausdruck };
                }
                var ersatz = new List<Knoten>();
                ersatz.AddRange(vorn);
                ersatz.AddRange(links);
                ersatz.AddRange(hinten);
                l.RemoveRange(anfang, ende - anfang);
                l.InsertRange(anfang, ersatz);
                i = anfang + ersatz.Count - 1;
            }
        }

        static List<Knoten> Beschnitten(List<Knoten> l)
        {
            int a = 0, e = l.Count;
            while (a < e && l[a].IstLeer) a++;
            while (e > a && l[e - 1].IstLeer) e--;
            return l.GetRange(a, e - a);
        }

        static bool IstKonkatGrenze(Knoten k)
        {
            if (k.IstGruppe) return false;
            switch (k.T.Art)
            {
                case TokArt.Komma:
                case TokArt.Semikolon:
                    return true;
                case TokArt.Op:
                    return VergleichsOps.Contains(k.T.Text);
                case TokArt.Name:
                    return KonkatGrenzen.Contains(k.T.Text);
                default:
                    return false;
            }
        }

        static void DeleteUmsetzen(List<Knoten> l)
        {
            // DELETE * FROM t / DELETE t.* FROM t → DELETE FROM t
            int i = Naechstes(l, 0);
            int j = Naechstes(l, i + 1);
            int from = j;
            while (from >= 0 && !l[from].IstWort("FROM")) from = Naechstes(l, from + 1);
            if (from < 0) return;
            for (int x = i + 1; x < from; x++) { l[x].T = new Tok(TokArt.Leer, " "); l[x].Kinder = null; }
        }

        /// <summary>UPDATE a INNER JOIN b ON bed SET … WHERE w → UPDATE a SET … FROM b WHERE bed AND (w)
        /// (Ziel ist die Tabelle, deren Spalten SET ändert).</summary>
        static void UpdateJoinUmsetzen(List<Knoten> l)
        {
            int i = Naechstes(l, 0);
            int set = -1, join = -1;
            for (int x = i + 1; x < l.Count; x++)
            {
                if (join < 0 && l[x].IstWort("JOIN")) join = x;
                if (l[x].IstWort("SET")) { set = x; break; }
            }
            if (join < 0 || set < 0) return;
            int on = -1;
            for (int x = join; x < set; x++) if (l[x].IstWort("ON")) { on = x; break; }
            if (on < 0) return;
            // erste Tabelle: zwischen UPDATE und INNER/LEFT/RIGHT
            int art = join;
            while (art > i && !(l[art].IstWort("INNER") || l[art].IstWort("LEFT") || l[art].IstWort("RIGHT"))) art--;
            if (art <= i) art = join;
            var ersteTab = Beschnitten(l.GetRange(i + 1, art - i - 1));
            var zweiteTab = Beschnitten(l.GetRange(join + 1, on - join - 1));
            var bedingung = l.GetRange(on + 1, set - on - 1);
            int where = -1;
            for (int x = set; x < l.Count; x++) if (l[x].IstWort("WHERE")) { where = x; break; }
            var setTeil = l.GetRange(set, (where < 0 ? l.Count : where) - set);
            // SQLite erlaubt in SET keine qualifizierten Spalten: "a.x =" → "x ="; der Qualifizierer bestimmt das Ziel
            string qualifizierer = null;
            for (int x = 0; x + 2 < setTeil.Count; x++)
            {
                if (setTeil[x].IstBezeichner && !setTeil[x + 1].IstGruppe && setTeil[x + 1].T.Art == TokArt.Punkt && setTeil[x + 2].IstBezeichner)
                {
                    int vor = Vorheriges(setTeil, x - 1);
                    if (vor >= 0 && (setTeil[vor].IstWort("SET") || (!setTeil[vor].IstGruppe && setTeil[vor].T.Art == TokArt.Komma)))
                    {
                        if (qualifizierer == null) qualifizierer = Entklammern(setTeil[x].T.Text);
                        setTeil[x].T = new Tok(TokArt.Leer, "");
                        setTeil[x + 1].T = new Tok(TokArt.Leer, "");
                    }
                }
            }
            var ziel = ersteTab;
            var quelle = zweiteTab;
            if (qualifizierer != null && TabellenNamen(zweiteTab).Contains(qualifizierer, StringComparer.OrdinalIgnoreCase)
                && !TabellenNamen(ersteTab).Contains(qualifizierer, StringComparer.OrdinalIgnoreCase))
            {
                ziel = zweiteTab;
                quelle = ersteTab;
            }
            var neu = new List<Knoten>();
            neu.Add(Knoten.Wort("UPDATE "));
            neu.AddRange(ziel);
            neu.Add(Knoten.Leer());
            neu.AddRange(setTeil);
            neu.Add(Knoten.Wort(" FROM "));
            neu.AddRange(quelle);
            neu.Add(Knoten.Wort(" WHERE ("));
            neu.AddRange(bedingung);
            neu.Add(Knoten.Wort(")"));
            if (where >= 0)
            {
                neu.Add(Knoten.Wort(" AND ("));
                neu.AddRange(l.GetRange(where + 1, l.Count - where - 1));
                neu.Add(Knoten.Wort(")"));
            }
            l.Clear();
            l.AddRange(neu);
        }

        /// <summary>Name und Alias einer Tabellenangabe "t [AS] a".</summary>
        static List<string> TabellenNamen(List<Knoten> l)
        {
            return l.Where(k => k.IstBezeichner && !k.IstWort("AS")).Select(k => Entklammern(k.T.Text)).ToList();
        }

        static bool SelectIntoUmsetzen(List<Knoten> l, JetAnweisung erg)
        {
            int into = -1, from = -1;
            for (int x = 0; x < l.Count; x++)
            {
                if (l[x].IstWort("FROM")) { from = x; break; }
                if (l[x].IstWort("INTO")) into = x;
            }
            if (into < 0) return false;
            int ende = into + 1;
            var ziel = new StringBuilder();
            int z = Naechstes(l, into + 1);
            while (z >= 0 && (l[z].IstBezeichner || (!l[z].IstGruppe && l[z].T.Art == TokArt.Punkt)))
            {
                ziel.Append(l[z].T.Text);
                ende = z + 1;
                if (z + 1 < l.Count && l[z + 1].IstLeer) break;
                z = z + 1;
            }
            erg.SelectIntoZiel = ziel.ToString();
            var rest = new List<Knoten>(l);
            rest.RemoveRange(into, ende - into);
            erg.SelectIntoAbfrage = Schreibe(rest);
            erg.Tabelle = Entklammern(erg.SelectIntoZiel);
            erg.Verb = "SELECTINTO";
            return true;
        }

        #endregion

        #region DDL

        /// <summary>Spaltentyp Jet → SQLite (Deklaration bestimmt Affinität und den .NET-Typ, den System.Data.SQLite liefert).</summary>
        static string SpaltenTyp(string jet, out bool text, out bool zaehler, out bool janein)
        {
            text = zaehler = janein = false;
            switch (jet.ToUpperInvariant())
            {
                case "COUNTER":
                case "AUTOINCREMENT":
                case "IDENTITY":
                    zaehler = true; return "INTEGER";
                case "TEXT":
                case "VARCHAR":
                case "CHAR":
                case "CHARACTER":
                case "STRING":
                case "ALPHANUMERIC":
                case "NVARCHAR":
                case "NCHAR":
                case "VARCHAR2":
                    text = true; return jet.ToUpperInvariant() == "TEXT" ? "TEXT" : "VARCHAR";
                case "MEMO":
                case "LONGTEXT":
                case "LONGCHAR":
                case "NOTE":
                case "NTEXT":
                case "HYPERLINK":
                    text = true; return "LONGTEXT";
                case "LONG":
                case "INT":
                case "INTEGER":
                case "INTEGER4":
                    return "INT";
                case "SHORT":
                case "SMALLINT":
                case "INTEGER2":
                    return "SMALLINT";
                case "BYTE":
                case "TINYINT":
                case "INTEGER1":
                    return "TINYINT";
                case "DOUBLE":
                case "FLOAT":
                case "FLOAT8":
                case "NUMBER":
                case "IEEEDOUBLE":
                    return "DOUBLE";
                case "SINGLE":
                case "REAL":
                case "FLOAT4":
                case "IEEESINGLE":
                    return "SINGLE";
                case "CURRENCY":
                case "MONEY":
                    return "CURRENCY";
                case "DATETIME":
                case "DATE":
                case "TIME":
                case "TIMESTAMP":
                    return "DATETIME";
                case "YESNO":
                case "BIT":
                case "BOOLEAN":
                case "LOGICAL":
                case "LOGICAL1":
                    janein = true; return "BIT";
                case "GUID":
                case "UNIQUEIDENTIFIER":
                    text = true; return "GUID";
                case "LONGBINARY":
                case "OLEOBJECT":
                case "GENERAL":
                case "IMAGE":
                case "BINARY":
                case "VARBINARY":
                    return "BLOB";
                case "DECIMAL":
                case "NUMERIC":
                case "DEC":
                    return "DECIMAL";
                default:
                    return null;
            }
        }

        /// <summary>Neue GUID in der Form "{XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}", nur mit SQLite-Mitteln.</summary>
        const string GuidAusdruck = "('{' || upper(hex(randomblob(4))) || '-' || upper(hex(randomblob(2))) || '-4' || substr(upper(hex(randomblob(2))), 2) || '-' || substr('89AB', 1 + (abs(random()) % 4), 1) || substr(upper(hex(randomblob(2))), 2) || '-' || upper(hex(randomblob(6))) || '}')";

        sealed class SpaltenDef
        {
            public string Name;
            public string Sql;
            public bool Zaehler;
            public bool JaNein;
            public bool Guid;
            public bool IstPk;
            public bool Eindeutig;
        }

        /// <summary>Eine Spaltendefinition "name typ[(n)] [Zusätze]" umsetzen.</summary>
        static SpaltenDef SpalteUmsetzen(List<Knoten> teile, bool fuerAlter)
        {
            var b = Beschnitten(teile);
            if (b.Count == 0 || !b[0].IstBezeichner) return null;
            var def = new SpaltenDef { Name = Entklammern(b[0].T.Text) };
            int t = Naechstes(b, 1);
            if (t < 0 || !b[t].IstBezeichner) { def.Sql = Schreibe(b); return def; }
            string typ = SpaltenTyp(b[t].T.Text, out bool text, out bool zaehler, out bool janein);
            if (typ == null) { def.Sql = Schreibe(b); return def; }
            def.Zaehler = zaehler;
            def.JaNein = janein;
            def.Guid = typ == "GUID";
            var sb = new StringBuilder();
            sb.Append(b[0].T.Text).Append(' ');
            int typPos = sb.Length;
            sb.Append(typ);
            int rest = t + 1;
            int g = Naechstes(b, rest);
            if (g >= 0 && b[g].IstGruppe)
            {
                // Länge/Genauigkeit behalten, Startwert/Schritt eines Zählers weglassen
                if (!zaehler) sb.Append(b[g].ToString());
                rest = g + 1;
            }
            // "DOUBLE PRECISION"
            g = Naechstes(b, rest);
            if (g >= 0 && b[g].IstWort("PRECISION")) rest = g + 1;
            var zusatz = new List<Knoten>();
            bool hatDefault = false, hatCollate = false;
            for (int x = rest; x < b.Count; x++)
            {
                var k = b[x];
                // WITH COMPRESSION / WITH COMP (Unicode-Kompression) gibt es in SQLite nicht
                if (k.IstWort("WITH"))
                {
                    int c = Naechstes(b, x + 1);
                    if (c >= 0 && (b[c].IstWort("COMPRESSION") || b[c].IstWort("COMP"))) { x = c; continue; }
                }
                if (k.IstWort("DEFAULT"))
                {
                    hatDefault = true;
                    // SQLite nimmt als Vorgabe nur einen Ausdruck in Klammern; Jet schreibt "DEFAULT Now()" bzw. "DEFAULT GenGUID()"
                    int f = Naechstes(b, x + 1);
                    int fg = f >= 0 ? Naechstes(b, f + 1) : -1;
                    if (f >= 0 && fg >= 0 && !b[f].IstGruppe && b[f].T.Art == TokArt.Name && b[fg].IstGruppe)
                    {
                        string ausdruck;
                        switch (b[f].T.Text.ToUpperInvariant())
                        {
                            case "JET_NOW": ausdruck = "(strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'))"; break;
                            case "JET_DATE": ausdruck = "(strftime('%Y-%m-%d 00:00:00', 'now', 'localtime'))"; break;
                            case "JET_GENGUID": ausdruck = GuidAusdruck; break;
                            default: ausdruck = "(" + b[f].T.Text + b[fg].ToString() + ")"; break;
                        }
                        zusatz.Add(k);
                        zusatz.Add(Knoten.Wort(" " + ausdruck));
                        x = fg;
                        continue;
                    }
                }
                // "<Typ> NOT NULL IDENTITY(n,m)": ein Zähler wie COUNTER (Startwert/Schritt weglassen)
                if (k.IstWort("IDENTITY"))
                {
                    def.Zaehler = true;
                    int ig = Naechstes(b, x + 1);
                    if (ig >= 0 && b[ig].IstGruppe) x = ig;
                    sb.Remove(typPos, typ.Length).Insert(typPos, "INTEGER");
                    typ = "INTEGER";
                    continue;
                }
                if (k.IstWort("COLLATE")) hatCollate = true;
                if (k.IstWort("PRIMARY")) def.IstPk = true;
                if (k.IstWort("UNIQUE")) def.Eindeutig = true;
                zusatz.Add(k);
            }
            if (text && !hatCollate) sb.Append(def.Guid ? " COLLATE JETGUID" : " COLLATE NOCASE");
            // Ein Ja/Nein-Feld ist bei Jet nie Null, sondern Nein (0)
            if (janein && !hatDefault) sb.Append(" DEFAULT 0");
            string z = Schreibe(zusatz).Trim();
            if (fuerAlter)
            {
                // SQLite: ADD COLUMN ohne PRIMARY KEY/UNIQUE und ohne NOT NULL ohne Vorgabewert
                z = System.Text.RegularExpressions.Regex.Replace(z, @"\b(PRIMARY\s+KEY|UNIQUE)\b", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                z = System.Text.RegularExpressions.Regex.Replace(z, @"\bCONSTRAINT\s+(\[[^\]]*\]|\w+)\s*$", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (!hatDefault) z = System.Text.RegularExpressions.Regex.Replace(z, @"\bNOT\s+NULL\b", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            if (z.Length > 0) sb.Append(' ').Append(z);
            def.Sql = sb.ToString();
            return def;
        }

        static List<List<Knoten>> NachKomma(List<Knoten> l)
        {
            var erg = new List<List<Knoten>>();
            var akt = new List<Knoten>();
            foreach (var k in l)
            {
                if (!k.IstGruppe && k.T.Art == TokArt.Komma) { erg.Add(akt); akt = new List<Knoten>(); }
                else akt.Add(k);
            }
            erg.Add(akt);
            return erg;
        }

        static string IndexName(string tabelle, string index)
        {
            return "[" + (Entklammern(tabelle) + "$" + Entklammern(index)).Replace("]", "]]") + "]";
        }

        static string ZaehlerTrigger(string tabelle, string spalte)
        {
            string tab = Entklammern(tabelle);
            string name = "[" + (tab + "$zaehler$" + spalte).Replace("]", "]]") + "]";
            string t = "[" + tab.Replace("]", "]]") + "]";
            string s = "[" + spalte.Replace("]", "]]") + "]";
            // The trigger numbers a new row as the current maximum plus one, so numbers of deleted
            // rows at the top are handed out again; a Jet counter does not reuse them.
            return string.Format("CREATE TRIGGER {0} AFTER INSERT ON {1} FOR EACH ROW WHEN NEW.{2} IS NULL BEGIN UPDATE {1} SET {2} = (SELECT IFNULL(MAX({2}), 0) + 1 FROM {1}) WHERE rowid = NEW.rowid; END", name, t, s);
        }

        /// <summary>Jet legt in einem Ja/Nein-Feld jeden Wert ungleich 0 als -1 ab.</summary>
        static IEnumerable<string> JaNeinTrigger(string tabelle, string spalte)
        {
            string tab = Entklammern(tabelle);
            string t = "[" + tab.Replace("]", "]]") + "]";
            string s = "[" + spalte.Replace("]", "]]") + "]";
            foreach (string art in new[] { "INSERT", "UPDATE OF " + s })
            {
                string name = "[" + (tab + "$janein$" + spalte + "$" + art.Split(' ')[0]).Replace("]", "]]") + "]";
                yield return string.Format("CREATE TRIGGER {0} AFTER {1} ON {2} FOR EACH ROW WHEN NEW.{3} <> 0 AND NEW.{3} <> -1 BEGIN UPDATE {2} SET {3} = -1 WHERE rowid = NEW.rowid; END", name, art, t, s);
            }
        }

        /// <summary>Jet hält in einem GUID-Feld den Wert, nicht den Text: geschrieben als "7a…" oder "{7a…}", steht er als
        /// "{7A…}" da (so liefert ihn auch UCase); verglichen wird mit der Sortierfolge JETGUID.</summary>
        static IEnumerable<string> GuidTrigger(string tabelle, string spalte)
        {
            string tab = Entklammern(tabelle);
            string t = "[" + tab.Replace("]", "]]") + "]";
            string s = "[" + spalte.Replace("]", "]]") + "]";
            foreach (string art in new[] { "INSERT", "UPDATE OF " + s })
            {
                string name = "[" + (tab + "$guid$" + spalte + "$" + art.Split(' ')[0]).Replace("]", "]]") + "]";
                yield return string.Format("CREATE TRIGGER {0} AFTER {1} ON {2} FOR EACH ROW WHEN length(trim(NEW.{3}, '{{}}')) = 36 AND (NEW.{3} COLLATE BINARY) <> ('{{' || upper(trim(NEW.{3}, '{{}}')) || '}}') BEGIN UPDATE {2} SET {3} = '{{' || upper(trim({3}, '{{}}')) || '}}' WHERE rowid = NEW.rowid; END", name, art, t, s);
            }
        }

        static void CreateUmsetzen(List<Knoten> l, JetAnweisung erg)
        {
            int c = Naechstes(l, 0);
            int w = Naechstes(l, c + 1);
            bool unique = false;
            if (w >= 0 && l[w].IstWort("UNIQUE")) { unique = true; w = Naechstes(l, w + 1); }
            if (w >= 0 && l[w].IstWort("TABLE"))
            {
                int n = Naechstes(l, w + 1);
                int g = n >= 0 ? Naechstes(l, n + 1) : -1;
                // Name kann qualifiziert sein (alias.tabelle nach IN 'x.mdb')
                var name = new StringBuilder();
                while (n >= 0 && n < l.Count && !l[n].IstGruppe && (l[n].IstBezeichner || l[n].T.Art == TokArt.Punkt))
                {
                    name.Append(l[n].T.Text);
                    n++;
                }
                g = Naechstes(l, n);
                erg.Tabelle = Entklammern(name.ToString());
                if (g < 0 || !l[g].IstGruppe) { erg.Anweisungen.Add(Schreibe(l)); return; }
                var spalten = new List<string>();
                var defs = new List<SpaltenDef>();
                bool tabellenPk = false;
                string pkSpalte = null, pkKlausel = null;
                foreach (var teil in NachKomma(l[g].Kinder))
                {
                    var b = Beschnitten(teil);
                    if (b.Count == 0) continue;
                    if (b[0].IstWort("CONSTRAINT") || b[0].IstWort("PRIMARY") || b[0].IstWort("UNIQUE") || b[0].IstWort("FOREIGN") || b[0].IstWort("CHECK"))
                    {
                        string s = Schreibe(b);
                        int pk = b.FindIndex(k => k.IstWort("PRIMARY"));
                        if (pk >= 0)
                        {
                            tabellenPk = true;
                            var grp = b.Skip(pk).FirstOrDefault(k => k.IstGruppe);
                            if (grp != null)
                            {
                                var sp = NachKomma(grp.Kinder);
                                if (sp.Count == 1) { pkSpalte = Entklammern(Schreibe(Beschnitten(sp[0]))); pkKlausel = s; }
                            }
                        }
                        spalten.Add(s);
                        continue;
                    }
                    var def = SpalteUmsetzen(teil, false);
                    if (def == null) { spalten.Add(Schreibe(b)); continue; }
                    if (def.IstPk) tabellenPk = true;
                    defs.Add(def);
                    spalten.Add(def.Sql);
                }
                var trigger = new List<string>();
                for (int x = 0; x < defs.Count; x++)
                {
                    var d = defs[x];
                    if (!d.Zaehler) continue;
                    int idx0 = spalten.IndexOf(d.Sql);
                    if (d.IstPk)
                    {
                        // Zähler als Primärschlüssel: AUTOINCREMENT, damit Nummern nicht wieder vergeben werden (und FillSchema AutoIncrement sieht)
                        spalten[idx0] = System.Text.RegularExpressions.Regex.Replace(d.Sql, @"\bPRIMARY\s+KEY\b(?!\s+AUTOINCREMENT)", "PRIMARY KEY AUTOINCREMENT", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        continue;
                    }
                    if (string.Equals(pkSpalte, d.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        // CONSTRAINT pk PRIMARY KEY (zaehler): SQLite kennt AUTOINCREMENT nur an der Spalte
                        spalten.RemoveAll(sp => pkKlausel != null && sp == pkKlausel);
                        spalten[spalten.IndexOf(d.Sql)] = d.Sql + " PRIMARY KEY AUTOINCREMENT";
                        continue;
                    }
                    if (!tabellenPk)
                    {
                        int idx = spalten.IndexOf(d.Sql);
                        spalten[idx] = d.Sql + " PRIMARY KEY AUTOINCREMENT";
                        tabellenPk = true;
                    }
                    else
                    {
                        trigger.Add(ZaehlerTrigger(erg.Tabelle, d.Name));
                    }
                }
                var sb = new StringBuilder();
                sb.Append("CREATE TABLE ").Append(name).Append(" (").Append(string.Join(", ", spalten)).Append(')');
                erg.Anweisungen.Add(sb.ToString());
                erg.Anweisungen.AddRange(trigger);
                foreach (var d in defs.Where(d => d.JaNein)) erg.Anweisungen.AddRange(JaNeinTrigger(erg.Tabelle, d.Name));
                foreach (var d in defs.Where(d => d.Guid)) erg.Anweisungen.AddRange(GuidTrigger(erg.Tabelle, d.Name));
                return;
            }
            if (w >= 0 && l[w].IstWort("INDEX"))
            {
                // CREATE [UNIQUE] INDEX i ON t (spalten) [WITH PRIMARY | DISALLOW NULL | IGNORE NULL]
                int n = Naechstes(l, w + 1);
                int on = Naechstes(l, n + 1);
                int t = Naechstes(l, on + 1);
                int g = Naechstes(l, t + 1);
                if (n < 0 || on < 0 || t < 0 || g < 0 || !l[on].IstWort("ON") || !l[g].IstGruppe) { erg.Anweisungen.Add(Schreibe(l)); return; }
                erg.Tabelle = Entklammern(l[t].T.Text);
                bool primaer = false;
                for (int x = g + 1; x < l.Count; x++) if (l[x].IstWort("PRIMARY")) primaer = true;
                // WITH PRIMARY only makes the index unique, and DISALLOW NULL and IGNORE NULL are
                // dropped: unlike in Jet, the columns still accept Null, and SQLite's unique index
                // lets several Null rows through.
                erg.Anweisungen.Add(string.Format("CREATE {0}INDEX {1} ON {2} {3}", unique || primaer ? "UNIQUE " : "",
                    IndexName(l[t].T.Text, l[n].T.Text), l[t].T.Text, l[g].ToString()));
                return;
            }
            if (w >= 0 && (l[w].IstWort("VIEW") || l[w].IstWort("PROCEDURE")))
            {
                // Eine gespeicherte Abfrage ohne Parameter (CREATE PROCEDURE name AS SELECT …) ist hier eine Sicht
                int n = Naechstes(l, w + 1);
                if (n >= 0) erg.Tabelle = Entklammern(l[n].T.Text);
                l[w].T.Text = "VIEW";
            }
            erg.Anweisungen.Add(Schreibe(l));
        }

        static void AlterUmsetzen(List<Knoten> l, JetAnweisung erg)
        {
            int a = Naechstes(l, 0);
            int w = Naechstes(l, a + 1);
            if (w < 0 || !l[w].IstWort("TABLE")) { erg.Anweisungen.Add(Schreibe(l)); return; }
            int t = Naechstes(l, w + 1);
            int v = Naechstes(l, t + 1);
            if (t < 0 || v < 0) { erg.Anweisungen.Add(Schreibe(l)); return; }
            string tabelle = l[t].T.Text;
            erg.Tabelle = Entklammern(tabelle);
            int o = Naechstes(l, v + 1);
            if (l[v].IstWort("ADD"))
            {
                if (o >= 0 && (l[o].IstWort("CONSTRAINT") || l[o].IstWort("PRIMARY") || l[o].IstWort("UNIQUE") || l[o].IstWort("FOREIGN")))
                {
                    // Primärschlüssel und UNIQUE werden zum eindeutigen Index; Beziehungen (FOREIGN KEY) prüft SQLite nachträglich nicht.
                    string name = "PrimaryKey";
                    int x = o;
                    if (l[o].IstWort("CONSTRAINT")) { int nn = Naechstes(l, o + 1); name = l[nn].T.Text; x = Naechstes(l, nn + 1); }
                    if (x >= 0 && (l[x].IstWort("PRIMARY") || l[x].IstWort("UNIQUE")))
                    {
                        var grp = l.Skip(x).FirstOrDefault(k => k.IstGruppe);
                        // A primary key added this way becomes only a unique index, so its columns
                        // still accept Null (several Null rows, as SQLite's unique index allows),
                        // whereas Jet rejects Null in a primary key column.
                        if (grp != null) erg.Anweisungen.Add(string.Format("CREATE UNIQUE INDEX {0} ON {1} {2}", IndexName(tabelle, name), tabelle, grp.ToString()));
                    }
                    return;
                }
                int start = o;
                if (o >= 0 && l[o].IstWort("COLUMN")) start = o + 1;
                foreach (var teil in NachKomma(l.GetRange(start, l.Count - start)))
                {
                    var def = SpalteUmsetzen(teil, true);
                    if (def == null) continue;
                    erg.Anweisungen.Add(string.Format("ALTER TABLE {0} ADD COLUMN {1}", tabelle, def.Sql));
                    if (def.Zaehler)
                    {
                        string s = "[" + def.Name.Replace("]", "]]") + "]";
                        erg.Anweisungen.Add(string.Format("UPDATE {0} SET {1} = rowid", tabelle, s));
                        erg.Anweisungen.Add(ZaehlerTrigger(tabelle, def.Name));
                    }
                    if (def.JaNein) erg.Anweisungen.AddRange(JaNeinTrigger(tabelle, def.Name));
                    if (def.Guid) erg.Anweisungen.AddRange(GuidTrigger(tabelle, def.Name));
                    if (def.IstPk || def.Eindeutig)
                    {
                        erg.Anweisungen.Add(string.Format("CREATE UNIQUE INDEX {0} ON {1} ([{2}])", IndexName(tabelle, def.Name), tabelle, def.Name.Replace("]", "]]")));
                    }
                }
                erg.Haupt = 0;
                return;
            }
            if (l[v].IstWort("DROP"))
            {
                if (o >= 0 && l[o].IstWort("CONSTRAINT"))
                {
                    int nn = Naechstes(l, o + 1);
                    erg.Anweisungen.Add(string.Format("DROP INDEX IF EXISTS {0}", IndexName(tabelle, l[nn].T.Text)));
                    return;
                }
                int start = o;
                if (o >= 0 && l[o].IstWort("COLUMN")) start = Naechstes(l, o + 1);
                foreach (var teil in NachKomma(l.GetRange(start, l.Count - start)))
                {
                    var b = Beschnitten(teil);
                    if (b.Count == 0) continue;
                    // SQLite löscht keine Spalte, die ein Trigger nennt
                    foreach (string art in new[] { "$janein$", "$guid$" }.SelectMany(t => new[] { t + Entklammern(b[0].T.Text) + "$INSERT", t + Entklammern(b[0].T.Text) + "$UPDATE" }))
                        erg.Anweisungen.Add(string.Format("DROP TRIGGER IF EXISTS [{0}]", (Entklammern(tabelle) + art).Replace("]", "]]")));
                    erg.Anweisungen.Add(string.Format("ALTER TABLE {0} DROP COLUMN {1}", tabelle, b[0].T.Text));
                }
                return;
            }
            if (l[v].IstWort("ALTER"))
            {
                // Spaltentyp ändern: SQLite-Spalten nehmen jeden Wert auf; die Tabelle bleibt wie sie ist.
                return;
            }
            erg.Anweisungen.Add(Schreibe(l));
        }

        static void DropUmsetzen(List<Knoten> l, JetAnweisung erg)
        {
            int d = Naechstes(l, 0);
            int w = Naechstes(l, d + 1);
            if (w >= 0 && l[w].IstWort("INDEX"))
            {
                // DROP INDEX i ON t
                int n = Naechstes(l, w + 1);
                int on = n >= 0 ? Naechstes(l, n + 1) : -1;
                int t = on >= 0 ? Naechstes(l, on + 1) : -1;
                if (t >= 0 && l[on].IstWort("ON"))
                {
                    erg.Tabelle = Entklammern(l[t].T.Text);
                    erg.Anweisungen.Add("DROP INDEX " + IndexName(l[t].T.Text, l[n].T.Text));
                    return;
                }
            }
            if (w >= 0 && (l[w].IstWort("TABLE") || l[w].IstWort("VIEW") || l[w].IstWort("PROCEDURE")))
            {
                int t = Naechstes(l, w + 1);
                if (t >= 0) erg.Tabelle = Entklammern(l[t].T.Text);
                if (l[w].IstWort("PROCEDURE")) l[w].T.Text = "VIEW";
                // eine gespeicherte Abfrage über andere Dateien hat auf dieser Verbindung auch eine TEMP-Sicht (JetAbfragen)
                if (t >= 0 && l[w].IstWort("VIEW")) erg.Anweisungen.Add("DROP VIEW IF EXISTS temp." + l[t].T.Text);
            }
            erg.Anweisungen.Add(Schreibe(l));
        }

        /// <summary>Index-Name "tabelle$index" wieder in Tabelle und Index zerlegen (für Fehlertexte).</summary>
        internal static void IndexNameZerlegen(string name, out string tabelle, out string index)
        {
            int p = name.IndexOf('$');
            if (p < 0) { tabelle = ""; index = name; return; }
            tabelle = name.Substring(0, p);
            index = name.Substring(p + 1);
        }

        #endregion
    }
}
