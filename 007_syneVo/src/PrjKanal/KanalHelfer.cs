/*
 * Builds the connection string for the customer's .NET data source from the parameter databases.
 * GibDotNetVerbindungsString stores the main form in a static field and then calls
 * GibKundenkuerzel, which reads the customer code from Parameter.mdb. It then uses the code to
 * look up the data source and its provider row through a clone of the form's parameter connection.
 * The placeholders in the provider template are filled from that row. Every failed step, including
 * a missing customer code, returns an empty string instead of throwing.
 */
using System;
using SYVELIO;
using RennoLix;
using System.Windows.Forms;
using System.Data.OleDb;

namespace PrjKanal
{
  public class KanalHelfer
  {
    /// <summary>
    /// Shared by all callers and overwritten on each GibDotNetVerbindungsString call;
    /// GibKundenkuerzel reads it, so it has to be set first.
    /// </summary>
    private static syneVo.FormHaupt _formHaupt;

    /// <summary>
    /// ermittelt den Verbindungsstring der .NET-Kanaldatenquelle des Kunden
    /// </summary>
    /// <param name="formHaupt">Hauptformular</param>
    /// <returns>Verbindungsstring oder leerer String bei Fehler</returns>
    public static string GibDotNetVerbindungsString(syneVo.FormHaupt formHaupt)
    {
      // Must come before GibKundenkuerzel, which takes the parameter path and provider from this
      // field.
      _formHaupt = formHaupt;
      string kundenkuerzel = GibKundenkuerzel();
      if (string.IsNullOrEmpty(kundenkuerzel)) { return string.Empty; }

      // For customer code "ABC" the name starts as "ABC_RennoLix.NET".
      string datenquelle = string.Format("{0}_RennoLix.NET", kundenkuerzel);

      using (var db = _formHaupt.m_DBPara.Klonen())
      {
        if (!db.Verbinden()) { return string.Empty; }
        string sql = string.Empty;

        // pruefung ob SYVELIO vorhanden ist
        if (System.IO.File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
        {

          // The suffixed name is only checked when the marker file at the fixed path exists; it is
          // used only if t_daten_quellen has a row for it, for example "ABC_RennoLix.NET_SYVELIO".
          sql = string.Format(@"
SELECT 
  * 
FROM 
  t_daten_quellen 
WHERE 
  name = '{0}'", datenquelle + "_SYVELIO");

          if (!db.SQLAbfrage(sql)) { return string.Empty; }

          if (db.Reader.Read()) // ist vorhanden
          {
            datenquelle += "_SYVELIO";
            db.Reader.Close();
          }
        }




        // verbindung aufbauen
        string verbindungsstring = "";
        string datenquellenStr = "";
        string anmeldename = "";
        string kennwort = "";

        try
        {
          sql = string.Format(@"
SELECT 
  p.verbindungsstring, 
  q.datenquelle, 
  q.anmeldename, 
  q.kennwort 
FROM 
  t_daten_provider p, 
  t_daten_quellen q 
WHERE 
      p.name = q.provider 
  AND q.name = '{0}' ", datenquelle);

          if (!db.SQLAbfrage(sql)) { return string.Empty; }

          // The using block disposes the reader on every path, including the early return when no
          // row matches.
          using (OleDbDataReader Reader = db.Reader)
          {
            if (Reader.Read())
            {
              verbindungsstring = Reader["verbindungsstring"].ToString();
              datenquellenStr = Reader["datenquelle"].ToString();
              anmeldename = Reader["anmeldename"].ToString();
              kennwort = Reader["kennwort"].ToString();
            }
            else
            {
              // No joined source/provider row for the name gives an empty result, as if the
              // connection could not be made.
              return string.Empty;
            }
          }

          // Each placeholder in the provider template is replaced by the matching column of the
          // source row, so "^Datenquelle" becomes the datenquelle value, and so on.
          string ret = verbindungsstring.Replace("^Datenquelle", datenquellenStr);
          ret = ret.Replace("^Anmeldename", anmeldename);
          ret = ret.Replace("^Kennwort", kennwort);
          return ret;
        }
        catch (Exception ex)
        {
          // Only exceptions raised inside this try are shown to the user; they are then turned
          // into an empty result.
          MeldungsFenster.Zeigen(ex);
          return string.Empty;
        }
      }
    }

    /// <summary>
    /// Returns the ParameterWert of theme _KUNDE, name KENNUNG from Parameter.mdb, or an empty
    /// string if the connection, the query or the row is missing.
    /// </summary>
    private static string GibKundenkuerzel()
    {
      //pfad der parameter.mdb
      string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_formHaupt.m_MDBParaPfad), @"..\Parameter.mdb");

      string connectionString = _formHaupt.m_JetProvider + ";Data Source=" + path + ";Persist Security Info=False";

      using (var db = _formHaupt.m_DBPara.Klonen())
      {
        if (!db.Verbinden(connectionString))
        {
          return string.Empty;
        }

        //kundenkürzel ermitteln 
        string sql = @"
SELECT 
  parameterwert 
FROM 
  t_allgemeinepara 
WHERE 
      thema = '_KUNDE' 
  AND parametername = 'KENNUNG' ";

        if (!db.SQLAbfrage(sql))
        {
          return string.Empty;
        }

        using (var reader = db.Reader)
        {
          if (reader.Read())
          {
            // Only the first column of the first row is used; any further matching rows are
            // ignored.
            return reader[0].ToString();
          }

          return string.Empty;
        }
      }
    }
  }
}
