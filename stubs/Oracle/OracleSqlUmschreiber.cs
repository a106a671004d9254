// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess): schreibt die Oracle-Formen, die das Programm in seinem
// SQL verwendet, in die PostgreSQL-Form um. Ein kleiner Zerleger in Wörter, Zeichen, Texte und Kommentare; Texte in
// Hochkommas und Kommentare bleiben unberührt. Was sich als Funktion nachbilden lässt (TO_DATE, TRUNC, ADD_MONTHS,
// TO_NUMBER, INSTR, Datumsrechnung mit Tagen, || mit NULL, Sichten des Datenwörterbuchs wie USER_TABLES ...), steht
// als Hilfsfunktion im Schema oracle_kompat, das im search_path vor pg_catalog liegt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Oracle.ManagedDataAccess.Client
{
    internal sealed class Umgeschrieben
    {
        public string Sql;
        /// <summary>Die Namen der Platzhalter ":name" in der Reihenfolge ihres Auftretens; im SQL stehen sie als @p0, @p1 ...</summary>
        public readonly List<string> Platzhalter = new List<string>();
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
  'SELECT trim_scale($1)::text';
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
CREATE OR REPLACE FUNCTION oracle_kompat.instr(text, text) RETURNS integer LANGUAGE sql IMMUTABLE AS
  'SELECT strpos($1, $2)';
CREATE OR REPLACE FUNCTION oracle_kompat.instr(text, text, integer) RETURNS integer LANGUAGE sql IMMUTABLE AS
  'SELECT CASE WHEN $3 > 0 THEN CASE WHEN strpos(substr($1, $3), $2) = 0 THEN 0 ELSE strpos(substr($1, $3), $2) + $3 - 1 END
     WHEN strpos(reverse($1), reverse($2)) = 0 THEN 0
     ELSE length($1) - strpos(reverse($1), reverse($2)) - length($2) + 2 END';
CREATE OR REPLACE FUNCTION oracle_kompat.regexp_replace(text, text, text) RETURNS text LANGUAGE sql IMMUTABLE AS
  'SELECT pg_catalog.regexp_replace($1, $2, $3, ''g'')';
CREATE OR REPLACE FUNCTION oracle_kompat.verketten(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS
  'SELECT CASE WHEN $1 IS NULL AND $2 IS NULL THEN NULL ELSE concat($1, $2) END';
CREATE OR REPLACE FUNCTION oracle_kompat.verketten(anynonarray, text) RETURNS text LANGUAGE sql STABLE AS
  'SELECT CASE WHEN $1 IS NULL AND $2 IS NULL THEN NULL ELSE concat($1, $2) END';
CREATE OR REPLACE FUNCTION oracle_kompat.verketten(text, anynonarray) RETURNS text LANGUAGE sql STABLE AS
  'SELECT CASE WHEN $1 IS NULL AND $2 IS NULL THEN NULL ELSE concat($1, $2) END';
-- Oracle vergleicht Text mit einer Zahl (und Zahl mit Text) als Zahl
CREATE OR REPLACE FUNCTION oracle_kompat.text_gleich_zahl(text, numeric) RETURNS boolean LANGUAGE sql IMMUTABLE AS
  'SELECT $1::numeric = $2';
CREATE OR REPLACE FUNCTION oracle_kompat.text_ungleich_zahl(text, numeric) RETURNS boolean LANGUAGE sql IMMUTABLE AS
  'SELECT $1::numeric <> $2';
CREATE OR REPLACE FUNCTION oracle_kompat.zahl_gleich_text(numeric, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS
  'SELECT $1 = $2::numeric';
-- Datenwörterbuch: die Sichten, die das Programm liest, über pg_catalog; ungequotete Namen groß wie bei Oracle
CREATE OR REPLACE FUNCTION oracle_kompat.oname(name) RETURNS text LANGUAGE sql IMMUTABLE AS
  'SELECT CASE WHEN $1::text = lower($1::text) THEN upper($1::text) ELSE $1::text END';
CREATE OR REPLACE VIEW oracle_kompat.dba_tab_columns AS
  SELECT oracle_kompat.oname(n.nspname) AS owner, oracle_kompat.oname(c.relname) AS table_name,
         oracle_kompat.oname(a.attname) AS column_name, a.attnum::numeric AS column_id,
         CASE format_type(a.atttypid, NULL) WHEN 'character varying' THEN 'VARCHAR2' WHEN 'numeric' THEN 'NUMBER'
           WHEN 'timestamp without time zone' THEN 'DATE' WHEN 'text' THEN 'CLOB' WHEN 'bytea' THEN 'BLOB'
           ELSE upper(format_type(a.atttypid, NULL)) END AS data_type,
         CASE WHEN a.attnotnull THEN 'N' ELSE 'Y' END AS nullable,
         pg_get_expr(d.adbin, d.adrelid) AS data_default
  FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace
       LEFT JOIN pg_attrdef d ON d.adrelid = a.attrelid AND d.adnum = a.attnum
  WHERE c.relkind IN ('r', 'p', 'v', 'm') AND a.attnum > 0 AND NOT a.attisdropped
        AND n.nspname NOT IN ('pg_catalog', 'information_schema', 'oracle_kompat', 'pg_toast');
CREATE OR REPLACE VIEW oracle_kompat.user_tab_columns AS
  SELECT table_name, column_name, column_id, data_type, nullable, data_default FROM oracle_kompat.dba_tab_columns
  WHERE owner = oracle_kompat.oname(current_schema());
CREATE OR REPLACE VIEW oracle_kompat.user_tables AS
  SELECT oracle_kompat.oname(c.relname) AS table_name FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE c.relkind IN ('r', 'p') AND n.nspname = current_schema();
CREATE OR REPLACE VIEW oracle_kompat.user_indexes AS
  SELECT oracle_kompat.oname(i.relname) AS index_name, oracle_kompat.oname(t.relname) AS table_name,
         CASE WHEN x.indisunique THEN 'UNIQUE' ELSE 'NONUNIQUE' END AS uniqueness, 'NORMAL'::text AS index_type
  FROM pg_index x JOIN pg_class i ON i.oid = x.indexrelid JOIN pg_class t ON t.oid = x.indrelid
       JOIN pg_namespace n ON n.oid = t.relnamespace
  WHERE n.nspname = current_schema();
CREATE OR REPLACE VIEW oracle_kompat.user_constraints AS
  SELECT oracle_kompat.oname(n.nspname) AS owner, oracle_kompat.oname(con.conname) AS constraint_name,
         CASE con.contype WHEN 'p' THEN 'P' WHEN 'f' THEN 'R' WHEN 'u' THEN 'U' WHEN 'c' THEN 'C' ELSE upper(con.contype::text) END AS constraint_type,
         oracle_kompat.oname(t.relname) AS table_name,
         (SELECT oracle_kompat.oname(r.conname) FROM pg_constraint r
          WHERE con.contype = 'f' AND r.conrelid = con.confrelid AND r.conindid = con.conindid AND r.contype IN ('p', 'u') LIMIT 1) AS r_constraint_name,
         CASE WHEN con.contype <> 'f' THEN NULL WHEN con.confdeltype = 'c' THEN 'CASCADE' WHEN con.confdeltype = 'n' THEN 'SET NULL' ELSE 'NO ACTION' END AS delete_rule,
         CASE WHEN con.condeferrable THEN 'DEFERRABLE' ELSE 'NOT DEFERRABLE' END AS deferrable,
         CASE WHEN con.condeferred THEN 'DEFERRED' ELSE 'IMMEDIATE' END AS deferred,
         CASE WHEN con.contype = 'c' THEN pg_get_expr(con.conbin, con.conrelid) END AS search_condition_vc,
         'ENABLED'::text AS status
  FROM pg_constraint con JOIN pg_class t ON t.oid = con.conrelid JOIN pg_namespace n ON n.oid = t.relnamespace
  WHERE n.nspname = current_schema();
CREATE OR REPLACE VIEW oracle_kompat.user_cons_columns AS
  SELECT oracle_kompat.oname(n.nspname) AS owner, oracle_kompat.oname(con.conname) AS constraint_name,
         oracle_kompat.oname(t.relname) AS table_name, oracle_kompat.oname(a.attname) AS column_name, k.position::numeric AS position
  FROM pg_constraint con JOIN pg_class t ON t.oid = con.conrelid JOIN pg_namespace n ON n.oid = t.relnamespace
       CROSS JOIN LATERAL unnest(con.conkey) WITH ORDINALITY AS k(attnum, position)
       JOIN pg_attribute a ON a.attrelid = con.conrelid AND a.attnum = k.attnum
  WHERE n.nspname = current_schema();
-- PostgreSQL führt keinen Veraltet-Stand: eine befüllte materialisierte Sicht gilt als FRESH
CREATE OR REPLACE VIEW oracle_kompat.user_mviews AS
  SELECT oracle_kompat.oname(matviewname) AS mview_name, 'VALID'::text AS compile_state,
         CASE WHEN ispopulated THEN 'FRESH' ELSE 'UNUSABLE' END AS staleness
  FROM pg_matviews WHERE schemaname = current_schema();
-- DBMS_SNAPSHOT.REFRESH('mv1,mv2', 'C'): jede genannte materialisierte Sicht neu befüllen
CREATE SCHEMA IF NOT EXISTS dbms_snapshot;
CREATE OR REPLACE PROCEDURE dbms_snapshot.refresh(list text, method text DEFAULT 'C') LANGUAGE plpgsql AS $proc$
DECLARE
  n text;
BEGIN
  FOREACH n IN ARRAY string_to_array(list, ',') LOOP
    EXECUTE 'REFRESH MATERIALIZED VIEW ' || lower(trim(n));
  END LOOP;
END
$proc$;
IF to_regoperator('oracle_kompat.+(timestamp,numeric)') IS NULL THEN
  CREATE OPERATOR oracle_kompat.+ (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = oracle_kompat.datum_plus_tage);
END IF;
IF to_regoperator('oracle_kompat.-(timestamp,numeric)') IS NULL THEN
  CREATE OPERATOR oracle_kompat.- (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = oracle_kompat.datum_minus_tage);
END IF;
IF to_regoperator('oracle_kompat.-(timestamp,timestamp)') IS NULL THEN
  CREATE OPERATOR oracle_kompat.- (LEFTARG = timestamp, RIGHTARG = timestamp, FUNCTION = oracle_kompat.datum_differenz);
END IF;
IF to_regoperator('oracle_kompat.=(text,numeric)') IS NULL THEN
  CREATE OPERATOR oracle_kompat.= (LEFTARG = text, RIGHTARG = numeric, FUNCTION = oracle_kompat.text_gleich_zahl);
END IF;
IF to_regoperator('oracle_kompat.<>(text,numeric)') IS NULL THEN
  CREATE OPERATOR oracle_kompat.<> (LEFTARG = text, RIGHTARG = numeric, FUNCTION = oracle_kompat.text_ungleich_zahl);
END IF;
IF to_regoperator('oracle_kompat.=(numeric,text)') IS NULL THEN
  CREATE OPERATOR oracle_kompat.= (LEFTARG = numeric, RIGHTARG = text, FUNCTION = oracle_kompat.zahl_gleich_text);
END IF;
-- Oracle: NULL || 'a' ergibt 'a'
IF to_regoperator('oracle_kompat.||(text,text)') IS NULL THEN
  CREATE OPERATOR oracle_kompat.|| (LEFTARG = text, RIGHTARG = text, FUNCTION = oracle_kompat.verketten);
END IF;
IF to_regoperator('oracle_kompat.||(anynonarray,text)') IS NULL THEN
  CREATE OPERATOR oracle_kompat.|| (LEFTARG = anynonarray, RIGHTARG = text, FUNCTION = oracle_kompat.verketten);
END IF;
IF to_regoperator('oracle_kompat.||(text,anynonarray)') IS NULL THEN
  CREATE OPERATOR oracle_kompat.|| (LEFTARG = text, RIGHTARG = anynonarray, FUNCTION = oracle_kompat.verketten);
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
            List<Token> t = Zerlegen(sql);
            PlSqlBlock(t);
            t = InsertAll(t);
            Tiefen(t);
            string befehl = ErstesWort(t);
            bool ddl = befehl == "CREATE" || befehl == "ALTER";

            // 1. Durchgang: Platzhalter, Namen und einzelne Wörter
            for (int i = 0; i < t.Count; i++)
            {
                Token k = t[i];
                switch (k.Art)
                {
                    case Art.Platzhalter:
                        u.Platzhalter.Add(k.Text.Substring(1));
                        k.Text = "@p" + (u.Platzhalter.Count - 1).ToString(CultureInfo.InvariantCulture);
                        break;
                    case Art.Bezeichner:
                        k.Text = Bezeichner(k.Text);
                        break;
                    case Art.Wort:
                        Wort(t, i, ddl);
                        break;
                }
            }

            // 2. Durchgang: Formen über mehrere Wörter; von hinten, damit innere Ausdrücke zuerst umgeschrieben sind
            for (int i = t.Count - 1; i >= 0; i--)
            {
                if (t[i].Art != Art.Wort || t[i].Text == "")
                {
                    continue;
                }
                switch (t[i].Text.ToUpperInvariant())
                {
                    case "DECODE":
                        Decode(t, i);
                        break;
                    case "LISTAGG":
                        Listagg(t, i);
                        break;
                    case "CONNECT":
                        ConnectByRownum(t, i);
                        break;
                    case "CONCAT_LIST":
                        ConcatListCursor(t, i);
                        break;
                }
            }
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Ist("DISTINCT") && Vorher(t, i) != null && Vorher(t, i).Ist("SELECT"))
                {
                    DistinctOrderBy(t, i);
                }
            }
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Ist("ROWNUM"))
                {
                    Rownum(t, i);
                }
                else if (t[i].Ist("DUAL") && Vorher(t, i) != null && Vorher(t, i).Ist("FROM"))
                {
                    // SELECT ... FROM DUAL: PostgreSQL braucht kein FROM
                    Vorher(t, i).Text = "";
                    t[i].Text = "";
                }
                else if (t[i].IstZeichen("("))
                {
                    UnterabfrageOhneAlias(t, i);
                }
            }
            if (ddl)
            {
                Ddl(t);
                PlSqlFunktion(t);
            }
            if (befehl == "MERGE")
            {
                SetZiele(t, "INTO", "USING");
            }
            else if (befehl == "UPDATE")
            {
                SetZiele(t, "UPDATE", "SET");
            }

            StringBuilder sb = new StringBuilder(sql.Length + 16);
            foreach (Token k in t)
            {
                sb.Append(k.Text);
            }
            u.Sql = sb.ToString().TrimEnd();
            return u;
        }

        /// <summary>Oracle: "NAME" ist dasselbe wie NAME; PostgreSQL faltet ungequotete Namen klein.</summary>
        private static string Bezeichner(string text)
        {
            string innen = text.Substring(1, text.Length - 2);
            return innen == innen.ToUpperInvariant() && !Systemspalten.Contains(innen) ? "\"" + innen.ToLowerInvariant() + "\"" : text;
        }

        /// <summary>
        /// Die Systemspalten jeder PostgreSQL-Tabelle, bei Oracle gewöhnliche Spaltennamen (XMIN, XMAX ...): sie bleiben groß
        /// und gequotet, wie Oracle sie führt, und sind so keine Systemspalten.
        /// </summary>
        private static readonly HashSet<string> Systemspalten = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "xmin", "xmax", "cmin", "cmax", "ctid", "tableoid" };

        private static void Wort(List<Token> tokens, int i, bool ddl)
        {
            Token t = tokens[i];
            if (Systemspalten.Contains(t.Text))
            {
                t.Text = "\"" + t.Text.ToUpperInvariant() + "\"";
                return;
            }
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
                        // Oracle's NVL always evaluates its second argument, while COALESCE
                        // evaluates it only when the first argument is null. So a second argument
                        // that raises an error or calls a function runs less often here than under
                        // Oracle.
                        t.Text = "COALESCE";
                    }
                    break;
                case "SYSDATE":
                    // Oracle's SYSDATE reads the database server's clock each time a statement
                    // runs. PostgreSQL's LOCALTIMESTAMP keeps the start time of the current
                    // transaction, so every statement in one transaction sees the same value here.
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
                case "FLOAT":
                    // FLOAT ist bei Oracle eine NUMBER; NUMBER(*,0) hat die größte Stellenzahl 38
                    t.Text = "numeric";
                    int auf = NaechsterIndex(tokens, i);
                    int stern = auf < 0 ? -1 : NaechsterIndex(tokens, auf);
                    if (stern >= 0 && tokens[auf].IstZeichen("(") && tokens[stern].IstZeichen("*"))
                    {
                        tokens[stern].Text = "38";
                    }
                    else if (w == "FLOAT" && stern >= 0 && tokens[auf].IstZeichen("("))
                    {
                        // FLOAT(126): Stellen im Binärsystem, keine Nachkommastellen wie bei numeric(126)
                        Ersetzen(tokens, auf, Schliessende(tokens, auf), "");
                    }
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
                case "ENABLE":
                case "FORCE":
                case "EDITIONABLE":
                case "NONEDITIONABLE":
                case "NOORDER":
                case "NOCACHE":
                    if (ddl)
                    {
                        t.Text = "";
                    }
                    break;
                case "NOCYCLE":
                    if (ddl)
                    {
                        t.Text = "NO CYCLE";
                    }
                    break;
            }
        }

        /// <summary>DECODE(a, s1, r1, ..., [sonst]) wird CASE; wie bei Oracle gilt NULL = NULL als Treffer.</summary>
        private static void Decode(List<Token> t, int i)
        {
            int auf = NaechsterIndex(t, i);
            if (auf < 0 || !t[auf].IstZeichen("("))
            {
                return;
            }
            int zu;
            List<string> a = Argumente(t, auf, out zu);
            if (zu < 0 || a.Count < 3)
            {
                return;
            }
            StringBuilder sb = new StringBuilder("CASE");
            int k = 1;
            for (; k + 1 < a.Count; k += 2)
            {
                sb.Append(" WHEN (").Append(a[0]).Append(") IS NOT DISTINCT FROM (").Append(a[k]).Append(") THEN ").Append(a[k + 1]);
            }
            if (k < a.Count)
            {
                sb.Append(" ELSE ").Append(a[k]);
            }
            sb.Append(" END");
            Ersetzen(t, i, zu, sb.ToString());
        }

        /// <summary>LISTAGG(x, trenner) WITHIN GROUP (ORDER BY ...) wird string_agg(x, trenner ORDER BY ...).</summary>
        private static void Listagg(List<Token> t, int i)
        {
            int auf = NaechsterIndex(t, i);
            if (auf < 0 || !t[auf].IstZeichen("("))
            {
                return;
            }
            int zu;
            List<string> a = Argumente(t, auf, out zu);
            if (zu < 0 || a.Count < 1)
            {
                return;
            }
            int w = NaechsterIndex(t, zu);
            int g = w < 0 ? -1 : NaechsterIndex(t, w);
            int auf2 = g < 0 ? -1 : NaechsterIndex(t, g);
            string ordnung = "";
            int ende = zu;
            if (w >= 0 && t[w].Ist("WITHIN") && g >= 0 && t[g].Ist("GROUP") && auf2 >= 0 && t[auf2].IstZeichen("("))
            {
                int zu2 = Schliessende(t, auf2);
                if (zu2 < 0)
                {
                    return;
                }
                ordnung = " " + TextVon(t, auf2 + 1, zu2 - 1).Trim();
                ende = zu2;
            }
            string trenner = a.Count > 1 ? a[1] : "''";
            Ersetzen(t, i, ende, "string_agg((" + a[0] + ")::text, " + trenner + ordnung + ")");
        }

        /// <summary>
        /// CONCAT_LIST(CURSOR(SELECT wert ...)): die Funktion, die das Programm auf dem Server anlegt, reiht die Werte
        /// mit Komma aneinander (führende Kommas entfernt). PostgreSQL kennt keine CURSOR-Ausdrücke: string_agg.
        /// </summary>
        private static void ConcatListCursor(List<Token> t, int i)
        {
            int auf = NaechsterIndex(t, i);
            int cursor = auf < 0 ? -1 : NaechsterIndex(t, auf);
            int auf2 = cursor < 0 ? -1 : NaechsterIndex(t, cursor);
            if (auf2 < 0 || !t[auf].IstZeichen("(") || !t[cursor].Ist("CURSOR") || !t[auf2].IstZeichen("("))
            {
                return;
            }
            int zu2 = Schliessende(t, auf2);
            int zu = Schliessende(t, auf);
            if (zu2 < 0 || zu < 0)
            {
                return;
            }
            string abfrage = TextVon(t, auf2 + 1, zu2 - 1);
            Ersetzen(t, i, zu, "(SELECT ltrim(string_agg(COALESCE(oracle_wert::text, ''), ','), ',') FROM (" + abfrage +
                               ") AS oracle_liste(oracle_wert))");
        }

        /// <summary>
        /// SELECT ROWNUM ... FROM DUAL CONNECT BY ROWNUM &lt;= n (eine Zahlenreihe) wird
        /// SELECT oracle_rownum ... FROM generate_series(1, n) AS oracle_zeilen(oracle_rownum).
        /// </summary>
        private static void ConnectByRownum(List<Token> t, int i)
        {
            int by = NaechsterIndex(t, i);
            int rn = by < 0 ? -1 : NaechsterIndex(t, by);
            int op = rn < 0 ? -1 : NaechsterIndex(t, rn);
            if (op < 0 || !t[by].Ist("BY") || !t[rn].Ist("ROWNUM") || !(t[op].IstZeichen("<=") || t[op].IstZeichen("<")))
            {
                return;
            }
            int tiefe = t[i].Tiefe;
            int ende = op;
            while (ende + 1 < t.Count && !(t[ende + 1].Tiefe < tiefe || t[ende + 1].Tiefe == tiefe && (t[ende + 1].IstZeichen(";") || IstKlauselEnde(t[ende + 1]))))
            {
                ende++;
            }
            string grenze = "(" + TextVon(t, op + 1, ende).Trim() + ")" + (t[op].IstZeichen("<") ? " - 1" : "");
            int von = -1;
            for (int k = i - 1; k >= 0 && t[k].Tiefe >= tiefe; k--)
            {
                if (t[k].Tiefe == tiefe && t[k].Ist("DUAL"))
                {
                    von = k;
                    break;
                }
            }
            if (von < 0)
            {
                return;
            }
            t[von].Text = "generate_series(1, " + grenze + ") AS oracle_zeilen(oracle_rownum)";
            for (int k = von - 1; k >= 0 && t[k].Tiefe >= tiefe; k--)
            {
                if (t[k].Tiefe == tiefe && t[k].Ist("SELECT"))
                {
                    break;
                }
                if (t[k].Ist("ROWNUM"))
                {
                    t[k].Text = "oracle_rownum";
                }
            }
            Ersetzen(t, i, ende, "");
        }

        private static bool IstKlauselEnde(Token k)
        {
            return IstMengenoperator(k) || k.Ist("ORDER") || k.Ist("GROUP");
        }

        /// <summary>
        /// WHERE ... ROWNUM = 1 / &lt; n / &lt;= n wird LIMIT am Ende der Abfrage; ROWNUM sonst (Spalte, Rechnung) wird
        /// row_number() OVER ().
        /// </summary>
        private static void Rownum(List<Token> t, int i)
        {
            int tiefe = t[i].Tiefe;
            int op = NaechsterIndex(t, i);
            int zahl = op < 0 ? -1 : NaechsterIndex(t, op);
            Token vor = Vorher(t, i);
            bool bedingung = op >= 0 && zahl >= 0 && (t[op].IstZeichen("=") || t[op].IstZeichen("<") || t[op].IstZeichen("<="))
                             && t[zahl].Art == Art.Zahl && vor != null && (vor.Ist("WHERE") || vor.Ist("AND"));
            if (!bedingung)
            {
                t[i].Text = "row_number() OVER ()";
                return;
            }
            long n = long.Parse(t[zahl].Text, CultureInfo.InvariantCulture);
            // Worked values: "ROWNUM < 5" gives LIMIT 4, "ROWNUM <= 5" gives LIMIT 5, "ROWNUM = 1"
            // gives LIMIT 1 and "ROWNUM = 0" gives LIMIT 0. Oracle returns no rows for "ROWNUM =
            // 3", but Math.Min turns it into LIMIT 1, so one row comes back here. The LIMIT also
            // goes at the end of the query level, after any ORDER BY. Oracle numbers rows before
            // sorting, so "WHERE ROWNUM <= 5 ORDER BY x" sorts five arbitrary rows there, but
            // returns the first five sorted rows here.
            long grenze = t[op].IstZeichen("=") ? Math.Min(n, 1) : t[op].IstZeichen("<") ? n - 1 : n;
            Token danach = Nachher(t, zahl);
            if (vor.Ist("AND"))
            {
                vor.Text = "";
                Ersetzen(t, i, zahl, "");
            }
            else if (danach != null && danach.Ist("AND"))
            {
                Ersetzen(t, i, zahl, "");
                danach.Text = "";
            }
            else
            {
                vor.Text = "";
                Ersetzen(t, i, zahl, "");
            }
            // Ende dieser Abfrageebene: schließende Klammer der Ebene darüber oder Ende des Befehls
            int ende = zahl;
            while (ende + 1 < t.Count && t[ende + 1].Tiefe >= tiefe && !(t[ende + 1].Tiefe == tiefe && t[ende + 1].IstZeichen(";")))
            {
                ende++;
            }
            int letzter = ende;
            while (letzter > zahl && (t[letzter].Art == Art.Leer || t[letzter].Text == ""))
            {
                letzter--;
            }
            t[letzter].Text += " LIMIT " + grenze.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// SELECT DISTINCT ... ORDER BY mit einem Ausdruck, der weder Ausdruck noch Name noch Nummer der Auswahlliste ist
        /// (Oracle nimmt auch Ausdrücke, die aus Ausdrücken der Auswahlliste gebildet sind; PostgreSQL nicht): dieselben
        /// Zeilen ergibt GROUP BY über die Ausdrücke der Auswahlliste vor dem ORDER BY, DISTINCT fällt weg.
        /// </summary>
        private static void DistinctOrderBy(List<Token> t, int distinct)
        {
            int tiefe = t[distinct].Tiefe;
            for (int k = distinct - 1; k >= 0 && t[k].Tiefe >= tiefe; k--)
            {
                if (t[k].Tiefe == tiefe && IstMengenoperator(t[k]))
                {
                    return;   // Teil einer UNION ...: ein ORDER BY gilt dem Ganzen
                }
            }
            int von = -1;
            int order = -1;
            int ende = distinct;
            for (int k = NaechsterIndex(t, distinct); k >= 0 && t[k].Tiefe >= tiefe; k = NaechsterIndex(t, k))
            {
                if (t[k].Tiefe == tiefe)
                {
                    if (t[k].IstZeichen(";") || IstMengenoperator(t[k]) || t[k].Ist("GROUP") || t[k].Ist("HAVING"))
                    {
                        return;
                    }
                    if (t[k].Ist("FROM") && von < 0)
                    {
                        von = k;
                    }
                    else if (t[k].Ist("ORDER"))
                    {
                        order = k;
                    }
                }
                ende = k;
            }
            int by = order < 0 ? -1 : NaechsterIndex(t, order);
            if (von < 0 || by < 0 || !t[by].Ist("BY"))
            {
                return;
            }
            HashSet<string> bekannt = new HashSet<string>();
            List<string> gruppen = new List<string>();
            foreach (int[] teil in Teile(t, distinct, von, tiefe))
            {
                int a = teil[0];
                int b = teil[1];
                string text = TextVon(t, a, b).Trim();
                if (text == "*" || text.EndsWith(".*", StringComparison.Ordinal))
                {
                    return;
                }
                // Alias: ... AS name oder ... name
                int davor = VorherIndex(t, b);
                int ausdruckEnde = b;
                if (davor >= a && (t[b].Art == Art.Bezeichner || t[b].Art == Art.Wort && !t[b].Ist("END") && !t[b].Ist("NULL"))
                    && !(t[davor].Art == Art.Zeichen && !t[davor].IstZeichen(")")))
                {
                    bekannt.Add(Vergleichsform(t[b].Text));
                    ausdruckEnde = t[davor].Ist("AS") ? VorherIndex(t, davor) : davor;
                }
                else if (t[b].Art == Art.Wort || t[b].Art == Art.Bezeichner)
                {
                    bekannt.Add(Vergleichsform(t[b].Text));   // Spalte: ihr Name ist der Name in der Ergebnisliste
                }
                string ausdruck = TextVon(t, a, ausdruckEnde).Trim();
                bekannt.Add(Vergleichsform(ausdruck));
                bool konstant = a == ausdruckEnde && (t[a].Art == Art.Text || t[a].Art == Art.Zahl || t[a].Art == Art.Platzhalter || t[a].Ist("NULL"));
                if (!konstant)
                {
                    gruppen.Add(ausdruck);   // PostgreSQL nimmt keine Konstante in GROUP BY
                }
            }
            bool fremd = false;
            foreach (int[] teil in Teile(t, by, ende + 1, tiefe))
            {
                int b = teil[1];
                while (b > teil[0] && (t[b].Ist("ASC") || t[b].Ist("DESC") || t[b].Ist("FIRST") || t[b].Ist("LAST") || t[b].Ist("NULLS")))
                {
                    b = VorherIndex(t, b);
                }
                bool nummer = teil[0] == b && t[b].Art == Art.Zahl;
                fremd |= !nummer && !bekannt.Contains(Vergleichsform(TextVon(t, teil[0], b)));
            }
            if (!fremd || gruppen.Count == 0)
            {
                return;
            }
            t[distinct].Text = "";
            t[order].Text = "GROUP BY " + string.Join(", ", gruppen) + " " + t[order].Text;
        }

        /// <summary>Die durch Kommas der Tiefe getrennten Teile zwischen nach und bis (ausschließlich): erstes und letztes Token.</summary>
        private static List<int[]> Teile(List<Token> t, int nach, int bis, int tiefe)
        {
            List<int[]> teile = new List<int[]>();
            int erstes = -1;
            int letztes = -1;
            for (int k = nach + 1; k <= bis; k++)
            {
                if (k == bis || t[k].IstZeichen(",") && t[k].Tiefe == tiefe)
                {
                    if (erstes >= 0)
                    {
                        teile.Add(new[] { erstes, letztes });
                    }
                    erstes = -1;
                    continue;
                }
                if (t[k].Art == Art.Leer || t[k].Text == "")
                {
                    continue;
                }
                if (erstes < 0)
                {
                    erstes = k;
                }
                letztes = k;
            }
            return teile;
        }

        private static string Vergleichsform(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (!char.IsWhiteSpace(c) && c != '"')
                {
                    sb.Append(char.ToUpperInvariant(c));
                }
            }
            return sb.ToString();
        }

        private static bool IstMengenoperator(Token k)
        {
            return k.Ist("UNION") || k.Ist("MINUS") || k.Ist("EXCEPT") || k.Ist("INTERSECT");
        }

        /// <summary>Eine Unterabfrage in FROM braucht bei PostgreSQL einen Namen: FROM (SELECT ...) bekommt einen.</summary>
        private static void UnterabfrageOhneAlias(List<Token> t, int auf)
        {
            Token vor = Vorher(t, auf);
            Token innen = Nachher(t, auf);
            if (vor == null || innen == null || !(innen.Ist("SELECT") || innen.Ist("WITH")))
            {
                return;
            }
            bool vonTeil = vor.Ist("FROM") || vor.Ist("JOIN");
            if (!vonTeil && vor.IstZeichen(","))
            {
                for (int k = auf - 1; k >= 0; k--)
                {
                    if (t[k].Tiefe < t[auf].Tiefe)
                    {
                        break;
                    }
                    if (t[k].Tiefe == t[auf].Tiefe && t[k].Art == Art.Wort)
                    {
                        string w = t[k].Text.ToUpperInvariant();
                        if (w == "FROM")
                        {
                            vonTeil = true;
                            break;
                        }
                        if (w == "SELECT" || w == "WHERE" || w == "SET" || w == "VALUES" || w == "BY" || w == "HAVING" || w == "ON")
                        {
                            break;
                        }
                    }
                }
            }
            if (!vonTeil)
            {
                return;
            }
            int zu = Schliessende(t, auf);
            if (zu < 0)
            {
                return;
            }
            Token danach = Nachher(t, zu);
            if (danach != null && (danach.Art == Art.Bezeichner || danach.Art == Art.Wort && !IstSchluesselwort(danach.Text)))
            {
                return;
            }
            t[zu].Text += " oracle_unterabfrage" + auf.ToString(CultureInfo.InvariantCulture);
        }

        private static readonly HashSet<string> _schluesselwoerter = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "MINUS", "EXCEPT", "INTERSECT", "CONNECT", "START", "JOIN", "LEFT",
            "RIGHT", "INNER", "FULL", "CROSS", "NATURAL", "ON", "USING", "FETCH", "FOR", "WINDOW", "LIMIT", "OFFSET", "WHEN", "THEN"
        };

        private static bool IstSchluesselwort(string w)
        {
            return _schluesselwoerter.Contains(w);
        }

        /// <summary>
        /// DDL nach SQL-Developer-Art: CREATE INDEX schema.name (PostgreSQL legt den Index im Schema der Tabelle an),
        /// ... PRIMARY KEY (sp) USING INDEX (nimmt den gleichnamigen Index), MODIFY (sp NOT NULL), GLOBAL TEMPORARY TABLE.
        /// </summary>
        private static void Ddl(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Ist("INDEX") && Vorher(t, i) != null && (Vorher(t, i).Ist("CREATE") || Vorher(t, i).Ist("UNIQUE")))
                {
                    int a = NaechsterIndex(t, i);
                    int punkt = a < 0 ? -1 : NaechsterIndex(t, a);
                    if (punkt >= 0 && t[punkt].IstZeichen("."))
                    {
                        Ersetzen(t, a, punkt, "");
                    }
                }
                else if (t[i].Ist("USING") && NaechsterIndex(t, i) >= 0 && t[NaechsterIndex(t, i)].Ist("INDEX"))
                {
                    UsingIndex(t, i);
                }
                else if (t[i].Ist("MODIFY"))
                {
                    Modify(t, i);
                }
                else if (t[i].Ist("ADD") && NaechsterIndex(t, i) >= 0 && t[NaechsterIndex(t, i)].IstZeichen("("))
                {
                    // ALTER TABLE t ADD (sp typ, sp2 typ)
                    int zu;
                    List<string> spalten = Argumente(t, NaechsterIndex(t, i), out zu);
                    if (zu > 0)
                    {
                        Ersetzen(t, i, zu, "ADD COLUMN " + string.Join(", ADD COLUMN ", spalten));
                    }
                }
                else if (t[i].Ist("DISABLE") && NaechsterIndex(t, i) < 0 || t[i].Ist("DISABLE") && t[NaechsterIndex(t, i)].IstZeichen(";"))
                {
                    // Eine abgeschaltete Bedingung prüft Oracle nicht: sie wird nicht angelegt
                    Ersetzen(t, 0, t.Count - 1, "SELECT NULL WHERE false");
                    return;
                }
                else if (t[i].Ist("GLOBAL") && NaechsterIndex(t, i) >= 0 && t[NaechsterIndex(t, i)].Ist("TEMPORARY"))
                {
                    // Bei Oracle eine dauerhafte Tabelle mit Zeilen je Sitzung; hier eine gewöhnliche Tabelle
                    Ersetzen(t, i, NaechsterIndex(t, i), "UNLOGGED");
                }
                else if (t[i].Ist("ON") && NaechsterIndex(t, i) >= 0 && t[NaechsterIndex(t, i)].Ist("COMMIT"))
                {
                    int c = NaechsterIndex(t, i);
                    int art = NaechsterIndex(t, c);
                    int rows = art < 0 ? -1 : NaechsterIndex(t, art);
                    if (rows >= 0 && t[rows].Ist("ROWS"))
                    {
                        Ersetzen(t, i, rows, "");
                    }
                }
            }
        }

        /// <summary>
        /// Eine PL/SQL-Funktion, die nur einen Ausdruck zurückgibt (CREATE FUNCTION f (p IN typ) RETURN typ AS BEGIN
        /// RETURN ausdruck; END f;), wird eine SQL-Funktion gleichen Namens. Wie bei Oracle (die Funktion wird ungültig
        /// angelegt und beim Aufruf übersetzt) darf sie eine erst danach angelegte Funktion aufrufen: keine Prüfung des Rumpfs.
        /// </summary>
        private static void PlSqlFunktion(List<Token> t)
        {
            int f = -1;
            for (int k = NaechsterIndex(t, -1), n = 0; k >= 0 && n < 4; k = NaechsterIndex(t, k), n++)
            {
                if (t[k].Ist("FUNCTION"))
                {
                    f = k;
                    break;
                }
            }
            if (f < 0)
            {
                return;
            }
            int k2 = NaechsterIndex(t, f);
            if (k2 >= 0 && t[k2].Ist("CONCAT_LIST"))
            {
                // Ihre Aufrufe CONCAT_LIST(CURSOR(...)) werden zu string_agg (ConcatListCursor); sie wird nicht angelegt.
                Ersetzen(t, 0, t.Count - 1, "SELECT NULL WHERE false");
                return;
            }
            StringBuilder name = new StringBuilder();
            while (k2 >= 0 && !t[k2].IstZeichen("(") && !t[k2].Ist("RETURN"))
            {
                name.Append(t[k2].Text);
                k2 = NaechsterIndex(t, k2);
            }
            List<string> parameter = new List<string>();
            if (k2 >= 0 && t[k2].IstZeichen("("))
            {
                int zu;
                foreach (string p in Argumente(t, k2, out zu))
                {
                    string[] w = p.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    parameter.Add(string.Join(" ", w.Where((x, j) => !(j == 1 && x.Equals("IN", StringComparison.OrdinalIgnoreCase)))));
                }
                k2 = zu < 0 ? -1 : NaechsterIndex(t, zu);
            }
            if (k2 < 0 || !t[k2].Ist("RETURN"))
            {
                return;
            }
            int typAnfang = NaechsterIndex(t, k2);
            int k3 = typAnfang;
            while (k3 >= 0 && !t[k3].Ist("AS") && !t[k3].Ist("IS"))
            {
                k3 = NaechsterIndex(t, k3);
            }
            int begin = k3 < 0 ? -1 : NaechsterIndex(t, k3);
            int ret = begin < 0 ? -1 : NaechsterIndex(t, begin);
            if (ret < 0 || !t[begin].Ist("BEGIN") || !t[ret].Ist("RETURN"))
            {
                return;
            }
            string rueckgabetyp = TextVon(t, typAnfang, k3 - 1).Trim();
            int semikolon = ret;
            while (semikolon >= 0 && !(t[semikolon].IstZeichen(";") && t[semikolon].Tiefe == t[ret].Tiefe))
            {
                semikolon = NaechsterIndex(t, semikolon);
            }
            int end = semikolon < 0 ? -1 : NaechsterIndex(t, semikolon);
            if (end < 0 || !t[end].Ist("END"))
            {
                return;
            }
            string ausdruck = TextVon(t, NaechsterIndex(t, ret), semikolon - 1).Trim();
            Ersetzen(t, 0, t.Count - 1, "SET LOCAL check_function_bodies = off;\nCREATE OR REPLACE FUNCTION " + name.ToString().Trim() + "(" + string.Join(", ", parameter) +
                                        ") RETURNS " + rueckgabetyp + " LANGUAGE sql STABLE AS $oracle_funktion$ SELECT " + ausdruck + " $oracle_funktion$");
        }

        private static void UsingIndex(List<Token> t, int i)
        {
            int index = NaechsterIndex(t, i);
            int nach = NaechsterIndex(t, index);
            if (nach >= 0 && !t[nach].IstZeichen(";") && t[nach].Art == Art.Wort && !t[nach].Ist("ENABLE"))
            {
                return;
            }
            // ... CONSTRAINT name PRIMARY KEY|UNIQUE (spalten) USING INDEX
            int zu = VorherIndex(t, i);
            if (zu < 0 || !t[zu].IstZeichen(")"))
            {
                Ersetzen(t, i, index, "");
                return;
            }
            int auf = zu;
            while (auf > 0 && !(t[auf].IstZeichen("(") && t[auf].Tiefe == t[zu].Tiefe))
            {
                auf--;
            }
            int name = -1;
            for (int k = auf - 1; k >= 0 && t[k].Tiefe == t[zu].Tiefe; k--)
            {
                if (t[k].Ist("CONSTRAINT"))
                {
                    name = NaechsterIndex(t, k);
                    break;
                }
            }
            if (name < 0)
            {
                Ersetzen(t, i, index, "");
                return;
            }
            Ersetzen(t, auf, zu, "");
            t[index].Text += " " + t[name].Text;
        }

        /// <summary>
        /// MODIFY (sp NOT NULL, sp2 NULL, sp3 typ) wird ALTER COLUMN sp SET NOT NULL, ... TYPE typ; MODIFY (sp GENERATED ... AS
        /// IDENTITY (START WITH n)) wird ALTER COLUMN sp RESTART WITH n.
        /// </summary>
        private static void Modify(List<Token> t, int i)
        {
            int auf = NaechsterIndex(t, i);
            if (auf < 0 || !t[auf].IstZeichen("("))
            {
                return;
            }
            int zu;
            List<string> teile = Argumente(t, auf, out zu);
            if (zu < 0)
            {
                return;
            }
            List<string> neu = new List<string>();
            foreach (string teil in teile)
            {
                string s = teil.Trim();
                int leer = s.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
                string spalte = leer < 0 ? s : s.Substring(0, leer);
                string rest = leer < 0 ? "" : s.Substring(leer).Trim();
                string restGross = rest.ToUpperInvariant();
                if (restGross == "NOT NULL")
                {
                    neu.Add("ALTER COLUMN " + spalte + " SET NOT NULL");
                }
                else if (restGross == "NULL")
                {
                    neu.Add("ALTER COLUMN " + spalte + " DROP NOT NULL");
                }
                else if (restGross.StartsWith("GENERATED") && restGross.Contains("START WITH"))
                {
                    neu.Add("ALTER COLUMN " + spalte + " RESTART WITH " + restGross.Substring(restGross.IndexOf("START WITH") + 10).Trim(' ', ')'));
                }
                else
                {
                    neu.Add("ALTER COLUMN " + spalte + " TYPE " + rest);
                }
            }
            Ersetzen(t, i, zu, string.Join(", ", neu));
        }

        /// <summary>
        /// MERGE INTO ziel … UPDATE SET ziel.spalte = … und UPDATE tabelle alias SET alias.spalte = … werden
        /// … SET spalte = … (PostgreSQL nimmt vor den Zielspalten keinen Tabellennamen oder Alias).
        /// </summary>
        private static void SetZiele(List<Token> t, string vorTabelle, string nachAlias)
        {
            int into = -1;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Ist(vorTabelle))
                {
                    into = i;
                    break;
                }
            }
            int tabelle = into < 0 ? -1 : NaechsterIndex(t, into);
            if (tabelle < 0)
            {
                return;
            }
            int k = tabelle;
            while (NaechsterIndex(t, k) >= 0 && t[NaechsterIndex(t, k)].IstZeichen("."))
            {
                k = NaechsterIndex(t, NaechsterIndex(t, k));
            }
            int alias = NaechsterIndex(t, k);
            string name = alias >= 0 && t[alias].Art == Art.Wort && !t[alias].Ist(nachAlias) ? t[alias].Text : t[k].Text;
            int tiefe = t[into].Tiefe;
            bool imSet = false;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Tiefe != tiefe)
                {
                    continue;
                }
                if (t[i].Ist("SET"))
                {
                    imSet = true;
                }
                else if (t[i].Ist("WHEN") || t[i].Ist("WHERE"))
                {
                    imSet = false;
                }
                if (imSet && string.Equals(t[i].Text, name, StringComparison.OrdinalIgnoreCase) && t[i].Art == Art.Wort)
                {
                    Token vor = Vorher(t, i);
                    int punkt = NaechsterIndex(t, i);
                    if (vor != null && (vor.Ist("SET") || vor.IstZeichen(",")) && punkt >= 0 && t[punkt].IstZeichen("."))
                    {
                        Ersetzen(t, i, punkt, "");
                    }
                }
            }
        }

        /// <summary>PL/SQL-Block BEGIN anweisung; anweisung; END; aus reinen SQL-Anweisungen: die Anweisungen als eine Folge.</summary>
        private static void PlSqlBlock(List<Token> t)
        {
            int anfang = NaechsterIndex(t, -1);
            if (anfang < 0 || !t[anfang].Ist("BEGIN"))
            {
                return;
            }
            int zweites = NaechsterIndex(t, anfang);
            if (zweites < 0 || t[zweites].IstZeichen(";"))
            {
                return;   // BEGIN; ist ein Transaktionsbefehl
            }
            int letztes = VorherIndex(t, t.Count);
            if (letztes >= 0 && t[letztes].IstZeichen(";"))
            {
                letztes = VorherIndex(t, letztes);
            }
            int end = letztes;
            if (end < 0 || !t[end].Ist("END"))
            {
                return;
            }
            t[anfang].Text = "";
            for (int k = end; k < t.Count; k++)
            {
                t[k].Text = t[k].Art == Art.Leer ? t[k].Text : "";
            }
            // Ein Prozeduraufruf im Block (DBMS_SNAPSHOT.REFRESH(...);) wird CALL
            int tiefe = 0;
            bool anfangAnweisung = true;
            for (int k = zweites; k >= 0 && k < end; k = NaechsterIndex(t, k))
            {
                if (anfangAnweisung && t[k].Art == Art.Wort && tiefe == 0 && !_sqlAnweisungen.Contains(t[k].Text))
                {
                    // Oracle would run the anonymous block itself. Here every top-level statement
                    // whose first word is not in _sqlAnweisungen is prefixed with CALL. For
                    // example, "DBMS_SNAPSHOT.REFRESH('mv1', 'C');" becomes "CALL
                    // DBMS_SNAPSHOT.REFRESH('mv1', 'C');". PL/SQL control statements get no other
                    // handling.
                    t[k].Text = "CALL " + t[k].Text;
                }
                anfangAnweisung = false;
                if (t[k].IstZeichen("("))
                {
                    tiefe++;
                }
                else if (t[k].IstZeichen(")"))
                {
                    tiefe--;
                }
                else if (t[k].IstZeichen(";") && tiefe == 0)
                {
                    anfangAnweisung = true;
                }
            }
        }

        private static readonly HashSet<string> _sqlAnweisungen = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "MERGE", "WITH", "CREATE", "ALTER", "DROP", "TRUNCATE", "COMMIT",
            "ROLLBACK", "LOCK", "GRANT", "REVOKE", "COMMENT", "CALL", "SET", "REFRESH"
        };

        /// <summary>INSERT ALL INTO t VALUES (...) INTO t VALUES (...) SELECT * FROM DUAL wird eine Folge von INSERTs.</summary>
        private static List<Token> InsertAll(List<Token> t)
        {
            int ins = NaechsterIndex(t, -1);
            int all = ins < 0 ? -1 : NaechsterIndex(t, ins);
            if (all < 0 || !t[ins].Ist("INSERT") || !t[all].Ist("ALL"))
            {
                return t;
            }
            Tiefen(t);
            StringBuilder sb = new StringBuilder();
            int i = NaechsterIndex(t, all);
            while (i >= 0 && t[i].Ist("INTO"))
            {
                int ende = i;
                while (ende + 1 < t.Count && !(t[ende + 1].Tiefe == 0 && (t[ende + 1].Ist("INTO") || t[ende + 1].Ist("SELECT"))))
                {
                    ende++;
                }
                // Only the INTO ... VALUES parts are copied; the closing top-level SELECT is
                // dropped. So "INSERT ALL INTO a VALUES (1) INTO b VALUES (2) SELECT * FROM DUAL"
                // becomes two plain INSERTs, each run exactly once. Oracle runs every INTO once
                // per row of that SELECT, so the results match only when the SELECT returns one
                // row.
                sb.Append("INSERT ").Append(TextVon(t, i, ende).Trim()).Append(";\n");
                i = NaechsterIndex(t, ende);
            }
            if (sb.Length == 0)
            {
                sb.Append("SELECT NULL WHERE false");
            }
            return Zerlegen(sb.ToString());
        }

        private static string ErstesWort(List<Token> t)
        {
            int i = NaechsterIndex(t, -1);
            return i >= 0 && t[i].Art == Art.Wort ? t[i].Text.ToUpperInvariant() : "";
        }

        private static int NaechsterIndex(List<Token> t, int i)
        {
            for (int k = i + 1; k < t.Count; k++)
            {
                if (t[k].Art != Art.Leer && t[k].Text != "")
                {
                    return k;
                }
            }
            return -1;
        }

        private static int VorherIndex(List<Token> t, int i)
        {
            for (int k = i - 1; k >= 0; k--)
            {
                if (t[k].Art != Art.Leer && t[k].Text != "")
                {
                    return k;
                }
            }
            return -1;
        }

        private static int Schliessende(List<Token> t, int auf)
        {
            for (int k = auf + 1; k < t.Count; k++)
            {
                if (t[k].IstZeichen(")") && t[k].Tiefe == t[auf].Tiefe)
                {
                    return k;
                }
            }
            return -1;
        }

        /// <summary>Die durch Kommas getrennten Argumente der Klammer ab auf (als umgeschriebener Text).</summary>
        private static List<string> Argumente(List<Token> t, int auf, out int zu)
        {
            List<string> a = new List<string>();
            zu = Schliessende(t, auf);
            if (zu < 0)
            {
                return a;
            }
            int start = auf + 1;
            for (int k = auf + 1; k <= zu; k++)
            {
                if (k == zu || t[k].IstZeichen(",") && t[k].Tiefe == t[auf].Tiefe + 1)
                {
                    a.Add(TextVon(t, start, k - 1).Trim());
                    start = k + 1;
                }
            }
            return a;
        }

        private static string TextVon(List<Token> t, int von, int bis)
        {
            StringBuilder sb = new StringBuilder();
            for (int k = von; k <= bis && k < t.Count; k++)
            {
                sb.Append(t[k].Text);
            }
            return sb.ToString();
        }

        /// <summary>Die Tokens von..bis werden durch einen Text ersetzt (im ersten Token; die Tiefen bleiben).</summary>
        private static void Ersetzen(List<Token> t, int von, int bis, string text)
        {
            t[von].Text = text;
            for (int k = von + 1; k <= bis; k++)
            {
                t[k].Text = "";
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
