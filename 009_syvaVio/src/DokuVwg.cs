/*
 * Links elements of SDF drawing files to document files. Element and table metadata come from an
 * SQLite database at EinUdvDb3Pfad, and document rows live in a database at EinDokuVwgMdbPfad that
 * is reached through an OLE DB provider. The document files themselves are copied into
 * EinDokuOrdner, and the element's identifier path is written into the SDF through FDO. The public
 * methods share the two database helpers, opening each one's connection when it is not yet open,
 * and return false on failure, in many cases with a message in AusStatus. Separate methods encrypt
 * and decrypt document files through marker-based extension methods and keep the unchanged bytes
 * when those return null.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using OSGeo.FDO;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using SYVELIO.FdoDienste;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Commands.Feature;
using SYVELIO;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;
using StringVerschluesselung;


namespace syvaVio
{
  // Klasse für Datenaustausch zwischen syvaVio und cvDokumentenverwaltung
  public class DokuVwg : IDisposable
  {
    /// <summary>
    /// Carries the editable metadata of one document row: DokumentenInfoGeben fills it and
    /// DokumentenInfoAendern writes it back.
    /// </summary>
    public class DokuInfo
    {
      public string Bezeichnung { get; set; }
      public string Ordner { get; set; }
      public bool IstVerschluesselt { get; set; }
    }

    /// <summary>
    /// One folder as returned by OrdnerErmitteln, with nested levels joined by backslashes, plus
    /// the flag read for it.
    /// </summary>
    public class OrdnerInfo
    {
      public string Bezeichnung { get; set; }
      public bool IstVerschluesselt { get; set; }
    }

    /// <summary>
    /// Helper for the element database, opened read-only from EinUdvDb3Pfad by the first method
    /// that needs it and reused by later calls.
    /// </summary>
    private SYVELIO.DBSQLite m_DbCvUdv = new SYVELIO.DBSQLite();
    /// <summary>
    /// Helper for the document table database at EinDokuVwgMdbPfad, connected with the provider
    /// text kept in m_JetProvider.
    /// </summary>
    private SYVELIO.DB m_DbDokuVwg = new SYVELIO.DB();
    /// <summary>
    /// Chooses the provider name that DokumenteAnhaengen asks the FDO connection manager for.
    /// </summary>
    private SYVELIO.FdoDienste.FdoDienste.FdoProvider m_FdoProvider;

    string m_JetProvider;

    public string EinUdvDb3Pfad { get; set; }
    public string EinDokuVwgMdbPfad { get; set; }
    public string EinDokuOrdner { get; set; }

    /// <summary>
    /// Holds "ok" after construction and the last failure message afterwards; a successful call
    /// does not reset it, so it is only meaningful after a method returned false.
    /// </summary>
    public string AusStatus { get; private set; }

    /// <summary>
    /// Trace lines appended by OrdnerErmitteln; nothing here clears the list, so it grows across
    /// calls.
    /// </summary>
    public List<string> AusProtokoll { get; private set; }

    private bool _disposed;

    /// <summary>
    /// Both helpers are told not to show error messages themselves; failures are passed on through
    /// AusStatus instead.
    /// </summary>
    public DokuVwg(SYVELIO.FdoDienste.FdoDienste.FdoProvider FdoProviderEin = FdoDienste.FdoProvider.SDF)
    {
      m_FdoProvider = FdoProviderEin;
      m_DbDokuVwg.FehlerMeldungAusgeben = false;
      m_DbCvUdv.FehlerMeldungAusgeben = false;
      SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
      AusStatus = "ok";
      AusProtokoll = new List<string>();
    }

    // ermittelt ob im UDV-Fenster .. Dokumente anhängen... ausgewählt werden darf
    public bool IstDokAnhaengenMoeglich(string SDFNameEin, string ENumEin, out List<string> OrdnerAus)
    {
      // Created before any check, so callers get a list on every path; it holds folders only when
      // true is returned.
      OrdnerAus = new List<string>();

      // BezeichnerPfad Eingabeelement
      string myENum2;
      // Only the part before the first dot is used, so "42.3" queries ENum 42; a part such as
      // "4a", or one outside the long range, stops here.
      if (!AlsSqlGanzzahl(Regex.Split(ENumEin, @"\.")[0], out myENum2))
      {
        AusStatus = "ENum ist keine Zahl: " + ENumEin;
        return false;
      }

      // The same connect step appears in every method using this helper, so whichever method runs
      // first opens the connection.
      if (m_DbCvUdv.Verbindung != null && m_DbCvUdv.Verbindung.State != System.Data.ConnectionState.Open)
      {
        string UDVBezPfad;
        UDVBezPfad = string.Format(
            @"Data Source={0};FailIfMissing=true;Read Only=True"
            , EinUdvDb3Pfad);
        m_DbCvUdv.FehlerMeldungAusgeben = false;
        if (!m_DbCvUdv.Verbinden(UDVBezPfad))
        {
          AusStatus = m_DbCvUdv.AusStatus;
          return false;
        }
      }

      string mySql;
      mySql =
          string.Format(
              "SELECT TabId, TabIdMutter, SchlüsselMutter, BezeichnerPfad \n" +
              "FROM [_CyraRia:T_Elemente] \n" +
              "WHERE SDFName = '{0}' \n" +
              "AND ENum = {1}",
              AlsSqlText(SDFNameEin), myENum2);
      if (!m_DbCvUdv.SQLAbfrage(mySql))
      {
        AusStatus = m_DbCvUdv.AusStatus;
        return false;
      }
      string tabId;
      string eBezPfad;
      // No element with this SDF name and number: false is returned without changing AusStatus.
      if (m_DbCvUdv.Reader.Read())
      {
        tabId = m_DbCvUdv.Reader["TabId"].ToString();
        eBezPfad = m_DbCvUdv.Reader["BezeichnerPfad"].ToString();
        m_DbCvUdv.Reader.Close();
      }
      else
        return false;

      // An element without an identifier path cannot take documents.
      if (eBezPfad == "")
        return false;

      string tabAnhaengen;
      tabAnhaengen = "";
      mySql =
          string.Format("SELECT DokuAnhaengen \n" +
                      "FROM [_UDV:T_Sachdaten_Tabellen] \n" +
                      "WHERE Id = '{0}' \n", AlsSqlText(tabId));
      if (!m_DbCvUdv.SQLAbfrage(mySql))
      {
        AusStatus = m_DbCvUdv.AusStatus;
        return false;
      }
      if (m_DbCvUdv.Reader.Read())
      {
        tabAnhaengen = m_DbCvUdv.Reader[0].ToString().Trim();
        m_DbCvUdv.Reader.Close();
      }

      // After trimming, only "1", "ja" or "true" in any letter case allow attaching; a missing
      // table row leaves the text empty and so refuses.
      if (Regex.IsMatch(tabAnhaengen, @"^1$|^ja$|^true$", RegexOptions.IgnoreCase) == false)
        return false;

      mySql =
          string.Format("SELECT Ordner \n" +
                      "FROM [_UDV:T_Vwg_DokuVwg_Ordner] \n" +
                      "WHERE TabellenId = '{0}' \n" +
                      "ORDER BY 1", AlsSqlText(tabId));
      // The folders are sorted by their first column; an empty result still returns true with an
      // empty list.
      if (m_DbCvUdv.SQLAbfrage(mySql))
      {
        while (m_DbCvUdv.Reader.Read())
        {
          string myOrdner;
          myOrdner = m_DbCvUdv.Reader["Ordner"].ToString();
          OrdnerAus.Add(myOrdner);
        }
      }
      else
      {
        AusStatus = m_DbCvUdv.AusStatus;
        return false;
      }

      m_DbCvUdv.Reader.Close();

      return true;
    }

    // alle Ordner zum UDV-Bezeichner-Pfad ermitteln
    public bool OrdnerErmitteln(string UdvBezeichnerPfadEin, out List<OrdnerInfo> OrdnerAus)
    {
      OrdnerAus = new List<OrdnerInfo>();

      // Both the element lookup and the document table query filter on this path, so an empty
      // value is refused before any database work.
      if (string.IsNullOrEmpty(UdvBezeichnerPfadEin))
      {
        AusStatus = "UdvBezeichnerPfadEin ist leer";
        return false;
      }

      // TabellenId zu UDV-Bezeichner-Pfad ermitteln
      if (m_DbCvUdv.Verbindung != null && m_DbCvUdv.Verbindung.State != System.Data.ConnectionState.Open)
      {
        string UDVBezPfad;
        UDVBezPfad = string.Format(
            @"Data Source={0};FailIfMissing=true;Read Only=True"
            , EinUdvDb3Pfad);
        m_DbCvUdv.FehlerMeldungAusgeben = false;
        if (!m_DbCvUdv.Verbinden(UDVBezPfad))
        {
          AusStatus = m_DbCvUdv.AusStatus;
          return false;
        }

      }

      string mySql;
      mySql =
          string.Format(@"
SELECT 
  TabId
FROM 
  [_CyraRia:T_Elemente] 
WHERE 
  BezeichnerPfad = '{0}' "
      , UdvBezeichnerPfadEin.AlsTextFuerSql()
  );

      if (!m_DbCvUdv.SQLAbfrage(mySql))
      {
        AusStatus = m_DbCvUdv.AusStatus;
        return false;
      }
      string tabId;
      // An unknown path returns false with AusStatus unchanged.
      if (m_DbCvUdv.Reader.Read())
      {
        tabId = m_DbCvUdv.Reader["TabId"].ToString();
        m_DbCvUdv.Reader.Close();
      }
      else
        return false;

      if (tabId == "")
        return false;

      //Prüfe auf Verschlüsselung
      bool hatVerschluesselung = IstFeldInTabelleVorhanden(m_DbCvUdv.Verbindung, "[_UDV:T_Vwg_DokuVwg_Ordner]", "verschluesselt");

      // Alle Ordner zu Bezeichner-Pfad erhalten
      mySql =
          string.Format(@"
SELECT DISTINCT 
  ordner
  {1}
FROM 
  [_UDV:T_Vwg_DokuVwg_Ordner]
WHERE 
  TabellenId = '{0}' 
ORDER BY 
  ordner "
      , tabId.AlsTextFuerSql()
      , hatVerschluesselung ? ", verschluesselt" : String.Empty
  );

      // The extra column is selected only when the table has it; without it every folder gets
      // false.
      if (!m_DbCvUdv.SQLAbfrage(mySql))
      {
        AusStatus = m_DbCvUdv.AusStatus;
        return false;
      }

      // Keyed by full folder path, so duplicates from both sources collapse into one entry, and
      // the output comes out in the dictionary's key order.
      SortedDictionary<string, bool> alleOrdner = new SortedDictionary<string, bool>();
      while (m_DbCvUdv.Reader.Read())
      {
        string myOrdner = m_DbCvUdv.Reader["ordner"].ToString();
        // Only the text "True" counts as encrypted, so any other stored value reads as false.
        bool istVerschlüsselt = hatVerschluesselung
            ? m_DbCvUdv.Reader["verschluesselt"].ToString() == "True"
            : false;
        // Every level of a nested folder is registered. "A\B\C" adds "A", "A\B" and "A\B\C". Only
        // the full path gets the row's encryption flag; a level above it is added with false and
        // keeps the flag of its own row.
        string[] teile = myOrdner.Split('\\');
        string bezeichnung = "";
        for (int i = 0; i < teile.Length; i++)
        {
          string teil = teile[i];
          if (bezeichnung != "")
            bezeichnung += "\\";
          bezeichnung += teil;
          // The indexer overwrites existing keys, so for a folder with several rows of its own the
          // last row read decides its flag.
          if (i == teile.Length - 1)
            alleOrdner[bezeichnung] = istVerschlüsselt;
          else if (!alleOrdner.ContainsKey(bezeichnung))
            alleOrdner.Add(bezeichnung, false);
        }
      }

      m_DbCvUdv.Reader.Close();

      // Weitere Ordner im Dokumentenverwaltung-Verzeichnis ermitteln, die noch nicht in UDV-Datenbank stehen
      AusProtokoll.Add("vor Verbindung mit cvDokuVwg.mdb");
      // The document table database is opened only after the element queries succeeded.
      if (m_DbDokuVwg.Verbindung != null && m_DbDokuVwg.Verbindung.State != System.Data.ConnectionState.Open)
      {
        string myVerbindung;
        myVerbindung = string.Format(@"{0};User ID=Admin;OLE DB Services=-2;Data Source={1}"
            , m_JetProvider
            , EinDokuVwgMdbPfad);
        m_DbDokuVwg.FehlerMeldungAusgeben = false;
        if (!m_DbDokuVwg.Verbinden(myVerbindung))
        {
          AusStatus = m_DbDokuVwg.AusStatus;
          return false;
        }
      }
      AusProtokoll.Add("nach Verbindung mit cvDokuVwg.mdb");

      mySql =
          string.Format(@"
SELECT DISTINCT 
  ordner 
FROM 
  t_dokumente 
WHERE 
  UDVBezeichnerPfad = '{0}' 
  AND ordner IS NOT NULL "
      , UdvBezeichnerPfadEin.AlsTextFuerSql()
  );
      AusProtokoll.Add(mySql);
      if (m_DbDokuVwg.SQLAbfrage(mySql))
      {
        while (m_DbDokuVwg.Reader.Read())
        {
          string myOrdner;
          myOrdner = m_DbDokuVwg.Reader["Ordner"].ToString();
          AusProtokoll.Add("Ordner: " + myOrdner);
          // Folders used by existing documents but not configured for the table are added level by
          // level with false; a level already known keeps its flag, so "A" flagged true stays true
          // while "A\B" is added as false.
          string[] unterOrdner = myOrdner.Split('\\');
          string myOrd = "";
          foreach (string myUnterOrdner in unterOrdner)
          {
            if (myOrd != "")
              myOrd += "\\";
            myOrd += myUnterOrdner;
            if (!alleOrdner.ContainsKey(myOrd))
              alleOrdner.Add(myOrd, false);
            AusProtokoll.Add("Unterordner: " + myOrd);
          }
        }
      }
      else
      {
        AusStatus = m_DbDokuVwg.AusStatus;
        return false;
      }

      m_DbDokuVwg.Reader.Close();

      // AusOrdner-Liste füllen
      foreach (var kvp in alleOrdner)
      {
        OrdnerAus.Add(new OrdnerInfo { Bezeichnung = kvp.Key, IstVerschluesselt = kvp.Value });
      }

      return true;
    }

    // neue Dokumente in SDF und in Dokuvwg.mdb aufnehmen
    public bool DokumenteAnhaengen(string SDFPfadEin, string ENumEin, string OrdnerEin, string BezeichnungEin, string ErfasstVonEin, List<string> DokuPfadListeEin)
    {
      string myBezeichnerPfad, myFeatureClass;

      // The SDF name is the file name without extension, matching the SDFName column used in the
      // element lookup.
      string mySDFName = Path.GetFileNameWithoutExtension(SDFPfadEin);
      if (!BezeichnerPfadErmitteln(mySDFName, ENumEin, out myBezeichnerPfad, out myFeatureClass))
        return false;

      // Verbindung zu Verwaltungs-MDB aufbauen
      if (m_DbDokuVwg.Verbindung != null && m_DbDokuVwg.Verbindung.State != System.Data.ConnectionState.Open)
      {
        string myVerbindung;
        myVerbindung = string.Format(@"{0};User ID=Admin;OLE DB Services=-2;Data Source={1}"
            , m_JetProvider
            , EinDokuVwgMdbPfad);
        m_DbDokuVwg.FehlerMeldungAusgeben = false;
        if (!m_DbDokuVwg.Verbinden(myVerbindung))
        {
          AusStatus = m_DbDokuVwg.AusStatus;
          return false;
        }
      }

      // Each file is copied and recorded before the next one; if one fails, the files and rows
      // from earlier entries stay in place and the SDF is not updated.
      foreach (string myDatei in DokuPfadListeEin)
      {
        // Datei kopieren und im DAB angemeldete Änderung eintragen
        string myExtension = Path.GetExtension(myDatei);
        // A new GUID in braces plus the original extension forms the stored name, e.g. "plan.pdf"
        // becomes "{…}.pdf"; only this name goes into DateiName, while the caller's Bezeichnung is
        // shared by all files of the call.
        string myPfad = Path.Combine(EinDokuOrdner, "{" + Guid.NewGuid().ToString() + "}" + myExtension);
        try
        {
          // File.Copy without overwrite throws if the target already exists, which ends the method
          // with false.
          File.Copy(myDatei, myPfad);  // kleine Dateien
        }
        catch (Exception ex)
        {
          AusStatus = ex.Message + "\n\n" + ex.StackTrace;
          return false;
        }
        string mySql;
        // The capture date is today's short date text in the current culture, converted back by
        // CDATE in the database.
        mySql =
            string.Format("INSERT INTO T_Dokumente \n" +
                        "( Ordner, Bezeichnung, DateiName, ErfasstAm, ErfasstVon, UdvBezeichnerPfad ) \n" +
                        "VALUES( '{0}', '{1}', '{2}', CDATE('{3}'), '{4}', '{5}' )",
                        AlsSqlText(OrdnerEin), AlsSqlText(BezeichnungEin), AlsSqlText(Path.GetFileName(myPfad)), DateTime.Now.ToShortDateString(), AlsSqlText(ErfasstVonEin), AlsSqlText(myBezeichnerPfad));
        if (!m_DbDokuVwg.SQLAktion(mySql))
        {
          AusStatus = m_DbDokuVwg.AusStatus;
          return false;
        }
      }

      // SDF-Zeile mit Ordner und Bezeichnung aktualisieren
      try
      {
        IConnectionManager fdoConMan;
        fdoConMan = FeatureAccessManager.GetConnectionManager();
        FdoDienste myFdo = new FdoDienste(m_FdoProvider);
        IConnection fdoVerb;
        // The FDO provider name comes from the provider chosen in the constructor.
        fdoVerb = fdoConMan.CreateConnection(myFdo.GibProviderName());
        string mySdfPfad;
        // The SDF is opened writable because the DokuVwg property is updated in place.
        mySdfPfad = string.Format(@"File={0};ReadOnly=FALSE", SDFPfadEin);
        fdoVerb.ConnectionString = mySdfPfad;
        fdoVerb.Open();
        string myFilter;
        // Quotes are doubled for the filter literal; ENum "42" matches "42" and "42.1" but not
        // "420".
        myFilter = string.Format("ENum = '{0}' OR ENum LIKE '{0}.%'", ENumEin.Replace("'", "''"));
        // The property receives the full identifier path built by BezeichnerPfadErmitteln; the
        // update count is not checked, and an error inside is only recorded in AusStatus.
        SDFPropertyAktualisieren(fdoVerb, "DokuVwg", myFeatureClass, myFilter, myBezeichnerPfad);

        // falls das Objekt ein Symbol ist, dann noch die gleichen Objekte als Polylinie und Polygon eintragen
        // Grund: schraffierte Flächen
        if (myFeatureClass == "Symbol")
        {
          // For symbols, the features with the same ENum in Polylinie and Polygon get the same
          // value.
          SDFPropertyAktualisieren(fdoVerb, "DokuVwg", "Polylinie", myFilter, myBezeichnerPfad);
          SDFPropertyAktualisieren(fdoVerb, "DokuVwg", "Polygon", myFilter, myBezeichnerPfad);
        }

        fdoVerb.Close();
      }
      catch (Exception e)
      {
        AusStatus = e.Message + "\n" + e.StackTrace + "\n\n" + SDFPfadEin;
        return false;
      }
      return true;
    }

    // Dokuemente aus DAB und Dokuvwg.mdb löschen
    public bool DokumenteLoeschen(List<string> DokuDateiNamen)
    {
      // Verbindung zu Verwaltungs-MDB aufbauen
      if (m_DbDokuVwg.Verbindung != null && m_DbDokuVwg.Verbindung.State != System.Data.ConnectionState.Open)
      {
        string myVerbindung;
        myVerbindung = string.Format(@"{0};User ID=Admin;OLE DB Services=-2;Data Source={1}"
            , m_JetProvider
            , EinDokuVwgMdbPfad);
        m_DbDokuVwg.FehlerMeldungAusgeben = false;
        if (!m_DbDokuVwg.Verbinden(myVerbindung))
        {
          AusStatus = m_DbDokuVwg.AusStatus;
          return false;
        }
      }

      string myDateiNameSql;
      // Builds a quoted, comma-separated list such as 'a', 'b' for the IN clause.
      StringBuilder stringBuilder = new StringBuilder();
      foreach (string dokuDateiName in DokuDateiNamen)
      {
        if (stringBuilder.Length > 0)
          stringBuilder.Append(", ");
        stringBuilder.Append("'" + AlsSqlText(dokuDateiName) + "'");
      }
      myDateiNameSql = stringBuilder.ToString();

      string mySql;
      mySql =
          string.Format("DELETE FROM T_Dokumente WHERE DateiName in ( {0} )", myDateiNameSql);
      // Rows are removed before the files, so a failing delete query leaves every file untouched.
      if (!m_DbDokuVwg.SQLAktion(mySql))
      {
        AusStatus = m_DbDokuVwg.AusStatus;
        return false;
      }

      // Datei(en) im Verzeichnis löschen
      foreach (string dokuDateiName in DokuDateiNamen)
      {
        // Files are looked up by name inside EinDokuOrdner, the same folder DokumenteAnhaengen
        // copies into.
        string dokuPfad = Path.Combine(EinDokuOrdner, dokuDateiName);
        try
        {
          // File.Delete does not throw for a missing file, but other errors stop the loop and
          // leave the remaining files.
          File.Delete(dokuPfad);
        }
        catch (Exception ex)
        {
          AusStatus = ex.Message + "\n\n" + ex.StackTrace;
          return false;
        }
      }

      return true;
    }

    // Dokumenteninfo der in DokuVwg.mdb vorhanden Datei holen
    public bool DokumentenInfoGeben(string DateiNameEin, out DokuInfo diAus)
    {
      // Created up front so the out value is never null, even when false is returned.
      diAus = new DokuInfo();

      // Verbindung zu Verwaltungs-MDB aufbauen
      if (m_DbDokuVwg.Verbindung != null && m_DbDokuVwg.Verbindung.State != System.Data.ConnectionState.Open)
      {
        string myVerbindung;
        myVerbindung = string.Format(@"{0};User ID=Admin;OLE DB Services=-2;Data Source={1}"
            , m_JetProvider
            , EinDokuVwgMdbPfad);
        m_DbDokuVwg.FehlerMeldungAusgeben = false;
        if (!m_DbDokuVwg.Verbinden(myVerbindung))
        {
          AusStatus = m_DbDokuVwg.AusStatus;
          return false;
        }
      }

      //Prüfe auf Verschlüsselung
      bool hatVerschluesselung = IstFeldInTabelleVorhanden(m_DbDokuVwg.Verbindung, "T_Dokumente", "verschluesselt");

      string mySql;
      mySql =
          string.Format(@"
SELECT 
  Ordner, 
  Bezeichnung 
  {1}
FROM 
  T_Dokumente 
WHERE 
  DateiName = '{0}' "
      , DateiNameEin.AlsTextFuerSql()
      , hatVerschluesselung ? ", verschluesselt" : String.Empty
  );

      if (!m_DbDokuVwg.SQLAbfrage(mySql))
      {
        AusStatus = m_DbDokuVwg.AusStatus;
        return false;
      }
      // Columns are read by position, matching the SELECT order Ordner, Bezeichnung and optional
      // verschluesselt; no matching row returns false without setting AusStatus.
      if (m_DbDokuVwg.Reader.Read())
      {
        diAus.Ordner = m_DbDokuVwg.Reader[0].ToString();
        diAus.Bezeichnung = m_DbDokuVwg.Reader[1].ToString();
        if (hatVerschluesselung)
          diAus.IstVerschluesselt = m_DbDokuVwg.Reader[2].ToString() == "True";
        m_DbDokuVwg.Reader.Close();
      }
      else
        return false;

      return true;
    }

    /// <summary>
    /// Overwrites Ordner and Bezeichnung of the row with the given file name, and the encryption
    /// flag only where that column exists.
    /// </summary>
    public bool DokumentenInfoAendern(string DateiNameEin, DokuInfo diEin)
    {
      // Verbindung zu Verwaltungs-MDB aufbauen
      if (m_DbDokuVwg.Verbindung != null && m_DbDokuVwg.Verbindung.State != System.Data.ConnectionState.Open)
      {
        string myVerbindung;
        myVerbindung = string.Format(@"{0};User ID=Admin;OLE DB Services=-2;Data Source={1}"
            , m_JetProvider
            , EinDokuVwgMdbPfad);
        m_DbDokuVwg.FehlerMeldungAusgeben = false;
        if (!m_DbDokuVwg.Verbinden(myVerbindung))
        {
          AusStatus = m_DbDokuVwg.AusStatus;
          return false;
        }
      }

      // The bool is written into the SQL as its text "True" or "False".
      string verschluesselung = IstFeldInTabelleVorhanden(m_DbDokuVwg.Verbindung, "T_Dokumente", "verschluesselt")
          ? $", verschluesselt = {diEin.IstVerschluesselt}"
          : String.Empty;

      string mySql;
      mySql =
          string.Format(@"
UPDATE 
  T_Dokumente 
SET 
  Ordner = '{0}', 
  Bezeichnung = '{1}' 
  {3}
WHERE 
  DateiName = '{2}'"
      , AlsSqlText(diEin.Ordner), AlsSqlText(diEin.Bezeichnung), AlsSqlText(DateiNameEin)
      , verschluesselung
  );

      if (!m_DbDokuVwg.SQLAktion(mySql))
      {
        AusStatus = m_DbDokuVwg.AusStatus;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Entschlüsselt eine verschlüsselte Datei und legt diese unter dem angegebenen Namen ab
    /// </summary>
    /// <param name="nameVerschluesselteDatei">Name der verschlüsselten Datei</param>
    /// <param name="nameUnverschluesselteDatei">Entschlüsselte Datei wird unter diesem Dateinamen gespeichert</param>
    public void DokumentEntschluesseln(string nameVerschluesselteDatei, string nameUnverschluesselteDatei)
    {
      if (!File.Exists(nameVerschluesselteDatei))
      {
        throw new FileNotFoundException("Datei \"" + nameVerschluesselteDatei + "\" existiert nicht", nameVerschluesselteDatei);
      }

      if (string.IsNullOrEmpty(nameUnverschluesselteDatei))
      {
        throw new ArgumentException("Zieldateiname nicht übergeben", nameUnverschluesselteDatei);
      }

      // The whole file is read into memory before decrypting, and the result replaces any existing
      // target file.
      byte[] verschlüsselt = GibDateiAlsByteArray(nameVerschluesselteDatei);
      DateiEntschluesselnUndSchreiben(nameUnverschluesselteDatei, verschlüsselt);
    }

    /// <summary>
    /// Entschlüsselt eine verschlüsselte Datei und liefert das Ergebnis als Stream zurück
    /// </summary>
    /// <param name="nameVerschluesselteDatei">Name der verschlüsselten Datei</param>
    /// <returns>Entschlüsselt Datei</returns>
    public MemoryStream DokumentEntschluesseln(string nameVerschluesselteDatei)
    {
      if (!File.Exists(nameVerschluesselteDatei))
      {
        throw new FileNotFoundException("Datei \"" + nameVerschluesselteDatei + "\" existiert nicht", nameVerschluesselteDatei);
      }

      byte[] verschlüsselt = GibDateiAlsByteArray(nameVerschluesselteDatei);
      // When decryption returns null the stream holds the bytes as read, so unencrypted files pass
      // through unchanged.
      return new MemoryStream(verschlüsselt.DecryptMitMarker() ?? verschlüsselt);
    }

    /// <summary>
    /// Verschlüsselt eine Datei und legt diese unter dem angegebenen Namen ab
    /// </summary>
    /// <param name="nameUnverschluesselteDatei">Name der unverschlüsselten Datei</param>
    /// <param name="nameVerschluesselteDatei">Verschlüsselte Datei wird unter diesem Dateinamen gespeichert</param>
    public void DokumentVerschluesseln(string nameUnverschluesselteDatei, string nameVerschluesselteDatei)
    {
      if (!File.Exists(nameUnverschluesselteDatei))
      {
        throw new FileNotFoundException("Datei \"" + nameUnverschluesselteDatei + "\" existiert nicht", nameUnverschluesselteDatei);
      }

      if (string.IsNullOrEmpty(nameVerschluesselteDatei))
      {
        throw new ArgumentException("Zieldateiname nicht übergeben", nameVerschluesselteDatei);
      }

      byte[] unverschlüsselt = GibDateiAlsByteArray(nameUnverschluesselteDatei);
      DateiVerschluesselnUndSchreiben(nameVerschluesselteDatei, unverschlüsselt);
    }

    /// <summary>
    /// Verschlüsselt eine Datei und gibt das Ergebnis als Stream zurück
    /// </summary>
    /// <param name="nameUnverschluesselteDatei">Name der unverschlüsselten Datei</param>
    /// <returns>Verschlüsselt Datei</returns>
    public MemoryStream DokumentVerschluesseln(string nameUnverschluesselteDatei)
    {
      if (!File.Exists(nameUnverschluesselteDatei))
      {
        throw new FileNotFoundException("Datei \"" + nameUnverschluesselteDatei + "\" existiert nicht", nameUnverschluesselteDatei);
      }

      byte[] unverschlüsselt = GibDateiAlsByteArray(nameUnverschluesselteDatei);
      // When encryption returns null the stream holds the original bytes.
      return new MemoryStream(unverschlüsselt.EncryptMitMarker() ?? unverschlüsselt);
    }

    /// <summary>
    /// Sets one string property on all features of "CyraRia:&lt;FeatureKlasse&gt;" that match
    /// the filter. Returns the count from Execute, or 0 after an exception, with the message stored
    /// in AusStatus.
    /// </summary>
    private int SDFPropertyAktualisieren(IConnection FdoVerb, string PropName, string FeatureKlasse, string Filter, string WertNeu)
    {
      PropertyValue propVal = new PropertyValue();
      try
      {
        // falls vorhanden, SDF-Überstände aktualisieren
        IUpdate fdoCmd;
        fdoCmd = (IUpdate)FdoVerb.CreateCommand(CommandType.CommandType_Update);
        // Feature classes are addressed inside the schema "CyraRia".
        fdoCmd.SetFeatureClassName("CyraRia:" + FeatureKlasse);
        fdoCmd.SetFilter(Filter);
        PropertyValueCollection updPropVals = fdoCmd.PropertyValues;
        DataValue val = new DataValue(WertNeu);
        propVal.SetName(PropName);
        propVal.Value = val;
        updPropVals.Add(propVal);
        // Execute returns the number of updated features, which is 0 when the filter matches
        // nothing.
        return fdoCmd.Execute();
      }
      catch (Exception e)
      {
        AusStatus = e.Message + "\n" + e.StackTrace;
        return 0;
      }
    }

    // Bezeichner-Pfad und FC-Name für Element mit SDFName "EinSDFName" und E-Num "EinENum" erhalten
    bool BezeichnerPfadErmitteln(string SDFNameEin, string ENumEin, out string BezeichnerPfadAus, out string FeatureClassAus)
    {
      BezeichnerPfadAus = "";
      FeatureClassAus = "";

      // Anhand Sachdatentabellen FC-Namen ermitteln
      if (m_DbCvUdv.Verbindung != null && m_DbCvUdv.Verbindung.State != System.Data.ConnectionState.Open)
      {
        string UDVBezPfad;
        UDVBezPfad = string.Format(
            @"Data Source={0};FailIfMissing=true;Read Only=True"
            , EinUdvDb3Pfad);
        m_DbCvUdv.FehlerMeldungAusgeben = false;
        if (!m_DbCvUdv.Verbinden(UDVBezPfad))
        {
          AusStatus = m_DbCvUdv.AusStatus;
          return false;
        }

      }

      string eSchluesselStr;

      // BezeichnerPfad Eingabeelement
      string myENum2;
      // The same ENum reduction as in IstDokAnhaengenMoeglich: "42.3" looks up ENum 42.
      if (!AlsSqlGanzzahl(Regex.Split(ENumEin, @"\.")[0], out myENum2))
      {
        AusStatus = "ENum ist keine Zahl: " + ENumEin;
        return false;
      }

      string mySql;
      string myTabId, myTabIdM;
      myTabId = "";
      myTabIdM = "";
      eSchluesselStr = "";

      // Walks up the parent chain: the first pass finds the element by SDF name and number, each
      // later pass finds the row with the previous TabIdMutter and SchlüsselMutter.
      for (int myAnz = 1; ; myAnz++)
      {
        if (myAnz == 1)
          mySql = string.Format(
              "SELECT TabId, TabIdMutter, SchlüsselMutter, BezeichnerPfad \n" +
              "FROM [_CyraRia:T_Elemente] \n" +
              "WHERE SDFName = '{0}' \n" +
              "AND ENum = {1}",
              AlsSqlText(SDFNameEin), myENum2);
        else
          mySql = string.Format(
              "SELECT TabId, TabIdMutter, SchlüsselMutter, BezeichnerPfad \n" +
              "FROM [_CyraRia:T_Elemente] \n" +
              "WHERE TabId = '{0}' \n" +
              "AND ENum = {1}",
              AlsSqlText(myTabIdM), eSchluesselStr);

        if (!m_DbCvUdv.SQLAbfrage(mySql))
        {
          AusStatus = m_DbCvUdv.AusStatus;
          return false;
        }
        // No further parent row ends the walk with the path built so far.
        if (!m_DbCvUdv.Reader.Read())
          break;

        myTabId = m_DbCvUdv.Reader["TabId"].ToString();
        myTabIdM = m_DbCvUdv.Reader["TabIdMutter"].ToString();
        eSchluesselStr = m_DbCvUdv.Reader["SchlüsselMutter"].ToString();
        string myEBezPfadStr;
        myEBezPfadStr = m_DbCvUdv.Reader["BezeichnerPfad"].ToString();
        // Parent paths are put in front, so an element "C" whose parent row has path "P" yields "P
        // > C".
        if (myAnz == 1)
          BezeichnerPfadAus = myEBezPfadStr;
        else
          BezeichnerPfadAus = myEBezPfadStr + " > " + BezeichnerPfadAus;

        m_DbCvUdv.Reader.Close();

        // An empty TabIdMutter marks the top of the chain.
        if (myTabIdM == "")
          break;
      }

      if (BezeichnerPfadAus == "")
        return false;

      // myTabId now holds the table of the topmost row read, so the feature class comes from that
      // table.
      mySql = string.Format("SELECT DALSAREX_FeatureClass FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = '{0}'", AlsSqlText(myTabId));
      if (!m_DbCvUdv.SQLAbfrage(mySql))
      {
        AusStatus = m_DbCvUdv.AusStatus;
        return false;
      }

      // A missing table row leaves the feature class empty but still returns true.
      if (m_DbCvUdv.Reader.Read())
      {
        FeatureClassAus = m_DbCvUdv.Reader[0].ToString();
        m_DbCvUdv.Reader.Close();
      }
      return true;
    }

    /// <summary>
    /// Maps null to an empty string so that formatting never meets null; other values go through
    /// AlsTextFuerSql.
    /// </summary>
    private static string AlsSqlText(string wert)
    {
      return wert == null ? "" : wert.AlsTextFuerSql();
    }

    /// <summary>
    /// Reformats the parsed value in invariant culture, so " 42" gives "42" and "-7" gives "-7";
    /// null, text or an out-of-range value give false and null.
    /// </summary>
    private static bool AlsSqlGanzzahl(string wert, out string sqlWert)
    {
      long zahl;
      if (wert != null && long.TryParse(wert, NumberStyles.Integer, CultureInfo.InvariantCulture, out zahl))
      {
        sqlWert = zahl.ToString(CultureInfo.InvariantCulture);
        return true;
      }
      sqlWert = null;
      return false;
    }

    private byte[] GibDateiAlsByteArray(string dateiname)
    {
      // FileShare.ReadWrite lets the file be read while another process still has it open for
      // writing.
      using (FileStream doc = new FileStream(dateiname, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        byte[] ret = new byte[doc.Length];
        int offset = 0;
        // Read may return fewer bytes than asked for, so it repeats until the buffer is full.
        do
        {
          offset += doc.Read(ret, offset, ret.Length - offset);
        } while (ret.Length - offset > 0);
        return ret;
      }
    }

    /// <summary>
    /// Writes the encrypted bytes, or the input unchanged when encryption returns null.
    /// </summary>
    private static void DateiVerschluesselnUndSchreiben(string dateinameVerschluesselt, byte[] bytesUnverschluesselt)
    {
      byte[] verschlüsselt = bytesUnverschluesselt.EncryptMitMarker();
      SchreibeDatei(dateinameVerschluesselt, verschlüsselt ?? bytesUnverschluesselt);
    }

    /// <summary>
    /// Writes the decrypted bytes, or the input unchanged when decryption returns null.
    /// </summary>
    private static void DateiEntschluesselnUndSchreiben(string dateinameEntschluesselt, byte[] bytesVerschluesselt)
    {
      byte[] unverschlüsselt = bytesVerschluesselt.DecryptMitMarker();
      SchreibeDatei(dateinameEntschluesselt, unverschlüsselt ?? bytesVerschluesselt);
    }

    private static void SchreibeDatei(string dateiname, byte[] dateiInhalt)
    {
      // Creates the target folder first so writing into a new directory works.
      if (!Directory.Exists(Path.GetDirectoryName(dateiname)))
      {
        Directory.CreateDirectory(Path.GetDirectoryName(dateiname));
      }

      // FileMode.Create replaces an existing file of the same name.
      using (FileStream fs = new FileStream(dateiname, FileMode.Create))
      {
        fs.Write(dateiInhalt, 0, dateiInhalt.Length);
      }
    }

    /// <summary>
    /// Prüfung, ob das genannte Feld in der genannten Tabelle vorhanden ist
    /// </summary>
    private bool IstFeldInTabelleVorhanden(DbConnection verbindung, string tabelle, string feld)
    {
      try
      {
        if (verbindung.State != System.Data.ConnectionState.Open)
          verbindung.Open();

        using (var command = verbindung.CreateCommand())
        {
          // The table name is inserted as given, so callers pass bracketed names where needed.
          string sql = @"
SELECT 
  *
FROM
 " + tabelle + " ";
          command.CommandText = sql;

          // einen Datensatz holen und die Feldnamen prüfen
          using (DbDataReader dataReader = command.ExecuteReader())
          {
            // Column names are available from the reader even when the table has no rows, so the
            // result of Read is not needed.
            dataReader.Read();
            for (int i = 0; i < dataReader.FieldCount; ++i)
            {
              // Case is ignored, so "Verschluesselt" also counts as present.
              if (dataReader.GetName(i).Equals(feld, StringComparison.OrdinalIgnoreCase))
                return true;
            }

            return false;
          }
        }

      }
      catch
      {
        // Any error, such as a missing table, is treated as a missing column.
        return false;
      }
    }

    #region Implementierung von IDisposable

    /// <summary>
    /// Safe to call repeatedly: a second call returns at once.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (_disposed)
        return;

      // The database helpers are disposed only on an explicit Dispose, not from finalization.
      if (disposing)
      {
        m_DbDokuVwg?.Dispose();
        m_DbCvUdv?.Dispose();
      }

      _disposed = true;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion Implementierung von IDisposable


  }
}
