// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess): schreibt die Oracle-Formen, die das Programm in seinem
// SQL verwendet, in die PostgreSQL-Form um. Ein kleiner Zerleger in Wörter, Zeichen, Texte und Kommentare; Texte in
// Hochkommas und Kommentare bleiben unberührt. Was sich als Funktion nachbilden lässt (TO_DATE, TRUNC, ADD_MONTHS,
// TO_NUMBER, Datumsrechnung mit Tagen ...), steht als Hilfsfunktion im Schema oracle_kompat, das im search_path vor
// pg_catalog liegt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Oracle.ManagedDataAccess.Client
{
    internal sealed class Umgeschrieben
    {
        public string Sql;
        /// <summary>Die Namen der Platzhalter ":name" in der Reihenfolge ihres Auftretens; im SQL stehen sie als @p0, @p1 ...</summary>
        public readonly List<string> Platzhalter = new List<string>();
        /// <summary>Die Stellen (Index in Platzhalter), die Ziel von RETURNING ... INTO sind.</summary>
        public readonly HashSet<int> Rueckgabeziele = new HashSet<int>();
    }

    internal static class OracleSqlUmschreiber
    {
        private enum Art { Leer, Text, Bezeichner, Wort, Zahl, Platzhalter, Zeichen }

        private sealed class Token
        {
            public Art Art;
            public string Text;
            public int Tiefe;

            public Token(Art art, string text)
            {
                Art = art;
                Text = text;
            }

            public bool Ist(string wort)
            {
                return Art == Art.Wort && string.Equals(Text, wort, StringComparison.OrdinalIgnoreCase);
            }

            public bool IstZeichen(string z)
            {
                return Art == Art.Zeichen && Text == z;
            }
        }

        /// <summary>
        /// Hilfsfunktionen für Oracle-Funktionen und Datumsrechnung, die PostgreSQL anders oder nicht kennt. Sie liegen
        /// im Schema oracle_kompat (im search_path vor pg_catalog, siehe OracleConnection) und werden beim ersten
        /// Öffnen je Datenbank angelegt.
        /// </summary>
        internal const string Hilfsfunktionen = @"
DO $oracle$
BEGIN
PERFORM pg_advisory_xact_lock(74616361);
CREATE SCHEMA IF NOT EXISTS oracle_kompat;
CREATE OR REPLACE FUNCTION oracle_kompat.to_date(text, text) RETURNS timestamp(0) LANGUAGE sql IMMUTABLE AS
  'SELECT pg_catalog.to_timestamp($1, $2)::timestamp(0)';
CREATE OR REPLACE FUNCTION oracle_kompat.to_date(text) RETURNS timestamp(0) LANGUAGE sql STABLE AS
  'SELECT $1::timestamp(0)';
CREATE OR REPLACE FUNCTION oracle_kompat.to_timestamp(text, text) RETURNS timestamp LANGUAGE sql IMMUTABLE AS
  'SELECT pg_catalog.to_timestamp($1, $2)::timestamp';
CREATE OR REPLACE FUNCTION oracle_kompat.trunc(timestamp) RETURNS timestamp(0) LANGUAGE sql IMMUTABLE AS
  'SELECT date_trunc(''day'', $1)::timestamp(0)';
CREATE OR REPLACE FUNCTION oracle_kompat.trunc(timestamp, text) RETURNS timestamp(0) LANGUAGE sql IMMUTABLE AS
  'SELECT date_trunc(CASE upper($2) WHEN ''MM'' THEN ''month'' WHEN ''MONTH'' THEN ''month'' WHEN ''MON'' THEN ''month''
     WHEN ''YYYY'' THEN ''year'' WHEN ''YEAR'' THEN ''year'' WHEN ''Y'' THEN ''year'' WHEN ''Q'' THEN ''quarter''
     WHEN ''HH'' THEN ''hour'' WHEN ''HH24'' THEN ''hour'' WHEN ''MI'' THEN ''minute'' WHEN ''IW'' THEN ''week''
     ELSE ''day'' END, $1)::timestamp(0)';
CREATE OR REPLACE FUNCTION oracle_kompat.add_months(timestamp, numeric) RETURNS timestamp(0) LANGUAGE sql IMMUTABLE AS
  'SELECT ($1 + make_interval(months => $2::int))::timestamp(0)';
CREATE OR REPLACE FUNCTION oracle_kompat.to_number(text) RETURNS numeric LANGUAGE sql IMMUTABLE AS
  'SELECT nullif(trim($1), '''')::numeric';
CREATE OR REPLACE FUNCTION oracle_kompat.to_number(numeric) RETURNS numeric LANGUAGE sql IMMUTABLE AS
  'SELECT $1';
CREATE OR REPLACE FUNCTION oracle_kompat.to_char(numeric) RETURNS text LANGUAGE sql IMMUTABLE AS
  'SELECT $1::text';
CREATE OR REPLACE FUNCTION oracle_kompat.to_char(double precision) RETURNS text LANGUAGE sql IMMUTABLE AS
  'SELECT $1::text';
CREATE OR REPLACE FUNCTION oracle_kompat.to_char(text) RETURNS text LANGUAGE sql IMMUTABLE AS
  'SELECT $1';
CREATE OR REPLACE FUNCTION oracle_kompat.to_char(timestamp) RETURNS text LANGUAGE sql IMMUTABLE AS
  'SELECT pg_catalog.to_char($1, ''DD.MM.RR'')';
CREATE OR REPLACE FUNCTION oracle_kompat.sys_guid() RETURNS bytea LANGUAGE sql VOLATILE AS
  'SELECT decode(replace(gen_random_uuid()::text, ''-'', ''''), ''hex'')';
CREATE OR REPLACE FUNCTION oracle_kompat.rawtohex(bytea) RETURNS text LANGUAGE sql IMMUTABLE AS
  'SELECT upper(encode($1, ''hex''))';
CREATE OR REPLACE FUNCTION oracle_kompat.datum_plus_tage(timestamp, numeric) RETURNS timestamp(0) LANGUAGE sql IMMUTABLE AS
  'SELECT ($1 + $2 * interval ''1 day'')::timestamp(0)';
CREATE OR REPLACE FUNCTION oracle_kompat.datum_minus_tage(timestamp, numeric) RETURNS timestamp(0) LANGUAGE sql IMMUTABLE AS
  'SELECT ($1 - $2 * interval ''1 day'')::timestamp(0)';
CREATE OR REPLACE FUNCTION oracle_kompat.datum_differenz(timestamp, timestamp) RETURNS numeric LANGUAGE sql IMMUTABLE AS
  'SELECT (extract(epoch FROM $1 OPERATOR(pg_catalog.-) $2) / 86400)::numeric';
IF NOT EXISTS (SELECT 1 FROM pg_operator o JOIN pg_namespace n ON n.oid = o.oprnamespace
               WHERE n.nspname = 'oracle_kompat' AND o.oprname = '+') THEN
  CREATE OPERATOR oracle_kompat.+ (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = oracle_kompat.datum_plus_tage);
  CREATE OPERATOR oracle_kompat.- (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = oracle_kompat.datum_minus_tage);
  CREATE OPERATOR oracle_kompat.- (LEFTARG = timestamp, RIGHTARG = timestamp, FUNCTION = oracle_kompat.datum_differenz);
END IF;
END
$oracle$";

        /// <summary>Ein Objektname (Prozedur, Tabelle) in der PostgreSQL-Form: gequotete Großbuchstaben-Namen werden klein.</summary>
        internal static string Name(string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Token t in Zerlegen(name))
            {
                sb.Append(t.Art == Art.Bezeichner ? Bezeichner(t.Text) : t.Text);
            }
            return sb.ToString();
        }

        internal static Umgeschrieben Umschreiben(string sql)
        {
            Umgeschrieben u = new Umgeschrieben();
            List<Token> tokens = Zerlegen(sql);
            Tiefen(tokens);

            for (int i = 0; i < tokens.Count; i++)
            {
                Token t = tokens[i];
                switch (t.Art)
                {
                    case Art.Platzhalter:
                        u.Platzhalter.Add(t.Text.Substring(1));
                        t.Text = "@p" + (u.Platzhalter.Count - 1).ToString(CultureInfo.InvariantCulture);
                        break;
                    case Art.Bezeichner:
                        t.Text = Bezeichner(t.Text);
                        break;
                    case Art.Wort:
                        Wort(tokens, i, u);
                        break;
                }
            }

            StringBuilder sb = new StringBuilder(sql.Length + 16);
            foreach (Token t in tokens)
            {
                sb.Append(t.Text);
            }
            u.Sql = sb.ToString().TrimEnd();
            // Ein abschließendes ';' ist bei Oracle-SQL (ohne PL/SQL-Block) nicht erlaubt, bei PostgreSQL unschädlich.
            return u;
        }

        /// <summary>Oracle: "NAME" ist dasselbe wie NAME; PostgreSQL faltet ungequotete Namen klein.</summary>
        private static string Bezeichner(string text)
        {
            string innen = text.Substring(1, text.Length - 2);
            return innen == innen.ToUpperInvariant() ? "\"" + innen.ToLowerInvariant() + "\"" : text;
        }

        private static void Wort(List<Token> tokens, int i, Umgeschrieben u)
        {
            Token t = tokens[i];
            Token vor = Vorher(tokens, i);
            if (vor != null && vor.IstZeichen("."))
            {
                return;   // Spaltenname nach Tabellen-Alias
            }
            string w = t.Text.ToUpperInvariant();
            Token nach = Nachher(tokens, i);
            switch (w)
            {
                case "NVL":
                    if (nach != null && nach.IstZeichen("("))
                    {
                        t.Text = "COALESCE";
                    }
                    break;
                case "SYSDATE":
                    t.Text = "LOCALTIMESTAMP(0)";
                    break;
                case "MINUS":
                    t.Text = "EXCEPT";
                    break;
                case "VARCHAR2":
                case "NVARCHAR2":
                    t.Text = "varchar";
                    break;
                case "NUMBER":
                    t.Text = "numeric";
                    break;
                case "DATE":
                    t.Text = "timestamp(0)";
                    break;
                case "CLOB":
                case "NCLOB":
                    t.Text = "text";
                    break;
                case "BLOB":
                    t.Text = "bytea";
                    break;
                case "CHAR":
                case "BYTE":
                    // VARCHAR2(100 CHAR): die Längenangabe in Zeichen oder Byte fällt weg
                    if (vor != null && vor.Art == Art.Zahl && nach != null && nach.IstZeichen(")"))
                    {
                        t.Text = "";
                    }
                    break;
                case "DUAL":
                    if (vor != null && vor.Ist("FROM"))
                    {
                        vor.Text = "";
                        t.Text = "";
                    }
                    break;
            }
        }

        private static Token Vorher(List<Token> tokens, int i)
        {
            for (int k = i - 1; k >= 0; k--)
            {
                if (tokens[k].Art != Art.Leer && tokens[k].Text != "")
                {
                    return tokens[k];
                }
            }
            return null;
        }

        private static Token Nachher(List<Token> tokens, int i)
        {
            for (int k = i + 1; k < tokens.Count; k++)
            {
                if (tokens[k].Art != Art.Leer && tokens[k].Text != "")
                {
                    return tokens[k];
                }
            }
            return null;
        }

        private static void Tiefen(List<Token> tokens)
        {
            int tiefe = 0;
            foreach (Token t in tokens)
            {
                if (t.IstZeichen(")"))
                {
                    tiefe--;
                }
                t.Tiefe = tiefe;
                if (t.IstZeichen("("))
                {
                    tiefe++;
                }
            }
        }

        private static List<Token> Zerlegen(string sql)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            int n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(sql[i]))
                    {
                        i++;
                    }
                    tokens.Add(new Token(Art.Leer, sql.Substring(start, i - start)));
                }
                else if (c == '-' && i + 1 < n && sql[i + 1] == '-')
                {
                    while (i < n && sql[i] != '\n')
                    {
                        i++;
                    }
                    tokens.Add(new Token(Art.Leer, sql.Substring(start, i - start)));
                }
                else if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int ende = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = ende < 0 ? n : ende + 2;
                    tokens.Add(new Token(Art.Leer, sql.Substring(start, i - start)));
                }
                else if (c == '\'')
                {
                    i++;
                    while (i < n)
                    {
                        if (sql[i] == '\'')
                        {
                            if (i + 1 < n && sql[i + 1] == '\'')
                            {
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        i++;
                    }
                    tokens.Add(new Token(Art.Text, sql.Substring(start, i - start)));
                }
                else if (c == '"')
                {
                    int ende = sql.IndexOf('"', i + 1);
                    i = ende < 0 ? n : ende + 1;
                    tokens.Add(new Token(Art.Bezeichner, sql.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '$' || sql[i] == '#'))
                    {
                        i++;
                    }
                    tokens.Add(new Token(Art.Wort, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || c == '.' && i + 1 < n && char.IsDigit(sql[i + 1]) && !(tokens.Count > 0 && tokens[tokens.Count - 1].Art == Art.Wort))
                {
                    while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.'))
                    {
                        i++;
                    }
                    if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || (sql[i + 1] == '+' || sql[i + 1] == '-') && i + 2 < n && char.IsDigit(sql[i + 2])))
                    {
                        i += 2;
                        while (i < n && char.IsDigit(sql[i]))
                        {
                            i++;
                        }
                    }
                    tokens.Add(new Token(Art.Zahl, sql.Substring(start, i - start)));
                }
                else if (c == ':' && i + 1 < n && (char.IsLetterOrDigit(sql[i + 1]) || sql[i + 1] == '_') && !(i > 0 && sql[i - 1] == ':'))
                {
                    i++;
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '$' || sql[i] == '#'))
                    {
                        i++;
                    }
                    tokens.Add(new Token(Art.Platzhalter, sql.Substring(start, i - start)));
                }
                else
                {
                    string zwei = i + 1 < n ? sql.Substring(i, 2) : "";
                    if (zwei == "||" || zwei == "<=" || zwei == ">=" || zwei == "<>" || zwei == "!=" || zwei == ":=" || zwei == "=>" || zwei == "::")
                    {
                        i += 2;
                    }
                    else
                    {
                        i++;
                    }
                    tokens.Add(new Token(Art.Zeichen, sql.Substring(start, i - start)));
                }
            }
            return tokens;
        }
    }
}
