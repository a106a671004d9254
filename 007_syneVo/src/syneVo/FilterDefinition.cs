/*
 * Turns a list of filter conditions, plus an optional predefined filter, into a SQL WHERE fragment
 * whose syntax depends on the database system set on the main form. The public GibSQL cuts the
 * condition list into groups at each "vereinigen" entry, has the private overload AND-join the
 * conditions of each group, and joins the groups with OR. Conditions with a non-null fb.FI are
 * first collected per table id in m_UTabSQLMap; GibSQLUTab then turns each entry into a "main key
 * IN (nested subquery)" clause by walking the parent chain in table metadata. GibSpezialFilterSQL
 * turns date-range operator names such as "Heute" into BETWEEN predicates. The private overload
 * clears m_UTabSQLMap on each call, so GibSQLUTab only sees the conditions of the group being
 * built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using SYVELIO;
using cvBRIDETEC;

namespace syneVo
{
    // Klasse zur Beschreibung der Bedingungen bei der Datenfilterung
    public class FilterDefinition
    {
        /// <summary>
        /// Fills m_SpezialFilter here, so every instance knows the date-range operator names before
        /// GibSQL runs.
        /// </summary>
        public FilterDefinition()
        {
            LadeSpezielleFilter();
        }

        #region öffentliche Variablen
        public string m_TabellenId;
        public bool m_aktiv;
        /// <summary>
        /// Order matters: a "vereinigen" entry closes the group of conditions before it. Both loops
        /// cast every element to FilterBedingung, so the list must hold only that type.
        /// </summary>
        public ArrayList m_FilterBedingungen = new ArrayList();
        /// <summary>
        /// Maps a table id to the AND-joined predicates of the current group's conditions that have
        /// a non-null fb.FI. It is cleared at the start of each private GibSQL call and read by
        /// GibSQLUTab before that call returns.
        /// </summary>
        private Dictionary<string, string> m_UTabSQLMap = new Dictionary<string, string>();
        /// <summary>
        /// Operator names that skip the normal operator and type mapping and go straight to
        /// GibSpezialFilterSQL. The Contains check is exact and case-sensitive.
        /// </summary>
        public List<string> m_SpezialFilter = new List<string>();
        /// <summary>
        /// An empty string means no predefined filter. Otherwise the id goes to FilterVordefInfo,
        /// and the content it returns is placed inside an IN list on the key field.
        /// </summary>
        public string m_FilterVordefId = "";
        #endregion

        #region Methoden

        // SQL-Generierung auf Grundlage der Filterbedingungen
        public string GibSQL(FormHaupt frmHpt)
        {
            // Collects the finished clause. If there is no predefined filter and no condition, it
            // stays empty and the method returns "".
            string sql = "";
            string sqlIntermediate;

            // Holds the conditions seen since the last "vereinigen" entry, which is the group that
            // has not yet been turned into SQL.
            var filterBedingungenAktuell = new ArrayList();
            // Counts the groups already closed by "vereinigen". Zero means the next group to be
            // written is the first one.
            var udzaehler = 0;

            // zunächst auf Grundlage der Vordefinierten Filter
            if (m_FilterVordefId != "")
            {
                string FilterName = "";
                string FilterInh = "";
                // The predefined filter is used only when FilterVordefInfo returns true; otherwise
                // sql stays empty and it is ignored. Example: with the delimited key field [Id]
                // and the content 5,7, sql becomes "[Id] in ( 5,7 )".
                if (frmHpt.FilterVordefInfo(m_FilterVordefId, ref FilterName, ref FilterInh) == true)
                {
                    sql = string.Format("{0} in ( {1} )", frmHpt.m_TabellenInfo.SchluesselFeldMitTrenner, FilterInh);
                }
            }

            // dann auf Grundlage der definierten Filter
            foreach (FilterBedingung fb in m_FilterBedingungen)
            {
                // Operator "vereinigen" führt eine ODER-Verknüpfung zu der vorher aufgelaufenen Bedingungsgruppe herbei
                if (fb.Operator.Equals("vereinigen", StringComparison.OrdinalIgnoreCase) && filterBedingungenAktuell.Count > 0)
                {
                    // A "vereinigen" entry closes the group only if the group is non-empty. With
                    // an empty group it falls to the else branch and is added as an ordinary
                    // condition.
                    sqlIntermediate = GibSQL(frmHpt, filterBedingungenAktuell);

                    // The first group is used bare only when no predefined filter set sql.
                    // Otherwise, and for every later group, it is OR-appended in parentheses.
                    // Trace for A, B, vereinigen, C with no predefined filter: "A\nAND B", then at
                    // the end "\nOR\n( C )\n". With a predefined filter and a vereinigen entry,
                    // that filter is OR-joined with the groups. Without vereinigen it is
                    // AND-joined (see below).
                    if (udzaehler == 0 && sql == "")
                        sql = sqlIntermediate;
                    else
                        sql += string.Format("\nOR\n( {0} )\n", sqlIntermediate);

                    udzaehler++;
                    // Starts a fresh group, so the entries after the "vereinigen" are not mixed
                    // with the group just written.
                    filterBedingungenAktuell = new ArrayList();
                }
                else
                    filterBedingungenAktuell.Add(fb);
            }

            // Handles the group after the last "vereinigen", or the whole list when there was
            // none.
            if (filterBedingungenAktuell.Count > 0)
            {
                sqlIntermediate = GibSQL(frmHpt, filterBedingungenAktuell);

                // With no "vereinigen" the conditions are AND-joined to the predefined filter.
                // After any "vereinigen" the last group is OR-joined like the earlier ones. The
                // single-condition check below counts the whole list, not just this group.
                if (udzaehler == 0)
                {
                    // hier wurden weder "Vordefinierte Filter" noch "vereinigen" verwendet
                    if (m_FilterVordefId == "")
                        sql = sqlIntermediate;
                    else
                    {
                        // Klammern werden weggelassen wenn nur eine Bedingung vorliegt
                        if (m_FilterBedingungen.Count == 1)
                            sql = sql + "\nAND\n" + sqlIntermediate;
                        else
                            sql += string.Format("\nAND\n( {0} )\n", sqlIntermediate);
                    }
                }
                else
                    sql += string.Format("\nOR\n( {0} )\n", sqlIntermediate);
            }

            return sql;
        }

        // bereitet die Filter auf
        private string GibSQL(FormHaupt frmHpt, ArrayList FilterBedingungenEin)
        {
            // An empty or null group gives "". The public method only passes non-empty groups.
            if (FilterBedingungenEin == null || FilterBedingungenEin.Count == 0)
                return "";

            // Clearing here keeps each group's table predicates apart when the public method calls
            // this overload once per group.
            m_UTabSQLMap.Clear();

            // allesSQLGes collects the AND-joined predicates of conditions without fb.FI. allesSQL
            // holds the predicate of the current condition.
            var allesSQLGes = new System.Text.StringBuilder();
            string allesSQL = "";

            string FeldNameEin = "";
            string FeldNameMitTrenner = "";

            FeldInfo fi;
            foreach (FilterBedingung fb in FilterBedingungenEin)
            {
                // Finds the field in one of two ways. With fb.FI set, its FeldName is delimited
                // directly. Otherwise fb.FeldName is resolved as an alias to a field name, that
                // name is looked up in m_MapFeldInfo, and the alias is delimited.
                if (fb.FI != null)
                {
                    fi = fb.FI;
                    FeldNameMitTrenner = frmHpt.FeldNameMitTrenner(fi.FeldName);
                }
                else
                {
                    frmHpt.FeldNameAusAlias(fb.FeldName, ref FeldNameEin);
                    fi = (FeldInfo)frmHpt.m_MapFeldInfo[FeldNameEin];
                    frmHpt.FeldNameMitTrennerAusAlias(fi.FeldName, ref FeldNameMitTrenner);
                }

                // A missing FeldInfo abandons the whole group, so the caller gets an empty string
                // for it.
                if (fi == null)
                    return ""; // darf eigentlich nicht passieren

                // operat can be rewritten to "enthalten in" by the reference handling below. The
                // special-filter check and the reference branch still test the original
                // fb.Operator.
                string operat = fb.Operator;
                // value starts as fb.Wert passed through AlsTextFuerSql. The reference handling
                // may rebuild it, and the type mapping further down rewrites it again.
                string value = fb.Wert.AlsTextFuerSql();

                // A date-range operator produces a complete BETWEEN predicate. It skips operator
                // mapping, type mapping and the empty-value handling at the end of this block.
                if (m_SpezialFilter.Contains(fb.Operator))
                    allesSQL = GibSpezialFilterSQL(fb.Operator, FeldNameMitTrenner, frmHpt.m_DBMS);
                else
                {
                    #region Referenzen auswerten
                    // Referenzen auswerten
                    if (fi.Referenz_SQL != "")
                    {
                        // Maps display text (the Wert column) to key (the Schluessel column). A
                        // display text that appears twice keeps the last key read. Because the
                        // list is sorted by display text, the key lists built from it come out in
                        // that order.
                        SortedList<string, string> slWert = new SortedList<string, string>();   // Schnittstelle zur Namen-Wert-Ermittlung für für Ersatzwerte

                        // wird für Referenzen verwendet
                        try
                        {
                            // Remembers the current data source so it can be restored after
                            // reading from a field's different data source. Both the failure path
                            // and the success path below reconnect it.
                            string OrigDatenQuelle = frmHpt.m_TabellenInfo.DatenQuelle;

                            if (!string.IsNullOrWhiteSpace(fi.AbweichendeDatenquelle))
                                frmHpt.DatenQuelleVerbinden(fi.AbweichendeDatenquelle);

                            // Runs the reference query with the placeholders ^MutterIdKlausel and
                            // ^IdKlausel removed, so no id restriction applies. If the query
                            // fails, the whole group returns "".
                            if (frmHpt.m_DB.SQLAbfrage(fi.Referenz_SQL.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", "")) == false)
                            {
                                if (!string.IsNullOrWhiteSpace(fi.AbweichendeDatenquelle))
                                    frmHpt.DatenQuelleVerbinden(OrigDatenQuelle);
                                return "";
                            }
                            else
                            {
                                // The reader is disposed by the using block before the data source
                                // is switched back.
                                using (DbDataReader DatenLeser = frmHpt.m_DB.Reader)
                                {
                                    while (DatenLeser.Read() == true)
                                    {
                                        // The reference SQL must return columns named Schluessel
                                        // and Wert. Both values are trimmed, so lookups use
                                        // trimmed display texts.
                                        string Schluessel = DatenLeser["Schluessel"].ToString().Trim();
                                        string Wert = DatenLeser["Wert"].ToString().Trim();

                                        slWert[Wert] = Schluessel;
                                    }
                                }

                                if (!string.IsNullOrWhiteSpace(fi.AbweichendeDatenquelle))
                                    frmHpt.DatenQuelleVerbinden(OrigDatenQuelle);

                                // Schlüssel ermittelt - jetzt den Ersatzfilter basteln

                                value = "";  // ersetzenden Filter neu entwerfen
                                // Handles "enthalten in" and "nicht enthalten in", which both
                                // contain "enthalten". Each piece the user typed is replaced by
                                // its key when it matches a display text exactly; other pieces
                                // pass through unchanged. operat is left as it was.
                                if (fb.Operator.IndexOf("enthalten") >= 0)
                                {
                                    // The pattern matches only a comma with no comma on either
                                    // side, so a doubled comma is a literal comma. Example:
                                    // "A,,B,C" splits into "A,,B" and "C"; the first piece is
                                    // looked up as "A,B".
                                    string[] allFilters = System.Text.RegularExpressions.Regex.Split(fb.Wert, "(?<!,),(?!,)");
                                    for (int i = 0; i < allFilters.Length; i++)
                                    {
                                        if (i > 0) value += ",";
                                        string filterWert = allFilters[i].Replace(",,", ",");
                                        if (slWert.ContainsKey(filterWert))
                                        {
                                            value += slWert[filterWert].ToString().AlsTextFuerSql();
                                        }
                                        else
                                            value += allFilters[i].AlsTextFuerSql();
                                    }
                                }
                                else if (fb.Operator.IndexOf("enthält") >= 0)
                                {
                                    // "enthält nicht" also reaches this branch, because it
                                    // contains "enthält". The negation is applied here, while
                                    // choosing keys, and the SQL then uses a positive IN. Example:
                                    // with texts Berlin, Bonn and Köln and the value "B",
                                    // "enthält" picks the keys of Berlin and Bonn, and "enthält
                                    // nicht" picks only Köln's.
                                    bool vergleichsOperanden = fb.Operator.ToLower().Contains("nicht");

                                    foreach (KeyValuePair<string, string> kvp in slWert)
                                    {
                                        // Matches as a substring anywhere in the display text,
                                        // ignoring case under the current culture.
                                        bool rc = kvp.Key.IndexOf(fb.Wert, StringComparison.CurrentCultureIgnoreCase) >= 0;

                                        if (vergleichsOperanden ? !rc : rc)
                                        {
                                            if (value != "") value += ",";
                                            value += kvp.Value.AlsTextFuerSql();
                                        }
                                    }

                                    // Every substring-style operator becomes an IN over the chosen
                                    // keys, so the operator switch below maps it to "IN". If no
                                    // text matched, value stays empty.
                                    operat = "enthalten in";
                                }
                                else if (fb.Operator.IndexOf("beginnt mit") >= 0)
                                {
                                    // Direkte Programmierung einer Filter-Regel
                                    foreach (KeyValuePair<string, string> kvp in slWert)
                                    {
                                        // Keeps only the keys whose display text starts with the
                                        // typed value, ignoring case. "beginnt nicht mit" does not
                                        // contain "beginnt mit", so it reaches its own branch
                                        // below.
                                        if (kvp.Key.StartsWith(fb.Wert, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            if (value != "") value += ",";
                                            value += kvp.Value.AlsTextFuerSql();
                                        }
                                    }

                                    operat = "enthalten in";
                                }
                                else if (fb.Operator.IndexOf("beginnt nicht mit") >= 0)
                                {
                                    // Direkte Programmierung einer Filter-Regel
                                    foreach (KeyValuePair<string, string> kvp in slWert)
                                    {
                                        // Keeps the complement of the previous branch: the keys
                                        // whose display text does not start with the typed value.
                                        if (!kvp.Key.StartsWith(fb.Wert, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            if (value != "") value += ",";
                                            value += kvp.Value.AlsTextFuerSql();
                                        }
                                    }

                                    operat = "enthalten in";
                                }
                                else if (fb.Operator.IndexOf("endet mit") >= 0)
                                {
                                    // Direkte Programmierung einer Filter-Regel
                                    foreach (KeyValuePair<string, string> kvp in slWert)
                                    {
                                        // Keeps the keys whose display text ends with the typed
                                        // value, ignoring case. This branch is separate from
                                        // "endet nicht mit".
                                        if (kvp.Key.EndsWith(fb.Wert, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            if (value != "") value += ",";
                                            value += kvp.Value.AlsTextFuerSql();
                                        }
                                    }

                                    operat = "enthalten in";
                                }
                                else if (fb.Operator.IndexOf("endet nicht mit") >= 0)
                                {
                                    // Direkte Programmierung einer Filter-Regel
                                    foreach (KeyValuePair<string, string> kvp in slWert)
                                    {
                                        // Keeps the keys whose display text does not end with the
                                        // typed value.
                                        if (!kvp.Key.EndsWith(fb.Wert, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            if (value != "") value += ",";
                                            value += kvp.Value.AlsTextFuerSql();
                                        }
                                    }

                                    operat = "enthalten in";
                                }
                                else if (System.Text.RegularExpressions.Regex.IsMatch(fb.Operator, "wie regulärer Ausdruck",
                                    System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                                {
                                    // Direkte Programmierung einer Filter-Regel
                                    try
                                    {
                                        // The pattern is matched in .NET against the display
                                        // texts, not in the database. Both "wie regulärer
                                        // Ausdruck" and "nicht wie regulärer Ausdruck" reach this
                                        // branch, because the operator match is an unanchored,
                                        // case-insensitive regex.
                                        var reg = new System.Text.RegularExpressions.Regex(fb.Wert, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                        // This negation check is case-sensitive, unlike the
                                        // operator match above.
                                        bool negieren = fb.Operator.StartsWith("nicht");

                                        foreach (KeyValuePair<string, string> kvp in slWert)
                                        {
                                            string deskey = kvp.Key;
                                            if (negieren ? !reg.IsMatch(deskey) : reg.IsMatch(deskey))
                                            {
                                                if (value != "") value += ",";
                                                value += kvp.Value.AlsTextFuerSql();
                                            }
                                        }

                                        operat = "enthalten in";
                                    }
                                    catch (ArgumentException)
                                    {
                                        // An invalid pattern throws ArgumentException in the Regex
                                        // constructor. The user sees a message and the whole group
                                        // gives an empty string.
                                        SYVELIO.MeldungsFenster.Zeigen("Regulärer Ausdruck konnte nicht geparst werden.");
                                        return string.Empty;
                                    }

                                }
                                else
                                {
                                    // Comparison operators such as "gleich" need an exact
                                    // display-text match. An unknown text leaves value empty, and
                                    // the empty-value handling at the end of this block then
                                    // decides the result. For a numeric field that is "field IS
                                    // NULL".
                                    if (slWert.ContainsKey(fb.Wert))
                                        value = slWert[fb.Wert].ToString().AlsTextFuerSql();
                                    else
                                        value = "";
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // Any other failure while reading reference data is shown to the user
                            // and drops the whole group.
                            SYVELIO.MeldungsFenster.Zeigen(exc);

                            return "";
                        }
                    }
                    #endregion

                    #region Operator
                    // Maps the German operator name to its SQL operator. negiert marks the
                    // negative forms, whose predicates below put a substitute value in place of
                    // NULL so that rows with NULL still match.
                    string oper;
                    bool negiert = false;

                    // Any operator text not listed here shows a message and returns "" for the
                    // whole group. "ist nicht leer" and "nicht wie regulärer Ausdruck" do not set
                    // negiert, so they get no NULL substitution.
                    switch (operat)
                    {
                        case "gleich":
                            oper = "=";
                            break;

                        case "ungleich":
                            oper = "<>";
                            negiert = true;
                            break;

                        case "kleiner":
                            oper = "<";
                            break;

                        case "größer":
                            oper = ">";
                            break;

                        case "kleiner gleich":
                            oper = "<=";
                            break;

                        case "größer gleich":
                            oper = ">=";
                            break;

                        case "enthält":
                            oper = "LIKE";
                            break;

                        case "enthält nicht":
                            oper = "NOT LIKE";
                            negiert = true;
                            break;

                        case "beginnt mit":
                            oper = "LIKE";
                            break;

                        case "beginnt nicht mit":
                            oper = "NOT LIKE";
                            negiert = true;
                            break;

                        case "endet mit":
                            oper = "LIKE";
                            break;

                        case "endet nicht mit":
                            oper = "NOT LIKE";
                            negiert = true;
                            break;

                        case "enthalten in":
                            oper = "IN";
                            break;

                        case "nicht enthalten in":
                            oper = "NOT IN";
                            negiert = true;
                            break;

                        case "ist leer":
                            oper = "IS NULL";
                            break;

                        case "ist nicht leer":
                            oper = "IS NOT NULL";
                            break;

                        case "wie regulärer Ausdruck":
                            oper = "REGEXP_LIKE";
                            break;

                        case "nicht wie regulärer Ausdruck":
                            oper = "NOT REGEXP_LIKE";
                            break;

                        default:
                            SYVELIO.MeldungsFenster.Zeigen("Operator nicht definiert!");
                            return string.Empty;
                    }
                    #endregion

                    // By default the condition compares against one value. The IN operators
                    // replace this with a set.
                    var allValues = new HashSet<string> { value };
                    bool istgrp = false;
                    // Splits on single commas and turns each doubled comma back into one comma.
                    // The HashSet drops duplicates, so "1,2,2" becomes {"1","2"}.
                    if (operat.IndexOf("enthalten") >= 0)
                    {
                        allValues = new HashSet<string>(System.Text.RegularExpressions.Regex.Split(value, "(?<!,),(?!,)")
                            .Select(w => w.Replace(",,", ",")));
                        // Oracle rejects IN lists with more than 1000 expressions. With more
                        // values and a provider name containing "Oracle", the list switches to a
                        // tuple form of (1, value) pairs that avoids that limit.
                        if (allValues.Count > 1000 && frmHpt.m_DB.Provider.Contains("Oracle"))
                        {
                            istgrp = true;
                        }
                    }

                    IEnumerable<string> allValuesMapped;
                    object valueAlternative;

                    // Each branch quotes or converts the values for the column type and chooses
                    // valueAlternative. That is the value put in place of NULL in negated
                    // predicates, and it is picked so it cannot equal a filter value. For text
                    // columns it is a freshly generated Guid literal.
                    if (fi.FeldTyp.In("String", "Object", "Uri"))
                    {
                        allValuesMapped = allValues.Select(w => "'" + w + "'");
                        valueAlternative = string.Format("'{0}'", Guid.NewGuid());
                    }
                    else if (fi.FeldTyp == "DateTime")
                    {
                        // The substitute is DateTime.MaxValue when the filter itself contains the
                        // short date text of MinValue, and MinValue otherwise, so it never equals
                        // a filter value.
                        DateTime valueDateTime = allValues.Contains(DateTime.MinValue.ToShortDateString())
                            ? DateTime.MaxValue
                            : DateTime.MinValue;

                        if (frmHpt.m_DBMS == DBMS.Jet)
                        {
                            // Jet gets CDATE over the literal text, so the text must be in a
                            // format Jet can read.
                            allValuesMapped = allValues.Select(w => "CDATE('" + w + "')");
                            valueAlternative = "CDATE('" + valueDateTime.ToShortDateString() + "')";
                        }
                        else if (frmHpt.m_DBMS == DBMS.SQLite)
                        {
                            // emulate
                            allValuesMapped = allValues.Select(w => { DateTime.TryParse(w, out var d); return $"date('{d:u}')"; });
                            // For SQLite each value is parsed with the current culture. A value
                            // that fails to parse becomes DateTime.MinValue. The "u" format gives
                            // yyyy-MM-dd HH:mm:ssZ, and wrapping both the field and the literal in
                            // date() compares whole days only.
                            FeldNameMitTrenner = $"date({FeldNameMitTrenner})";
                            valueAlternative = $"date('{valueDateTime:u}')";
                        }
                        else if (frmHpt.m_DBMS == DBMS.SQLServer)
                        {
                            // SQL Server converts the literal text with CONVERT(DATETIME, ...), so
                            // the value must be in a form the server can read.
                            allValuesMapped = allValues.Select(w => "CONVERT(DATETIME, '" + w + "')");
                            valueAlternative = "CONVERT(DATETIME, '" + valueDateTime.ToShortDateString() + "')";
                        }
                        else
                        {
                            // For the remaining systems the TO_DATE mask is chosen from the shape
                            // of each value: DD.MM.YYYY, with HH24:MI, or with HH24:MI:SS. Any
                            // other shape gets an empty mask. The mask and the literal are paired
                            // by position in allValues.
                            var allValuesMapped0 = allValues.Select(w =>
                                Regex.IsMatch(w, @"^[0-3]\d\.[01]\d\.\d{4}$")
                                    ? "DD.MM.YYYY"
                                    : Regex.IsMatch(w, @"^[0-3]\d\.[01]\d\.\d{4} [0-2]\d:[0-5]\d$")
                                        ? "DD.MM.YYYY HH24:MI"
                                        : Regex.IsMatch(w, @"^[0-3]\d\.[01]\d\.\d{4} [0-2]\d(:[0-5]\d){2}$")
                                            ? "DD.MM.YYYY HH24:MI:SS"
                                            : string.Empty)
                                .Select((w, i) => "TO_DATE('" + allValues.ToArray()[i] + "', '" + w + "')");
                            // For exact comparisons the literal is truncated. If the longest value
                            // has 10 characters (date only) it is truncated to the day, otherwise
                            // to the minute, using TRUNC on Oracle and DATE_TRUNC elsewhere. The
                            // predicates below truncate the field the same way.
                            if (operat.In("gleich", "ungleich", "enthalten in", "nicht enthalten in"))
                            {
                                // bei Exaktwerteabfrage Zeiten ausblenden
                                allValuesMapped = allValues.Max(w => w.Length) == 10
                                    ? frmHpt.m_DBMS == DBMS.Oracle
                                        ? allValuesMapped0.Select(w => "TRUNC(" + w + ")")
                                        : allValuesMapped0.Select(w => "DATE_TRUNC('day', " + w + ")")
                                    : frmHpt.m_DBMS == DBMS.Oracle
                                        ? allValuesMapped0.Select(w => "TRUNC(" + w + ", 'MI')")
                                        : allValuesMapped0.Select(w => "DATE_TRUNC('minute', " + w + ")");
                            }
                            else
                            {
                                // Range operators such as "kleiner" keep the literal exactly as
                                // converted.
                                allValuesMapped = allValuesMapped0;
                            }

                            // The substitute always uses the date-only mask, whatever shape the
                            // filter values have.
                            valueAlternative = "TO_DATE('" + valueDateTime.ToShortDateString() + "', 'DD.MM.YYYY')";
                        }
                    }
                    else if (fi.FeldTyp == "Boolean")
                    {
                        // Postgres gets true/false literals. Every other system gets numbers, with
                        // Jet using -1 for true and 0 for false. The substitute is the opposite of
                        // the filter values: true when none of True, true, 1 or -1 is among them,
                        // and false otherwise.
                        bool boolErsetzen = frmHpt.m_DBMS != DBMS.Postgres;

                        // A value counts as true when the case-insensitive, unanchored pattern
                        // finds True, 1 or -1 anywhere in it. So "False" gives 0, while "1" gives
                        // 1, or -1 on Jet.
                        allValuesMapped = allValues.Select(w =>
                            string.Format("{0}", !Regex.IsMatch(w, "True|1|-1", RegexOptions.IgnoreCase)
                                ? boolErsetzen ? "0" : (object)false
                                : boolErsetzen
                                    ? (frmHpt.m_DBMS != DBMS.Jet) ? "1" : "-1"
                                    : (object)true));
                        // weil Access nur 0 als false kennt, aber TRUE als -1

                        valueAlternative = !allValues.Intersect(new[] { "True", "true", "1", "-1" }).Any() ?
                                (boolErsetzen ? (frmHpt.m_DBMS != DBMS.Jet) ? "1" : "-1" : (object)true) :
                                 (boolErsetzen ? "0" : (object)false);
                    }
                    else if (fi.FeldTyp == "Guid")
                    {
                        // Trims each value, removes any braces and wraps it in exactly one pair of
                        // braces, so input with or without braces gives the same literal. The
                        // substitute is a new Guid in the braced "B" format.
                        allValuesMapped = allValues.Select(w =>
                            "{" + w.Trim().Replace("{", string.Empty).Replace("}", string.Empty) + "}");
                        valueAlternative = string.Format("{0:B}", Guid.NewGuid());
                    }
                    else
                    {
                        // All other types are used as they come. The substitute is +1e125 if the
                        // filter contains the text of -1e125, and -1e125 otherwise.
                        allValuesMapped = allValues;

                        valueAlternative = Allgemein.IstTypReelleZahl(fi.FeldTyp)
                            ? allValues.Contains((-1e+125d).ToString()) ? 1e+125d : -1e+125d
                            : allValues.Contains((-1e+125d).ToString()) ? 1e+125d : (-1e+125d);
                    }

                    // Joins the mapped values with commas. Example: 5 and 7 give "5,7" normally,
                    // or "(1, 5),(1, 7)" in the Oracle tuple form.
                    value =
                        !istgrp
                            ? string.Join(",", allValuesMapped)
                            : // SQL-Normalfall
                            string.Join(",",
                                allValuesMapped.Select(b => "(1, " + b +
                                                            ")")); // ORACLE-IN-Klauselersatz wenn die Menge zu groß ist

                    // Prüfung auf Sonderzeichen im Filter
                    string escapeKlausel =
                        (value.Any(c => new[] { '_', '%' }.Contains(c))) ?
                            " ESCAPE '\\'"
                            : string.Empty;
                    // For Jet LIKE patterns the quotes are removed and "[" becomes "[[]", so a
                    // bracket matches literally. The ESCAPE clause computed just above is added
                    // only for the non-Jet forms, and only when value contains "_" or "%".
                    string valueReplUnder =
                        value.Replace("'", "")
                            .Replace("[",
                                "[[]");
                    // For the other systems the quotes are removed and "_" and "%" are escaped
                    // with a backslash. Together with ESCAPE '\', "a_b" then matches only the
                    // literal text a_b.
                    string valueReplUnderE =
                        value.Replace("'", "").Replace("_", "\\_").Replace("%", "\\%");

                    // Builds the predicate for the condition from the mapped operator, the field
                    // and the prepared value forms.
                    switch (operat)
                    {
                        case "gleich":
                        case "größer":
                        case "ungleich":
                        case "kleiner":
                        case "kleiner gleich":
                        case "größer gleich":
                            // Among these six operators only "ungleich" is negated. It compares
                            // against the NULL substitute, so a row whose field is NULL still
                            // passes. Example: COALESCE(field, -1e125) <> 5 is true when field is
                            // NULL.
                            if (negiert)
                            {
                                if (frmHpt.m_DBMS == DBMS.Jet)
                                    allesSQL = string.Format("IIF({0} IS NULL, {1}, {2}) {3} {4}",
                                        FeldNameMitTrenner, valueAlternative, FeldNameMitTrenner, oper, value);
                                else if (frmHpt.m_DBMS == DBMS.Oracle || frmHpt.m_DBMS == DBMS.Postgres)
                                {
                                    // Truncates the coalesced field to the same day or minute
                                    // precision as the literal, so a date-only "ungleich" excludes
                                    // the whole day.
                                    if (fi.FeldTyp == "DateTime")
                                    {
                                        allesSQL = (allValues.Max(w => w.Length) == 10)
                                            ? frmHpt.m_DBMS == DBMS.Oracle
                                                ? string.Format("TRUNC(COALESCE({0}, {1})) {2} {3}",
                                                    FeldNameMitTrenner, valueAlternative, oper, value)
                                                : string.Format("DATE_TRUNC('day', COALESCE({0}, {1})) {2} {3}",
                                                    FeldNameMitTrenner, valueAlternative, oper, value)
                                            : frmHpt.m_DBMS == DBMS.Oracle
                                                ? string.Format("TRUNC(COALESCE({0}, {1}), 'MI') {2} {3}",
                                                    FeldNameMitTrenner, valueAlternative, oper, value)
                                                : string.Format("DATE_TRUNC('minute', COALESCE({0}, {1})) {2} {3}",
                                                    FeldNameMitTrenner, valueAlternative, oper, value);
                                    }
                                    else
                                        allesSQL = string.Format("COALESCE({0}, {1}) {2} {3}", FeldNameMitTrenner,
                                            valueAlternative, oper, value);
                                }
                                else
                                    allesSQL = string.Format("COALESCE({0}, {1}) {2} {3}", FeldNameMitTrenner,
                                        valueAlternative, oper, value);
                            }
                            else if (frmHpt.m_DBMS == DBMS.Oracle || frmHpt.m_DBMS == DBMS.Postgres)
                            {
                                // With date-only values, "gleich" on Oracle or Postgres matches
                                // any time on that day, because both the field and the literal are
                                // truncated.
                                if (fi.FeldTyp == "DateTime")
                                {
                                    allesSQL = (allValues.Max(w => w.Length) == 10)
                                        ? frmHpt.m_DBMS == DBMS.Oracle
                                            ? $"TRUNC({FeldNameMitTrenner}) {oper} {value}"
                                            : $"DATE_TRUNC('day', {FeldNameMitTrenner}) {oper} {value}"
                                        : frmHpt.m_DBMS == DBMS.Oracle
                                            ? $"TRUNC({FeldNameMitTrenner}, 'MI') {oper} {value}"
                                            : $"DATE_TRUNC('minute', {FeldNameMitTrenner}) {oper} {value}";
                                }
                                else
                                    allesSQL = FeldNameMitTrenner + " " + oper + " " + value;
                            }
                            else
                                allesSQL = FeldNameMitTrenner + " " + oper + " " + value;
                            break;

                        case "beginnt mit":
                        case "beginnt nicht mit":
                            // Prefix match, ignoring case through UCASE on Jet or UPPER elsewhere.
                            // The negated form puts the substitute in place of NULL first, so rows
                            // with NULL are kept by "beginnt nicht mit".
                            if (frmHpt.m_DBMS == DBMS.Jet)
                            {
                                if (negiert)
                                    allesSQL =
                                        string.Format("UCASE(IIF({0} IS NULL, {1}, {2})) {3} UCASE('{4}%')",
                                            FeldNameMitTrenner, valueAlternative, FeldNameMitTrenner, oper, valueReplUnder);
                                else
                                    allesSQL = "UCASE(" + FeldNameMitTrenner + $") {oper} UCASE('{valueReplUnder}%')";
                            }
                            else
                            {
                                if (negiert)
                                    allesSQL = string.Format("UPPER(COALESCE({0}, {1})) {2} UPPER('{3}%'){4}",
                                        FeldNameMitTrenner, valueAlternative, oper, valueReplUnderE, escapeKlausel);
                                else
                                    allesSQL = $"UPPER({FeldNameMitTrenner}) {oper} UPPER('{valueReplUnderE}%'){escapeKlausel}";
                            }

                            break;

                        case "endet mit":
                        case "endet nicht mit":
                            // Suffix match, built like the prefix case but with the wildcard
                            // before the value.
                            if (frmHpt.m_DBMS == DBMS.Jet)
                            {
                                if (negiert)
                                    allesSQL = string.Format("UCASE(IIF({0} IS NULL, {1}, {2})) {3} UCASE('%{4}')",
                                        FeldNameMitTrenner, valueAlternative, FeldNameMitTrenner, oper, valueReplUnder);
                                else
                                    allesSQL = "UCASE(" + FeldNameMitTrenner + $") {oper} UCASE('%{valueReplUnder}')";
                            }
                            else
                            {
                                if (negiert)
                                    allesSQL = string.Format("UPPER(COALESCE({0}, {1})) {2} UPPER('%{3}'){4}",
                                        FeldNameMitTrenner, valueAlternative, oper, valueReplUnderE, escapeKlausel);
                                else
                                    allesSQL = $"UPPER({FeldNameMitTrenner}) {oper} UPPER('%{valueReplUnderE}'){escapeKlausel}";
                            }

                            break;

                        case "enthält":
                        case "enthält nicht":
                            // Substring match with a wildcard on both sides. The negated form
                            // again puts the substitute in place of NULL.
                            if (frmHpt.m_DBMS == DBMS.Jet)
                            {
                                if (negiert)
                                    allesSQL =
                                        string.Format("UCASE(IIF({0} IS NULL, {1}, {2})) {3} UCASE('%{4}%')",
                                            FeldNameMitTrenner, valueAlternative, FeldNameMitTrenner, oper, valueReplUnder);
                                else
                                    allesSQL = "UCASE(" + FeldNameMitTrenner + ") " + oper + " UCASE('%" +
                                               valueReplUnder + "%')";
                            }
                            else
                            {
                                if (negiert)
                                    allesSQL = string.Format("UPPER(COALESCE({0}, {1})) {2} UPPER('%{3}%'){4}",
                                        FeldNameMitTrenner, valueAlternative, oper, valueReplUnderE, escapeKlausel);
                                else
                                    allesSQL = "UPPER(" + FeldNameMitTrenner + ") " + oper + " UPPER('%" +
                                               valueReplUnderE + "%')" + escapeKlausel;
                            }

                            break;

                        case "enthalten in":
                        case "nicht enthalten in":
                            // The tuple form only occurs with an Oracle provider, so it uses TRUNC
                            // without a system check. Example: "(1, field) IN ( (1, 5),(1, 7) )".
                            if (istgrp)
                            {
                                if (negiert)
                                {
                                    allesSQL = fi.FeldTyp == "DateTime"
                                        ? (allValues.Max(w => w.Length) == 10)
                                            ? string.Format("(1, TRUNC(COALESCE({0}, {1}))) {2} ( {3} )",
                                                FeldNameMitTrenner, valueAlternative, oper, value)
                                            : string.Format("(1, TRUNC(COALESCE({0}, {1}), 'MI')) {2} ( {3} )",
                                                FeldNameMitTrenner, valueAlternative, oper, value)
                                        : string.Format("(1, COALESCE({0}, {1})) {2} ( {3} )", FeldNameMitTrenner,
                                            valueAlternative, oper, value);
                                }
                                else
                                {
                                    allesSQL = fi.FeldTyp == "DateTime"
                                        ? (allValues.Max(w => w.Length) == 10)
                                            ? string.Format("(1, TRUNC(" + FeldNameMitTrenner + ")) {0} ( {1} )", oper,
                                                value)
                                            : string.Format("(1, TRUNC(" + FeldNameMitTrenner + ", 'MI')) {0} ( {1} )",
                                                oper, value)
                                        : string.Format("(1, " + FeldNameMitTrenner + ") {0} ( {1} )", oper, value);
                                }
                            }
                            else
                            {
                                // "nicht enthalten in" puts the substitute in place of NULL, using
                                // IIF on Jet and COALESCE elsewhere, so rows with NULL pass NOT IN
                                // instead of evaluating to unknown.
                                if (negiert)
                                {
                                    if (frmHpt.m_DBMS == DBMS.Oracle || frmHpt.m_DBMS == DBMS.Postgres)
                                    {
                                        if (fi.FeldTyp == "DateTime")
                                        {
                                            allesSQL = (allValues.Max(w => w.Length) == 10)
                                                ? frmHpt.m_DBMS == DBMS.Oracle
                                                    ? string.Format("TRUNC(COALESCE({0}, {1})) {2} ( {3} )",
                                                        FeldNameMitTrenner, valueAlternative, oper, value)
                                                    : string.Format("DATE_TRUNC('day', COALESCE({0}, {1})) {2} ( {3} )",
                                                        FeldNameMitTrenner, valueAlternative, oper, value)
                                                : frmHpt.m_DBMS == DBMS.Oracle
                                                    ? string.Format("TRUNC(COALESCE({0}, {1}), 'MI') {2} ( {3} )",
                                                        FeldNameMitTrenner, valueAlternative, oper, value)
                                                    : string.Format(
                                                        "DATE_TRUNC('minute', COALESCE({0}, {1})) {2} ( {3} )",
                                                        FeldNameMitTrenner, valueAlternative, oper, value);
                                        }
                                        else
                                            allesSQL = string.Format("COALESCE({0}, {1}) {2} ( {3} )",
                                                FeldNameMitTrenner, valueAlternative, oper, value);
                                    }
                                    else if (frmHpt.m_DBMS == DBMS.Jet)
                                        allesSQL =
                                            string.Format("IIF({0} IS NULL, {1}, {2}) {3} ( {4} )",
                                                FeldNameMitTrenner, valueAlternative, FeldNameMitTrenner, oper, value);
                                    else
                                        allesSQL = string.Format("COALESCE({0}, {1}) {2} ( {3} )", FeldNameMitTrenner,
                                            valueAlternative, oper, value);
                                }
                                else if (frmHpt.m_DBMS == DBMS.Oracle || frmHpt.m_DBMS == DBMS.Postgres)
                                {
                                    if (fi.FeldTyp == "DateTime")
                                    {
                                        allesSQL = (allValues.Max(w => w.Length) == 10)
                                            ? frmHpt.m_DBMS == DBMS.Oracle
                                                ? $"TRUNC({FeldNameMitTrenner}) {oper} ( {value} )"
                                                : $"DATE_TRUNC('day', {FeldNameMitTrenner}) {oper} ( {value} )"
                                            : frmHpt.m_DBMS == DBMS.Oracle
                                                ? $"TRUNC({FeldNameMitTrenner}, 'MI') {oper} ( {value} )"
                                                : $"DATE_TRUNC('minute', {FeldNameMitTrenner}) {oper} ( {value} )";
                                    }
                                    else
                                        allesSQL = FeldNameMitTrenner + " " + oper + " ( " + value + " )";
                                }
                                else
                                    allesSQL = FeldNameMitTrenner + " " + oper + " ( " + value + " )";
                            }

                            break;

                        // value is set to a non-empty placeholder so that the empty-value handling
                        // below leaves this IS NULL or IS NOT NULL predicate as it is.
                        case "ist leer":
                        case "ist nicht leer":
                            allesSQL = FeldNameMitTrenner + " " + oper;
                            value = "xxxx";
                            break;

                        case "wie regulärer Ausdruck":
                            // Only reached when the field has no reference SQL. The prepared value
                            // is passed as the pattern argument.
                            allesSQL = "REGEXP_LIKE( " + FeldNameMitTrenner + ", " + value + " )";
                            break;

                        case "nicht wie regulärer Ausdruck":
                            allesSQL = "NOT REGEXP_LIKE( " + FeldNameMitTrenner + ", " + value + " )";
                            break;
                    }

                    // An empty text on a text field maps to '' and is widened to also match NULL.
                    // Example: "gleich" with empty input gives "(field = '' OR field IS NULL)". An
                    // empty unquoted value, such as one from a numeric field, replaces the
                    // predicate with IS NULL.
                    if (value == "''")
                        allesSQL = "(" + allesSQL + " OR " + FeldNameMitTrenner + " IS NULL)";
                    else if (value == "")
                        allesSQL = FeldNameMitTrenner + " IS NULL";
                }

                // Predicates of conditions with a non-null fb.FI are kept per table id and not
                // joined directly. Several conditions on the same table are AND-joined in the
                // order they occur.
                if (fb.FI != null)
                {
                    if (!m_UTabSQLMap.ContainsKey(fb.FI.TabellenId))
                        m_UTabSQLMap[fb.FI.TabellenId] = allesSQL;
                    else
                    {
                        // The combined predicate replaces the old map entry, so only one entry per
                        // table remains.
                        allesSQL = m_UTabSQLMap[fb.FI.TabellenId] + " AND " + allesSQL;
                        m_UTabSQLMap.Remove(fb.FI.TabellenId);
                        m_UTabSQLMap[fb.FI.TabellenId] = allesSQL;
                    }
                }
                else
                {
                    // Direct predicates are joined with a newline and AND.
                    if (allesSQLGes.Length > 0)
                        allesSQLGes.Append("\nAND ");

                    allesSQLGes.Append(allesSQL);
                }
            }   // foreach

            // Each table id collected for this group adds one key-IN-subquery clause. GibSQLUTab
            // reads the predicate from the map itself, so the entry's value is not used here.
            foreach (KeyValuePair<string, string> sqlu in m_UTabSQLMap)
            {
                string uTabId = sqlu.Key;

                allesSQL = GibSQLUTab(frmHpt, uTabId);

                if (allesSQLGes.Length > 0)
                    allesSQLGes.Append(" AND ");

                allesSQLGes.Append(allesSQL);
            }   // foreach

            return allesSQLGes.ToString();
        }

        // liefert das Sql-Kommando in Verbindung mit Untertabellen
        private string GibSQLUTab(FormHaupt frmHaupt, string TabIdEin)
        {
            // Builds "main key IN (subquery)" for one table id by walking from that table up its
            // chain of mother tables to the main table, nesting one SELECT per level. It runs its
            // queries on m_DBPara and reads the level filters from m_UTabSQLMap.
            bool resultOK;
            string sql;
            string sqlR = "";
            string sqlU;
            string tabId = TabIdEin;
            string tabIdM, matFeld, schluessel;
            DB datenbank = frmHaupt.m_DBPara;

            #region auf Mastertabellenverweise testen
            var uebergeordneteTabellen = new Dictionary<string, bool>();

            // Reads the sub-tables listed for the main table in T_Untertabellen_Referenzen. For
            // these, the main table is taken as the direct mother regardless of their MutterId.
            sql = string.Format("SELECT Id_Untertabelle \n" +
                                "FROM T_Untertabellen_Referenzen \n" +
                                "WHERE Id_Muttertabelle = '{0}'", frmHaupt.m_TabellenInfo.Id);

            // A failed query makes the whole clause empty.
            if (!(resultOK = datenbank.SQLAbfrage(sql)))
                return "";
            else
            {
                while (datenbank.Reader.Read())
                {
                    string uebergtab = datenbank.Reader[0].ToString();

                    // Only the keys of this dictionary are used; the stored flag is always true at
                    // this point.
                    uebergeordneteTabellen[uebergtab] = resultOK;
                }
            }

            // Closes the reader before the next query on the same connection.
            datenbank.Reader.Close();
            #endregion

            // hier wird bei mehreren Ebenen rekursiv vorgegangen
            int iebene = 1;
            // Each pass reads the metadata of tabId, adds one nesting level and moves to its
            // mother table.
            while (true)
            {
                // On SQLite the SQL_Alternativ column is read under the alias SQL, so the code
                // below reads the same column name on every system.
                sql = string.Format("\r\nSELECT \r\n  MutterId, \r\n  MutterIdFeld, \r\n  SchlüsselFeld, \r\n  [{1}] AS [SQL]\r\nFROM \r\n  T_Sachdaten_Tabellen \r\nWHERE \r\n  Id = '{0}' ", tabId, frmHaupt.m_DBMS == DBMS.SQLite ? "SQL_Alternativ" : "SQL");

                resultOK = datenbank.SQLAbfrage(sql);

                // A failed metadata query or a missing metadata row returns an empty string.
                if (!resultOK)
                    return "";

                // zu den Variablen tabIdM, matFeld, sqlU, schluessel
                if (datenbank.Reader.Read())
                {
                    tabIdM = datenbank.Reader["MutterId"].ToString();
                    matFeld = datenbank.Reader["MutterIdFeld"].ToString();
                    schluessel = datenbank.Reader["SchlüsselFeld"].ToString();
                    sqlU = datenbank.Reader["SQL"].ToString();
                    datenbank.Reader.Close();
                }
                else
                    return "";

                // falls die Tabelle über UI-Nummer verknüpft ist, darf die direkte Mutter nicht das UI ausweisen
                if (uebergeordneteTabellen.ContainsKey(tabId))
                    tabIdM = frmHaupt.m_TabellenInfo.Id;

                // Uses the predicate collected for this table, if any. The first level always has
                // one, because the walk starts from a map key. Just above, a table listed in
                // T_Untertabellen_Referenzen gets the main table as mother, which ends the walk
                // after this level.
                string sqlUFilter = "";
                if (m_UTabSQLMap.ContainsKey(tabId))
                {
                    sqlUFilter = m_UTabSQLMap[tabId];   // Filter zu Feldern der Ebene suchen
                }

                // Level one selects the mother-id field of the filtered table's rows. Each deeper
                // level selects its own mother-id field for the rows whose key is in the previous
                // level's result, plus that level's own filter if it has one. Example: C under B
                // under main A gives SELECT C.mother FROM C WHERE filter, then SELECT B.mother
                // FROM B WHERE key IN (that).
                if (iebene == 1)
                {
                    sqlR = string.Format("\r\nSELECT \r\n  {0} \r\nFROM \r\n  ( \r\n{1}\r\n  ) {2} \r\nWHERE \r\n  {3} ",
                        frmHaupt.FeldNameMitTrenner(matFeld), sqlU, frmHaupt.m_SubSQLAlias, sqlUFilter);
                }
                else
                {
                    sqlR = string.Format("\r\nSELECT \r\n  {0} \r\nFROM \r\n  ( \r\n{1}\r\n  ) {2}\r\nWHERE \r\n  {3} IN ( \r\n{4} \r\n         ) ", frmHaupt.FeldNameMitTrenner(matFeld), sqlU, frmHaupt.m_SubSQLAlias, schluessel, sqlR);
                    if (sqlUFilter != "")
                        sqlR += " AND " + sqlUFilter;
                }

                // The placeholders are removed, so the table SQL texts are not restricted to
                // specific ids.
                sqlR = sqlR.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", "");

                // The loop stops only here or when a lookup fails, so every MutterId chain must
                // lead to the main table's id.
                if (tabIdM == frmHaupt.m_TabellenInfo.Id)
                    break;
                else
                {
                    iebene++;
                    tabId = tabIdM;
                }
            }   // while

            // Wraps the nested selection in an IN on the main table's key field.
            sql = string.Format("\r\n{0} IN ( \r\n{1} \r\n       )",
                frmHaupt.FeldNameMitTrenner(frmHaupt.m_TabellenInfo.SchluesselFeld), sqlR);

            return sql;
        }
        #endregion

        #region aufgelöste Filter
        // legt die Namen der speziellen Zeitraumfilter fest
        private void LadeSpezielleFilter()
        {
            // These names must match the strings tested in GibSpezialFilterSQL exactly, because
            // m_SpezialFilter.Contains sends only these operators there.
            m_SpezialFilter.Add("Morgen");

            m_SpezialFilter.Add("Heute");

            m_SpezialFilter.Add("Gestern");

            m_SpezialFilter.Add("Nächste Woche");

            m_SpezialFilter.Add("Diese Woche");

            m_SpezialFilter.Add("Letzte Woche");

            m_SpezialFilter.Add("Nächsten Monat");

            m_SpezialFilter.Add("Diesen Monat");

            m_SpezialFilter.Add("Letzten Monat");

            m_SpezialFilter.Add("Nächstes Quartal");

            m_SpezialFilter.Add("Dieses Quartal");

            m_SpezialFilter.Add("Letztes Quartal");

            m_SpezialFilter.Add("Nächstes Jahr");

            m_SpezialFilter.Add("Dieses Jahr");

            m_SpezialFilter.Add("Letztes Jahr");
        }

        private string GibSpezialFilterSQL(string Operator, string FeldNameTrenner, DBMS dbms)
        {
            string sql = "";

            // Start and end of the range as dd.MM.yyyy text. An operator that is not listed leaves
            // both empty.
            string parameter1 = "";
            string parameter2 = "";

            // Single-day operators use the same day as both start and end, so BETWEEN covers that
            // one day.
            if (Operator == "Morgen")
            {
                parameter1 = DateTime.Now.AddDays(1).ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.AddDays(1).ToString("dd.MM.yyyy");
            }
            else if (Operator == "Heute")
            {
                parameter1 = DateTime.Now.ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.ToString("dd.MM.yyyy");
            }
            else if (Operator == "Gestern")
            {
                parameter1 = DateTime.Now.AddDays(-1).ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.AddDays(-1).ToString("dd.MM.yyyy");
            }
            else if (Operator == "Nächste Woche")
            {
                // Week, month, quarter and year bounds come from DateTime extension methods called
                // on DateTime.Now, so the result depends on the moment the SQL is built.
                parameter1 = DateTime.Now.FirstDayOfNextWeek().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfNextWeek().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Diese Woche")
            {
                parameter1 = DateTime.Now.FirstDayOfWeek().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfWeek().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Letzte Woche")
            {
                parameter1 = DateTime.Now.FirstDayOfLastWeek().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfLastWeek().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Nächsten Monat")
            {
                parameter1 = DateTime.Now.FirstDayOfNextMonth().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfNextMonth().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Diesen Monat")
            {
                parameter1 = DateTime.Now.FirstDayOfMonth().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfMonth().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Letzten Monat")
            {
                parameter1 = DateTime.Now.FirstDayOfLastMonth().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfLastMonth().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Nächstes Quartal")
            {
                parameter1 = DateTime.Now.FirstDayOfNextQuarter().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfNextQuarter().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Dieses Quartal")
            {
                parameter1 = DateTime.Now.FirstDayOfQuarter().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfQuarter().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Letztes Quartal")
            {
                parameter1 = DateTime.Now.FirstDayOfLastQuarter().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfLastQuarter().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Nächstes Jahr")
            {
                parameter1 = DateTime.Now.FirstDayOfNextYear().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfNextYear().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Dieses Jahr")
            {
                parameter1 = DateTime.Now.FirstDayOfYear().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfYear().ToString("dd.MM.yyyy");
            }
            else if (Operator == "Letztes Jahr")
            {
                parameter1 = DateTime.Now.FirstDayOfLastYear().ToString("dd.MM.yyyy");
                parameter2 = DateTime.Now.LastDayOfLastYear().ToString("dd.MM.yyyy");
            }

            // Jet reads the dd.MM.yyyy text through CDATE.
            if (dbms == DBMS.Jet)
            {
                // Berücksichtigung des Accessformates
                sql = string.Format("{0} BETWEEN CDATE('{1}') AND CDATE('{2}')", FeldNameTrenner, parameter1, parameter2);
            }
            else if (dbms == DBMS.SQLite || dbms == DBMS.Postgres) // workaround: hier hilft auch die etwas behäbige ISO-Form
            {
                // The text is parsed back with the current culture and written in the "u" form
                // yyyy-MM-dd HH:mm:ssZ. Text that fails to parse, such as the empty bounds of an
                // unlisted operator, becomes DateTime.MinValue. Wrapping the field in date()
                // compares whole days.
                DateTime.TryParse(parameter1, out var p1);
                DateTime.TryParse(parameter2, out var p2);

                sql = string.Format("date({0}) BETWEEN date('{1:u}') AND date('{2:u}')", FeldNameTrenner, p1, p2);
            }
            else if (dbms == DBMS.SQLServer)
            {
                // Berücksichtigung des SQLServerformates
                sql = string.Format("{0} BETWEEN CONVERT(DATETIME,'{1}') AND CONVERT(DATETIME,'{2}')", FeldNameTrenner, parameter1, parameter2);
            }
            else
            {
                // Berücksichtigung des Oracleformates
                sql = string.Format("{0} BETWEEN TO_DATE('{1}', 'DD.MM.YYYY') AND TO_DATE('{2}', 'DD.MM.YYYY')", FeldNameTrenner, parameter1, parameter2);

            }
            return sql;
        }
        #endregion
    }   // class
}   // namespace
