/*
 * Loads what a calculation run needs from the database into the Rechenkern's shared fields.
 * InitRechenstapel collects the Rechenwege of a stack given by name or id, descending into stacks
 * used as steps, and records the Stoffgruppen and Stoffe they use. InitRechenwege and InitFormeln
 * build on m_Rechenwege to load the steps and formulas. InitFormeln rewrites special function
 * calls in the formula text into prefixed variable names and sets the flags and lists for
 * point-source aggregation, groundwater transfer, load calculation and balance-period means. It
 * reads the family names that InitVariablenFamilien collects, so families only count if that
 * method has run first. Each method returns false and sets AusStatus on failure; all share the
 * m_DB connection and its single Reader, which is closed after each result set before the next
 * query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.Common;
using SYVELIO;
using System.Runtime.CompilerServices;
using DevExpress.LookAndFeel;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using iGreen.Controls.uControls.uLabelX;
using DevExpress.XtraEditors;
using System.Text;
using NpgsqlTypes;
using System.Net.Mail;
using System.Reflection.Emit;
using System.Globalization;

namespace MoRE.Rechenkern
{
  /// <summary>
  /// Implementation MoRE Rechenkern
  /// </summary>
  public partial class Rechenkern : IDisposable
  {
    /// <summary>
    /// initialisiert Rechenkern
    /// </summary>
    /// <param name="RechenstapelName"></param>
    /// <param name="RechenstapelId"></param>
    /// <param name="Stufe">Verschachtelungsstufe, wird automatisch hochgezählt</param>
    /// <returns></returns>
    public bool InitRechenstapel(string RechenstapelName, string RechenstapelId, int Stufe = 1)
    {
      if(m_logDebugEnabled)
        m_logger.Debug("In InitRechenstapel()");

      // Receives the SQL template from GibParSQL by ref; placeholders starting with ^ are then
      // replaced by text.
      string SQL = "";
      // bestimmt welche Stoffgruppen in den verwendeten Rechenwegen vorkommen
      Dictionary<string, bool> VerwendeteStoffgruppen = new Dictionary<string, bool>();

      // initialisiert Mehrsprachigkeit
      if(EinDol is null)
      {
        // Created on first use; it translates status texts and the localized keys that are
        // substituted into the SQL.
        EinDol = new Dolmetscher();
      }

      //
      //--- allgemeine Werte festlegen
      //

      //--- Datenbankverbindung herstellen ---
      if(!(DBVerbinden()))
      {
        // The database layer's own status text is passed on as the reason for failure.
        AusStatus = m_DB.AusStatus;
        return false;
      }

      //--- beim Init des Hauptstapels alles löschen ---
      if(Stufe == 1)
      {
        // Only the top-level call clears the collections. Nested calls (Stufe 2, 3, …) append to
        // the same lists, so clearing there would drop the Rechenwege already gathered by the
        // enclosing stack.
        m_Rechenwege.Clear();
        m_StoffgruppenVerwendet?.Clear();
        m_StoffeVerwendet?.Clear();
      }

      //--- Init Datenbankparameter ---
      //--- MoRE-Parameter aus der Datenbank (indiv. je nach Modell) holen ---
      if(!(InitParameterDatenbank()))
        return false;

      //
      //--- Rechenwege aus Datenbank holen ---
      //

      if(!string.IsNullOrEmpty(RechenstapelName))
      {
        // The name takes precedence: if both name and id are given, only the name is used.
        if(!(GibParSQL("Rechenwege nach Rechenstapel", ref SQL)))
        {
          AusStatus = m_DB.AusStatus;
          return false;
        }
        // Single quotes are doubled so the name can sit inside an SQL string literal, e.g. a'b
        // becomes a''b.
        SQL = SQL.Replace("^Rechenstapel", RechenstapelName.Replace("'", "''"));
        // The placeholder is replaced by the translated topic key under which the Stoffgruppen are
        // stored.
        SQL = SQL.Replace("^Metadaten > Stoffe > Stoffgruppe", EinDol.Ueb("Metadaten > Stoffe > Stoffgruppe"));
      }
      else if(!string.IsNullOrEmpty(RechenstapelId))
      {
        if(!(GibParSQL("Rechenwege nach RechenstapelId", ref SQL)))
        {
          AusStatus = m_DB.AusStatus;
          return false;
        }
        // The id is inserted into the SQL without quotes, so it must parse as a whole number under
        // invariant culture first; "42" passes, while "4a" fails with the not-found message.
        if(!long.TryParse(RechenstapelId, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
        {
          AusStatus = string.Format(EinDol.Ueb("UDV", "keine Rechenwege im Rechenstapel \"{0}\" gefunden!"), RechenstapelId);
          return false;
        }
        SQL = SQL.Replace("^RechenstapelId", RechenstapelId);
        SQL = SQL.Replace("^Metadaten > Stoffe > Stoffgruppe", EinDol.Ueb("Metadaten > Stoffe > Stoffgruppe"));
      }
      else
      {
        AusStatus = EinDol.Ueb("UDV", "weder StapelName noch StapelId übergeben!");
        return false;
      }

      // RS: SQL-Abfrage der Rechenwege

      if(!(m_DB.SQLAbfrage(SQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      // Rows are buffered and the reader is closed before they are processed, because the nested
      // InitRechenstapel call below runs its own queries through the same m_DB.
      var RechenwegeTemp = new List<RechenwegInfo>();

      while(m_DB.Reader.Read())
      {
        var RechenwegInfoTemp = new RechenwegInfo();

        RechenwegInfoTemp.RechenstapelName = RechenstapelName;
        // A row refers either to a Rechenweg or to another stack used as a step; in nested calls
        // RechenstapelName is empty because the recursion passes "".
        RechenwegInfoTemp.Id_Rechenweg = m_DB.Reader["id_rechenweg"].ToString();
        RechenwegInfoTemp.Id_RechenstapelAlsSchritt = m_DB.Reader["id_rechenstapel_als_schritt"].ToString();
        RechenwegInfoTemp.Thema = m_DB.Reader["Thema"].ToString().Trim();
        RechenwegInfoTemp.Stoffgruppe = m_DB.Reader["Stoffgruppe"].ToString().Trim();
        RechenwegInfoTemp.Variante = m_DB.Reader["Variante"].ToString().Trim();

        // VerwendeteStoffgruppen is local to this level and drives the Stoffe query below, while
        // m_StoffgruppenVerwendet accumulates the groups of every level; both skip empty and
        // already known groups.
        RechenwegeTemp.Add(RechenwegInfoTemp);

        // nur die "Spitze" eines Rechenwegs interessiert uns. Tiefergelegene results werden bei der FormelVariablen 
        // gefiltert
        if(RechenwegInfoTemp.Stoffgruppe != "" && !VerwendeteStoffgruppen.ContainsKey(RechenwegInfoTemp.Stoffgruppe))
          VerwendeteStoffgruppen[RechenwegInfoTemp.Stoffgruppe] = true;

        // falls der Rechenstapel unverzweigt ist
        if(RechenwegInfoTemp.Stoffgruppe != "" && !m_StoffgruppenVerwendet.Contains(RechenwegInfoTemp.Stoffgruppe))
          m_StoffgruppenVerwendet.Add(RechenwegInfoTemp.Stoffgruppe);
      }
      // Closing here frees the shared reader for the recursion in the loop below.
      m_DB.Reader.Close();

      foreach(var RechenwegInfoTemp in RechenwegeTemp)
      {
        // Rows with a Rechenweg id are taken directly; rows with only a stack id are nested
        // stacks; rows with neither are ignored.
        if(!string.IsNullOrEmpty(RechenwegInfoTemp.Id_Rechenweg))
          m_Rechenwege.Add(RechenwegInfoTemp);
        else if(!string.IsNullOrEmpty(RechenwegInfoTemp.Id_RechenstapelAlsSchritt))
        {
          // Outside balance-period mode the nested stack is expanded recursively one level deeper.
          // In balance-period mode it is not expanded and only its id is kept; with several such
          // rows the last one wins.
          if(!m_fgBilanzzeitraum)
          {
            // A failing nested load ends the whole init and keeps the AusStatus set by the inner
            // call.
            if(!InitRechenstapel("", RechenwegInfoTemp.Id_RechenstapelAlsSchritt, Stufe+1))
              return false;
          }
          else
            m_BilanzzeitraumRechenstapelId = Convert.ToInt16(RechenwegInfoTemp.Id_RechenstapelAlsSchritt);
        }
      }

      // Rechenwege wurden gefunden?
      if(m_Rechenwege.Count == 0)
      {
        // The count includes Rechenwege added by enclosing levels, so a nested stack without own
        // Rechenwege only fails here if nothing has been collected yet. The message names the
        // stack by name, or by id when no name was given.
        AusStatus = string.Format(EinDol.Ueb("UDV", "keine Rechenwege im Rechenstapel \"{0}\" gefunden!"), string.IsNullOrEmpty(RechenstapelName) ? RechenstapelId : RechenstapelName);
        return false;
      }

      //Stoffgruppen mit Stoff holen, die im gegenwärtigen Rechenstapel verwendet werden
      if(VerwendeteStoffgruppen.Count > 0)
      {
        // Builds a quoted list for the IN clause, e.g. groups A and B'x give 'A', 'B''x'.
        string varVerwendeteStoffgruppen = "";

        foreach(KeyValuePair<string, bool> kvp in VerwendeteStoffgruppen)
        {
          if(varVerwendeteStoffgruppen != "")
            varVerwendeteStoffgruppen += ", ";

          varVerwendeteStoffgruppen += "'" + kvp.Key.Replace("'", "''") + "'";
        }

        // Selects each distinct Stoff whose group's translated value (ma.wert) is in the list.
        // Under SQLite the schema-qualified table names are wrapped in double quotes so each
        // dotted name is read as one identifier.
        SQL =
$@"
SELECT DISTINCT 
  stoff_lang 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_flaeche_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vfz JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_stoffzuordnung{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} sz 
                                         ON   vfz.id_stoff = sz.id  
                                         LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} ma 
                                         ON        ma.thema = '{EinDol.Ueb("Metadaten > Stoffe > Stoffgruppe")}' 
                                                   AND ma.schluessel = sz.stoffgruppe 
WHERE 
  ma.wert IN ( {varVerwendeteStoffgruppen} ) 
ORDER BY 
  stoff_lang 
";
        if(!(m_DB.SQLAbfrage(SQL)))
        {
          AusStatus = m_DB.AusStatus;
          return false;
        }

        // The using block disposes the reader once all Stoffe have been read.
        using(DbDataReader Reader = m_DB.Reader)
        {
          while(Reader.Read())
          {
            string stoff = Reader[0].ToString().Trim();
            m_StoffeVerwendet.Add(stoff);
          }
        }
      }

      return true;
    }

    /// <summary>
    /// hält eine Liste der im aktiven Rechenstapel vorkommenden Rechenschritte bereit
    /// </summary>
    /// <returns></returns>
    /// <remarks>Aus den Rechenschritten ergeben sich die auszuführenden Schritte</remarks>
    private bool InitRechenwege()
    {
      // Must run after InitRechenstapel, since it reads the Rechenweg ids gathered in
      // m_Rechenwege.
      if(m_logDebugEnabled)
        m_logger.Debug("In InitRechenwege()");

      // Builds an unquoted id list, e.g. Rechenwege 3 and 7 give "3, 7", which replaces
      // ^RechenwegIds.
      string varRechenwegId = "";
      string SQL = "";

      //
      //--- Rechenschritte aus Datenbank holen ---
      //

      foreach(RechenwegInfo rw in m_Rechenwege)
      {
        if(varRechenwegId != "")
          varRechenwegId += ", ";

        varRechenwegId += rw.Id_Rechenweg;
      }

      if(!(GibParSQL("Rechenschritte nach Rechenwegen", ref SQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }
      SQL = SQL.Replace("^RechenwegIds", varRechenwegId);

      if(!(m_DB.SQLAbfrage(SQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      while(m_DB.Reader.Read())
      {
        var rsi = new RechenschrittInfo();

        rsi.IdRechenweg = m_DB.Reader["Id_Rechenweg"].ToString().Trim();
        // Each step links a Rechenweg to the id of the formula it runs; InitFormeln loads the
        // formulas for the same Rechenwege.
        rsi.IdFormel = Convert.ToInt32(m_DB.Reader["Id_FormelInhalt"]);
        rsi.Schritt = m_DB.Reader["Schritt"].ToString().Trim();

        m_Rechenschritte.Add(rsi);
      }

      m_DB.Reader.Close();

      // A stack whose Rechenwege have no steps at all counts as an error.
      if(m_Rechenschritte.Count == 0)
      {
        AusStatus = EinDol.Ueb("UDV", "keine Rechenschritte im Rechenstapel gefunden!");
        return false;
      }
      return true;
    }

    /// <summary>
    /// Strips the first known function prefix from a variable name and describes the call in
    /// MoReFunktionAus. Example: "more_fne_tot_q" fails the first four prefixes, then
    /// "more_fne_tot_" is removed, giving "q" and "more_fne_tot( q )". Names without the more_ or
    /// iwg_ start, or with no listed prefix, come back unchanged with an empty function text.
    /// </summary>
    private string VarNameOhneMoREFunktionPrefix(string VarNameEin, out string MoReFunktionAus)
    {
      if(m_logDebugEnabled) m_logger.Debug("In VarNameOhneMoREFunktionPrefix()");

      MoReFunktionAus = "";

      // Quick exit: every listed prefix starts with more_ or iwg_.
      if(!(VarNameEin.StartsWith("more_") || VarNameEin.StartsWith("iwg_")))
        return VarNameEin;

      string[] FunktionenTemp = new string[] { "more_gwtrans_", "iwg_gwtrans_", "iwg_psaggr_", "more_psaggrau_", "more_fne_all_", "more_fne_upstr_", "more_rl_upstr_", "more_fne_tot_", "more_variant_" };
      string varAusgabe = VarNameEin;

      for(int i = 0; i < FunktionenTemp.Length; i++)
      {
        string strFunktionTemp = FunktionenTemp[i];

        // Replace removes the prefix wherever it occurs in the name, not only at its start.
        varAusgabe = varAusgabe.Replace(strFunktionTemp, "");

        // The loop stops at the first prefix that changed the name, so at most one prefix is
        // removed.
        if(!(varAusgabe == VarNameEin))
        {
          // Substring drops the trailing underscore, so "more_variant_" becomes "more_variant( …
          // )".
          MoReFunktionAus = strFunktionTemp.Substring(0, strFunktionTemp.Length - 1) + "( " + varAusgabe + " )";
          break;
        }
      }

      return varAusgabe;
    }

    /// <summary>
    /// Lädt gemäß aktivem Rechenstapel (und verwendetem Rechenweg) die aktuelle Formel.
    /// </summary>
    /// <returns></returns>
    /// <remarks>Formlen werden nur einmal geladen, auch wenn sie mehrfach in verschiedenen Rechenschritten verwendet werden.</remarks>
    private bool InitFormeln()
    {
      if(m_logDebugEnabled)
        m_logger.Debug("In InitFormeln()");

      // Ids are joined the same way as in InitRechenwege; each formula row is then cleaned, its
      // function calls rewritten, and the result parsed.
      string varRechenwegId = "";
      string SQL = "";
      string varFormel = "";

      foreach(RechenwegInfo rw in m_Rechenwege)
      {
        if(varRechenwegId != "")
          varRechenwegId += ", ";

        varRechenwegId += rw.Id_Rechenweg;
      }

      if(!(GibParSQL("Formeln nach Rechenwegen", ref SQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }
      SQL = SQL.Replace("^RechenwegIds", varRechenwegId);

      if(!(m_DB.SQLAbfrage(SQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      // Matches whole lines whose first non-blank character is #; these remark lines are removed
      // before parsing.
      Regex Rx_Formel_VarRelevant = new Regex(@"^\s*#.*$",
                                  RegexOptions.Multiline | RegexOptions.Compiled);

      // Normalizes "if (" with any whitespace to "if(".
      Regex Rx_IF = new Regex(@"\bif\s+\(",
                                  RegexOptions.IgnoreCase | RegexOptions.Compiled);

      // Removes whitespace except where it borders and, or or xor. "a + b" becomes "a+b", while "x
      // and y" keeps its spaces; a name ending in or, such as "factor", also keeps a following
      // space.
      Regex Rx_Remove_Space = new Regex(@"(?<!(and|or|xor))\s+(?!(and|or|xor))",
                                  RegexOptions.IgnoreCase | RegexOptions.Compiled);

      // Greedy, so it takes everything between the first "(" and the last ")" of a matched call,
      // e.g. "x" from "more_gwtrans(x)".
      Regex Rx_Find_Variables = new Regex(@"(?<=\().+(?=\))",
                                                  RegexOptions.Compiled);

      Regex Rx_GW_PkQGa = new Regex(@"more_psaggrau\(.+?\)|iwg_psaggr\(.+?\)",
                                                    RegexOptions.IgnoreCase | RegexOptions.Compiled);

      Regex Rx_MORE_Berechnungsjahr1 = new Regex(@"more_calc_year\(\s*\)|iwg_calc_year\(\s*\)",
                                                  RegexOptions.IgnoreCase | RegexOptions.Compiled);

      Regex Rx_MORE_GWTrans = new Regex(@"more_gwtrans\(.+?\)|iwg_gwtrans\(.+?\)",
                                                    RegexOptions.IgnoreCase | RegexOptions.Compiled);

      Regex Rx_MORE_Variant = new Regex(@"more_variant\(.+?\)",
                                                  RegexOptions.IgnoreCase | RegexOptions.Compiled);

      Regex Rx_MORE_Frachtberechnung_Upstr = new Regex(@"more_fne_upstr\(.+?\)",
                                                    RegexOptions.IgnoreCase | RegexOptions.Compiled);

      Regex Rx_MORE_Frachtberechnung = new Regex(@"more_fne_(all|tot)\(.+?\)",
                                                    RegexOptions.IgnoreCase | RegexOptions.Compiled);

      Regex Rx_MORE_Frachtberechnung_Upstr_Ref = new Regex(@"more_rl_upstr\(.+?\)",
                                                    RegexOptions.IgnoreCase | RegexOptions.Compiled);

      Regex Rx_BZR_Mittel = new Regex(@"more_bpmean\(.+?\)|iwg_bzrm\(.+?\)",
                                  RegexOptions.IgnoreCase | RegexOptions.Compiled);

      while(m_DB.Reader.Read())
      {
        // The id is the key of m_Formeln and the value that steps reference as Id_FormelInhalt.
        long varId = Convert.ToInt32(m_DB.Reader["Id"].ToString().Trim());
        string varFormelTitel = m_DB.Reader["Titel"].ToString().Trim();
        varFormel = m_DB.Reader["Formel"].ToString().Trim();
        string varVariante = m_DB.Reader["Variante"].ToString().Trim();

        string varErgebnisVariable = m_DB.Reader["ErgebnisVariable"].ToString().Trim();
        int varArtErgebnisVariable = Convert.ToInt32(m_DB.Reader["ArtErgebVar"]);

        string varArtPunktquelle = m_DB.Reader["ArtPunktQuelle"].ToString();
        // Point-related result variables need a point-source type; without one the load stops with
        // the formula title in the message, and the reader is closed first.
        if(varArtErgebnisVariable == (int)VariablenArt.Punktbezogen ||
           varArtErgebnisVariable == (int)VariablenArt.PunktZeitbezogen)
        {
          if(string.IsNullOrEmpty(varArtPunktquelle))
          {
            AusStatus = string.Format(EinDol.Ueb("keine Metadaten zu Variable {0} gefunden!"), varFormelTitel);
            m_DB.Reader.Close();
            return false;
          }
        }

        // The value becomes the PunktquellenTyp of the formula.
        int varArtPunktquelle2 = Convert.ToInt32(varArtPunktquelle);

        // Order matters: remark lines go first, then "if (" is normalized, then spaces are
        // removed. The untouched text is kept as FormelInhaltFormatiert.
        string varFormelInhaltOhneRemarkzeilen = Rx_Formel_VarRelevant.Replace(varFormel, string.Empty);

        varFormelInhaltOhneRemarkzeilen = Rx_IF.Replace(varFormelInhaltOhneRemarkzeilen, "if(");

        varFormelInhaltOhneRemarkzeilen = Rx_Remove_Space.Replace(varFormelInhaltOhneRemarkzeilen, string.Empty);

        var FormelInfoTemp = new FormelInfo();

        FormelInfoTemp.Name = varFormelTitel;
        FormelInfoTemp.Variante = varVariante;
        FormelInfoTemp.FormelInhalt = varFormelInhaltOhneRemarkzeilen;
        FormelInfoTemp.FormelInhaltFormatiert = varFormel;
        FormelInfoTemp.ErgebnisVariable = varErgebnisVariable;
        FormelInfoTemp.ArtErgebnisVariable = (VariablenArt)(varArtErgebnisVariable);
        FormelInfoTemp.PunktQuellenTyp = (PunktquellenTyp)(varArtPunktquelle2);

        // A point-related result marks the stack as using point sources. Otherwise each
        // point-source aggregate call also sets that mark and is rewritten, e.g. "iwg_psaggr(fam)"
        // becomes "more_psaggrau_fam", with "fam" registered for aggregation at 0.0.
        if(FormelInfoTemp.ArtErgebnisVariable == VariablenArt.Punktbezogen || FormelInfoTemp.ArtErgebnisVariable == VariablenArt.PunktZeitbezogen)
          m_fgRechenstapelMitPunktquellen = true;
        else
          for(Match m = Rx_GW_PkQGa.Match(FormelInfoTemp.FormelInhalt); m.Success; m = m.NextMatch())
          {
            m_fgRechenstapelMitPunktquellen = true;

            // SQL is reused here to hold the matched call text, and
            // varFormelInhaltOhneRemarkzeilen below holds its argument.
            SQL = m.Value;

            Match m1 = Rx_Find_Variables.Match(SQL);
            if(m1.Success)
            {
              varFormelInhaltOhneRemarkzeilen = m1.Value;
              // Replace rewrites every occurrence of the call, so later matches of the same call,
              // found on the earlier text, change nothing more.
              FormelInfoTemp.FormelInhalt = FormelInfoTemp.FormelInhalt.Replace(SQL, "more_psaggrau_" + varFormelInhaltOhneRemarkzeilen.Trim());

              if(!m_PunktquellenVariablenAggregate.ContainsKey(varFormelInhaltOhneRemarkzeilen))
                m_PunktquellenVariablenAggregate[varFormelInhaltOhneRemarkzeilen] = 0.0;
            }
          }

        for(Match m = Rx_MORE_Berechnungsjahr1.Match(FormelInfoTemp.FormelInhalt); m.Success; m = m.NextMatch())
        {
          // Both spellings of the calculation-year call become the single token MORE_CALC_YEAR.
          FormelInfoTemp.FormelInhalt = FormelInfoTemp.FormelInhalt.Replace(m.Value, "MORE_CALC_YEAR");
        }

        for(Match m = Rx_MORE_GWTrans.Match(FormelInfoTemp.FormelInhalt); m.Success; m = m.NextMatch())
        {
          // A groundwater-transfer call turns the mode on; its argument is listed once in
          // m_GWTrans_VarMap and the call becomes more_gwtrans_<argument>.
          m_fgGWTransfer = true;

          SQL = m.Value;

          Match m1 = Rx_Find_Variables.Match(SQL);
          if(m1.Success)
          {
            varFormelInhaltOhneRemarkzeilen = m1.Value;

            if(!m_GWTrans_VarMap.Contains(varFormelInhaltOhneRemarkzeilen))
              m_GWTrans_VarMap.Add(varFormelInhaltOhneRemarkzeilen);

            FormelInfoTemp.FormelInhalt = FormelInfoTemp.FormelInhalt.Replace(SQL, "more_gwtrans_" + varFormelInhaltOhneRemarkzeilen);
          }
        }

        for(Match m = Rx_MORE_Variant.Match(FormelInfoTemp.FormelInhalt); m.Success; m = m.NextMatch())
        {
          SQL = m.Value;

          Match m1 = Rx_Find_Variables.Match(SQL);
          if(m1.Success)
          {
            varFormelInhaltOhneRemarkzeilen = m1.Value;

            // Variant calls are only renamed to more_variant_<argument>; no flag or list is
            // touched.
            FormelInfoTemp.FormelInhalt = FormelInfoTemp.FormelInhalt.Replace(SQL, "more_variant_" + varFormelInhaltOhneRemarkzeilen);
          }
        }

        for(Match m = Rx_MORE_Frachtberechnung_Upstr.Match(FormelInfoTemp.FormelInhalt); m.Success; m = m.NextMatch())
        {
          // Upstream load calls enable load calculation. The argument is listed for it, and if the
          // formula is family-related, every member of a family with that name is listed too; e.g.
          // family fam with members fam_n and fam_p adds fam, fam_n and fam_p.
          m_fgFrachtBerechnung = true;

          SQL = m.Value;

          Match m1 = Rx_Find_Variables.Match(SQL);
          if(m1.Success)
          {
            varFormelInhaltOhneRemarkzeilen = m1.Value;

            // Once set, the family mark stays true for the formula, including for later calls
            // whose argument is not a family.
            if(m_VariablenfamilienNamen.Contains(varFormelInhaltOhneRemarkzeilen))
              FormelInfoTemp.fgVariablenFamilien = true;

            if(!(m_VariablenFuerFrachtBerechnung.Contains(varFormelInhaltOhneRemarkzeilen)))
            {
              m_VariablenFuerFrachtBerechnung.Add(varFormelInhaltOhneRemarkzeilen);

              if(FormelInfoTemp.fgVariablenFamilien)
                foreach(Variablenfamilie vff in m_Variablenfamilien)
                  if(vff.Familie == varFormelInhaltOhneRemarkzeilen)
                    if(!((m_VariablenFuerFrachtBerechnung.Contains(vff.Variablenname))))
                      m_VariablenFuerFrachtBerechnung.Add(vff.Variablenname);
            }

            FormelInfoTemp.FormelInhalt = FormelInfoTemp.FormelInhalt.Replace(SQL, "more_fne_upstr_" + varFormelInhaltOhneRemarkzeilen);
          }
        }

        for(Match m = Rx_MORE_Frachtberechnung.Match(FormelInfoTemp.FormelInhalt); m.Success; m = m.NextMatch())
        {
          // Same bookkeeping as for upstream calls; "all" and "tot" calls share one regex and are
          // told apart below.
          m_fgFrachtBerechnung = true;

          SQL = m.Value;

          Match m1 = Rx_Find_Variables.Match(SQL);
          if(m1.Success)
          {
            varFormelInhaltOhneRemarkzeilen = m1.Value;

            if(m_VariablenfamilienNamen.Contains(varFormelInhaltOhneRemarkzeilen))
              FormelInfoTemp.fgVariablenFamilien = true;

            if(!(m_VariablenFuerFrachtBerechnung.Contains(varFormelInhaltOhneRemarkzeilen)))
            {
              m_VariablenFuerFrachtBerechnung.Add(varFormelInhaltOhneRemarkzeilen);

              if(FormelInfoTemp.fgVariablenFamilien)
                foreach(Variablenfamilie vff in m_Variablenfamilien)
                  if(vff.Familie == varFormelInhaltOhneRemarkzeilen)
                    if(!((m_VariablenFuerFrachtBerechnung.Contains(vff.Variablenname))))
                      m_VariablenFuerFrachtBerechnung.Add(vff.Variablenname);
            }

            // The match text tells tot apart from all. Like the regex, this check ignores case, so
            // an upper-case MORE_FNE_TOT becomes more_fne_tot_.
            FormelInfoTemp.FormelInhalt = FormelInfoTemp.FormelInhalt.Replace(SQL, (SQL.StartsWith("more_fne_tot", StringComparison.OrdinalIgnoreCase) ? "more_fne_tot_" : "more_fne_all_") + varFormelInhaltOhneRemarkzeilen);
          }
        }

        for(Match m = Rx_MORE_Frachtberechnung_Upstr_Ref.Match(FormelInfoTemp.FormelInhalt); m.Success; m = m.NextMatch())
        {
          // Same bookkeeping for more_rl_upstr calls, which become more_rl_upstr_<argument>.
          m_fgFrachtBerechnung = true;

          SQL = m.Value;

          Match m1 = Rx_Find_Variables.Match(SQL);
          if(m1.Success)
          {
            varFormelInhaltOhneRemarkzeilen = m1.Value;

            if(m_VariablenfamilienNamen.Contains(varFormelInhaltOhneRemarkzeilen))
              FormelInfoTemp.fgVariablenFamilien = true;

            if(!(m_VariablenFuerFrachtBerechnung.Contains(varFormelInhaltOhneRemarkzeilen)))
            {
              m_VariablenFuerFrachtBerechnung.Add(varFormelInhaltOhneRemarkzeilen);

              if(FormelInfoTemp.fgVariablenFamilien)
                foreach(Variablenfamilie vff in m_Variablenfamilien)
                  if(vff.Familie == varFormelInhaltOhneRemarkzeilen)
                    if(!((m_VariablenFuerFrachtBerechnung.Contains(vff.Variablenname))))
                      m_VariablenFuerFrachtBerechnung.Add(vff.Variablenname);
            }

            FormelInfoTemp.FormelInhalt = FormelInfoTemp.FormelInhalt.Replace(SQL, "more_rl_upstr_" + varFormelInhaltOhneRemarkzeilen);
          }
        }

        // Only in balance-period mode are mean calls replaced by their bare argument and the
        // argument collected; otherwise the call text is passed to the parser unchanged.
        if(m_fgBilanzzeitraum)
        {
          for(Match m = Rx_BZR_Mittel.Match(FormelInfoTemp.FormelInhalt); m.Success; m = m.NextMatch())
          {
            SQL = m.Value;

            Match m1 = Rx_Find_Variables.Match(SQL);
            if(m1.Success)
            {
              varFormelInhaltOhneRemarkzeilen = m1.Value;

              FormelInfoTemp.FormelInhalt = FormelInfoTemp.FormelInhalt.Replace(SQL, varFormelInhaltOhneRemarkzeilen.Trim());

              if(!m_BilanzzeitraumVariablen.Contains(varFormelInhaltOhneRemarkzeilen))
                m_BilanzzeitraumVariablen.Add(varFormelInhaltOhneRemarkzeilen);
            }
          }
        }

        //
        //--- Parser füttern ---
        //

        FormelInfoTemp.Variablen = FormelParsen(FormelInfoTemp.FormelInhalt);

        // FormelParsen signals failure with null and leaves a format string in AusStatus, which is
        // filled with the formula name here.
        if(FormelInfoTemp.Variablen == null)
        {
          AusStatus = string.Format(AusStatus, FormelInfoTemp.Name);
          return false;
        }

        FormelInfoTemp.ParserVariablenDefinieren();

        // A formula is family-related if its result variable, any rewritten call argument, or any
        // parsed variable after prefix stripping is a family name; e.g. more_gwtrans_fam is
        // checked as fam.
        if(m_VariablenfamilienNamen.Contains(FormelInfoTemp.ErgebnisVariable))
          FormelInfoTemp.fgVariablenFamilien = true;

        if(!FormelInfoTemp.fgVariablenFamilien)
          FormelInfoTemp.fgVariablenFamilien = FormelInfoTemp.Variablen.Any(vi => m_VariablenfamilienNamen.Contains(VarNameOhneMoREFunktionPrefix(vi.Name, out _)));

        // Only the first row for an id is stored, but the flags and lists set above already
        // include any duplicate rows.
        if(!(m_Formeln.ContainsKey(varId)))
        {
          m_Formeln[varId] = FormelInfoTemp;
        }
      }

      m_DB.Reader.Close();

      // alle Variablen, die zu aggregieren sind, aus der Datenbank holen (bis jetzt nur die Familien, später evtl. andere Filter)
      if(m_PunktquellenVariablenAggregate.Count > 0)
      {
        // Joins the aggregate keys with commas; Allgemein.SQLStringListe turns them into the IN
        // list of the query below.
        StringBuilder m_PunktquellenVariablenAggregateVarNamen = new StringBuilder();

        foreach(KeyValuePair<string, double> kvp in m_PunktquellenVariablenAggregate)
        {
          if(m_PunktquellenVariablenAggregateVarNamen.Length > 0)
            m_PunktquellenVariablenAggregateVarNamen.Append(",");

          m_PunktquellenVariablenAggregateVarNamen.Append(kvp.Key);
        }

        // Adds every point-time variable whose familie is one of the keys, so the dictionary holds
        // both the call arguments and the member variables, each starting at 0.0.
        SQL = string.Format(@"
SELECT DISTINCT 
  vg.Name
FROM
  {0}metadaten.t_variablen_punkt_zeit{0} vpz JOIN {0}metadaten.t_variablen_gesamt{0} vg
                                             ON   vg.id = vpz.id_var
WHERE
  familie IN ( {1} )", m_DBMS == DBMS.SQLite ? "\"" : string.Empty, Allgemein.SQLStringListe(m_PunktquellenVariablenAggregateVarNamen.ToString()));

        if(!(m_DB.SQLAbfrage(SQL)))
        {
          AusStatus = m_DB.AusStatus;
          return false;
        }

        while(m_DB.Reader.Read())
        {
          string varVariable = m_DB.Reader[0].ToString();

          if(!m_PunktquellenVariablenAggregate.ContainsKey(varVariable))
            m_PunktquellenVariablenAggregate[varVariable] = 0.0;
        }
        m_DB.Reader.Close();
      }

      // Formeln wurden gefunden?
      if(m_Formeln.Count == 0)
      {
        // Also reached when the Rechenwege have no formula rows at all.
        AusStatus = EinDol.Ueb("UDV", "keine Formeln im Rechenstapel gefunden!");
        return false;
      }

      return true;
    }

    /// <summary>
    /// Prüft auf Variablen, die nicht im definiert sind.
    /// </summary>
    /// <returns></returns>
    /// <remarks>kann vorkommen wenn neue Variablen hinzugefügt werden bei Formeln, die bereits zu einem anderen
    /// Rechenwegstapel gehören</remarks>
    private bool PruefeAufUndefinierteVariablen(HashSet<string> variablenVerwendet)
    {
      if(m_logDebugEnabled)
        m_logger.Debug("In PruefeAufUndefinierteVariablen()");

      // Here only PostgreSQL leaves the name unquoted; every other DBMS gets double quotes around
      // it.
      string SQL = $@"
SELECT
  familie, 
  stoff_lang
FROM
  {((m_DBMS == DBMS.PostgreSQL) ? "" : "\"")}metadaten.v_variablen_undefiniert_stoff{((m_DBMS == DBMS.PostgreSQL) ? "" : "\"")} 
";

      if(!(m_DB.SQLAbfrage(SQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      var undefinierteVariablen = new List<(string varName, string stoff)>();

      using(DbDataReader Reader = m_DB.Reader)
      {
        while(Reader.Read())
        {
          var varName = Reader.GetString(0);
          var varStoff = Reader.GetString(1);

          // A variable is reported only if this run uses it and its Stoff is in EinStoffFilter.
          if(variablenVerwendet.Contains(varName) && EinStoffFilter.Contains(varStoff))
          {
            undefinierteVariablen.Add((varName, varStoff));
          }
        }
      }

      if(undefinierteVariablen.Count == 0)
        return true;

      // Chooses singular or plural wording by count; only the closing question goes through the
      // translator.
      var msg = "In den Formeln dieses Rechenlaufs "
                 + (undefinierteVariablen.Count == 1 ? "wird" : "werden")
                 + " folgende undefinierte Variable"
                 + (undefinierteVariablen.Count == 1 ? "" : "n")
                 + " verwendet:\n";
      foreach(var varInfo in undefinierteVariablen)
      {
        msg += "\n" + varInfo.varName + " für Stoff " + varInfo.stoff;
      }
      msg += EinDol.Ueb("\n\nDas kann zu falschen Ergebnissen führen. Möchten Sie fortsetzen?");

      // Asks the user in a modal dialog; No returns false without setting AusStatus, while Yes and
      // the no-findings case both continue.
      return MessageBox.Show(msg, EinDol.Ueb("Warnung"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
    }

    private bool InitVariablenFamilien()
    {
      if(m_logDebugEnabled) m_logger.Debug("In InitVariablenFamilien()");

      string varSQL = "";
      // Suffix is an underscore, a letter and at least one more letter or digit at the end:
      // "a_b_cd" gives "_cd", while "q_n" has no suffix.
      Regex Rx_VarSuffix = new Regex(@"_[a-z][a-z0-9]+$",
                                                        RegexOptions.IgnoreCase | RegexOptions.Compiled);

      if(!(GibParSQL("Variablenfamilen lesen", ref varSQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      if(!(m_DB.SQLAbfrage(varSQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      while(m_DB.Reader.Read())
      {
        var VariablenfamilieTemp = new Variablenfamilie();

        VariablenfamilieTemp.Familie = m_DB.Reader["familie"].ToString().Trim();
        VariablenfamilieTemp.Stoff = m_DB.Reader["stoff_lang"].ToString().Trim();
        VariablenfamilieTemp.Variablenname = m_DB.Reader["name"].ToString().Trim();

        Match m = Rx_VarSuffix.Match(VariablenfamilieTemp.Variablenname);

        if(m.Success)
        {
          VariablenfamilieTemp.Variablensuffix = m.Value;
        }
        else
        {
          // One name without a recognizable suffix stops the whole family load.
          AusStatus = string.Format(EinDol.Ueb("UDV", "kann Variablensuffix für Variable: {0} und Familie: {1} nicht ermitteln!"), VariablenfamilieTemp.Variablenname, VariablenfamilieTemp.Familie);
          return false;
        }

        // Every row is kept as a member entry, while m_VariablenfamilienNamen holds each family
        // name only once; InitFormeln relies on both.
        m_Variablenfamilien.Add(VariablenfamilieTemp);

        if(!(m_VariablenfamilienNamen.Contains(VariablenfamilieTemp.Familie)))
          m_VariablenfamilienNamen.Add(VariablenfamilieTemp.Familie);
      }
      m_DB.Reader.Close();

      return true;
    }

    /// <summary>
    /// V lädt Variablen und Metadaten(Einheit), gefüllt mit Standard-Null-Werten
    /// </summary>
    /// <returns></returns>
    private bool InitVariablenNamenAusMetadaten()
    {
      if(m_logDebugEnabled) m_logger.Debug("In InitVariablenNamenAusMetadaten()");

      string varSQL = "";

      //
      //--- Variablennamen und Metadaten holen ---
      //


      if(!(GibParSQL("Variablennamen aus Metadaten", ref varSQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      // The placeholder is replaced by the translated category key under which units are stored.
      varSQL = varSQL.Replace("^Einheit", EinDol.Ueb("Einheit"));

      if(!(m_DB.SQLAbfrage(varSQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      while(m_DB.Reader.Read())
      {
        var varName = m_DB.Reader["Name"].ToString().Trim();
        var varEinheit = m_DB.Reader["Einheit"].ToString().Trim();

        // The indexer assigns rather than adds, so a later row for the same name overrides the
        // unit.
        m_VariablenNamen[varName] = varEinheit;
      }

      m_DB.Reader.Close();

      // varSQL is overwritten with the second template through the ref parameter.
      if(!(GibParSQL("zeitabhängige Variablen ohne Stoffbezug", ref varSQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      if(!(m_DB.SQLAbfrage(varSQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      while(m_DB.Reader.Read())
      {
        var varName = m_DB.Reader["Name"].ToString().Trim();

        m_ZeitabhaengigeVariablenOhneStoffbezug.Add(varName);
      }

      m_DB.Reader.Close();

      return true;
    }

    /// <summary>
    /// Holt alle bekannten Variablennamen aus der Datenbank
    /// </summary>
    /// <returns></returns>
    private bool InitSaemtlicheVariablen()
    {
      // Reads only the name column; the list m_SaemtlicheVariablen grows with each call.
      if(m_logDebugEnabled) m_logger.Debug("In InitSaemtlicheVariablen()");

      String sqlString;
      sqlString =
$@"
SELECT 
  name 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_gesamt{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
";
      // The finally block closes the reader after success, after a failed read and after an
      // exception alike.
      try
      {
        if(!(m_DB.SQLAbfrage(sqlString)))
        {
          AusStatus = m_DB.AusStatus;
          return false;
        }
        while(m_DB.Reader.Read())
        {
          this.m_SaemtlicheVariablen.Add(this.m_DB.Reader[0].ToString());
        }

        return true;
      }
      catch(Exception ex)
      {
        this.AusStatus = ex.Message;
        return false;
      }
      finally
      {
        m_DB.Reader.Close();
      }
    }

    /// <summary>
    /// holt aus der Datenbank Details zu gegebenen Variablennamen auch aus den bereitsvorberechneten Variablen (wie Eintragsraum und Abbauraum)
    /// </summary>
    private bool InitMetadatenZuVariablen()
    {
      if(m_logDebugEnabled) m_logger.Debug("In InitMetadatenZuVariablen()");

      string varSQL = "";

      //
      //--- Variablennamen und Metadaten holen ---
      //

      if(!(GibParSQL("Variablen > Metadaten > lesen", ref varSQL)))
        return false;

      // Two placeholders are replaced by their translated keys before the query runs.
      varSQL = varSQL.Replace("^Raum- und zeitbezogene Variablen > Kategorie", EinDol.Ueb("Raum- und zeitbezogene Variablen > Kategorie"));
      varSQL = varSQL.Replace("^Einheit", EinDol.Ueb("Einheit"));

      if(!(m_DB.SQLAbfrage(varSQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      try
      {
        while(m_DB.Reader.Read())
        {
          var var2NamenUndMetadaten = new VariablenMetadatum();

          string varName = m_DB.Reader["name"].ToString().Trim();

          var2NamenUndMetadaten.Beschreibung = m_DB.Reader["beschreibung"].ToString().Trim();
          var2NamenUndMetadaten.Einheit = m_DB.Reader["iwg_einheit"].ToString().Trim();
          var2NamenUndMetadaten.VariablenId = Convert.ToInt32(m_DB.Reader["id_var"]);
          // Below, a NULL ergebnis_schreiben counts as true, so a result is written unless the
          // column says false.
          var2NamenUndMetadaten.Kategorie = m_DB.Reader["iwg_kategorie"].ToString().Trim();

          // all internal variables must be saved in the result table
          var2NamenUndMetadaten.ErgebnisSchreiben = (this.m_DB.Reader.IsDBNull(m_DB.Reader.GetOrdinal("ergebnis_schreiben")) ) || Convert.ToBoolean(this.m_DB.Reader["ergebnis_schreiben"]);

          // bei PostgreSQL müssen für den Text-BulkCopy Backslashes, Trennzeichen und Zeilenumbrüche maskiert werden
          if(m_DBMS == DBMS.PostgreSQL && !m_fgBilanzzeitraum && m_TextBulkCopyVerwenden)
          {
            // Backslashes are escaped first so the escapes added afterwards are not doubled; e.g.
            // a|b\c becomes a\|b\\c, and line breaks become the two-character sequences \n and \r.
            var2NamenUndMetadaten.Beschreibung = var2NamenUndMetadaten.Beschreibung.Replace(@"\", @"\\").Replace(@"|", @"\|").Replace("\n", @"\n").Replace("\r", @"\r");
            var2NamenUndMetadaten.Kategorie = var2NamenUndMetadaten.Kategorie.Replace(@"\", @"\\").Replace(@"|", @"\|").Replace("\n", @"\n").Replace("\r", @"\r");
            var2NamenUndMetadaten.Einheit = var2NamenUndMetadaten.Einheit.Replace(@"\", @"\\").Replace(@"|", @"\|").Replace("\n", @"\n").Replace("\r", @"\r");
          }

          // Keyed by variable name; a later row with the same name replaces the earlier entry.
          m_MetadatenZuVariablen[varName] = var2NamenUndMetadaten;
        }

        return true;
      }
      catch(Exception ex)
      {
        AusStatus = ex.Message;
        return false;
      }
      finally
      {
        m_DB.Reader.Close();
      }
    }

    /// <summary>
    /// holt alle Stoffe, die in der Datenbank die gegebenen Kriterien erfüllen
    /// </summary>
    /// <returns></returns>
    /// <remarks>Wird zu Ermittlung der undefinierten Variablen benutzt</remarks>
    private bool InitStoffGruppen()
    {
      if(m_logDebugEnabled) m_logger.Debug("In InitStoffGruppen()");

      string varSQL = "";
      // Cleared first, so a repeated call rebuilds the list instead of appending to it.
      m_StoffgruppenKomplett.Clear();

      // zu prüfende Stoffgruppen selektieren
      if(!(GibParSQL("Stoffgruppen lesen", ref varSQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      // The placeholder is replaced by the translated group key, as in InitRechenstapel.
      varSQL = varSQL.Replace("^Metadaten > Stoffe > Stoffgruppe", EinDol.Ueb("Metadaten > Stoffe > Stoffgruppe"));

      if(!(m_DB.SQLAbfrage(varSQL)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      while(m_DB.Reader.Read())
      {
        var StoffInfoTemp = new StoffInfo();

        // Each row yields one Stoffgruppe and Stoff pair; a Stoffgruppe with several Stoffe gives
        // several entries.
        StoffInfoTemp.Stoffgrupe = m_DB.Reader["stoffgruppe"].ToString().Trim();
        StoffInfoTemp.Stoff = m_DB.Reader["stoff_lang"].ToString().Trim();

        m_StoffgruppenKomplett.Add(StoffInfoTemp);
      }

      m_DB.Reader.Close();

      return true;
    }

  }
}
