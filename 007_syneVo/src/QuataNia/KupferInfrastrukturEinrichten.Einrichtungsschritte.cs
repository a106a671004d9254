using System;
using System.Collections.Generic;
using System.Diagnostics;
using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;

namespace QuataNia
{
  /// <summary>
  /// Die einzelnen Einrichtungsschritte (Oracle-Tabellen und -Funktionen, UDV-Konfiguration), die
  /// Verbindung zur gewählten Datenquelle und das Beenden.
  /// </summary>
  public partial class KupferInfrastrukturEinrichten
  {
    /// <summary>
    /// Liest den Anmeldenamen der Datenquelle m_Datenquelle aus T_Daten_Quellen.
    /// </summary>
    private bool HoleDBBenutzer()
    {
      string sql = string.Format("SELECT Anmeldename FROM T_Daten_Quellen WHERE Name = '{0}'", (m_Datenquelle ?? "").Replace("'", "''"));
      if (!m_FormHaupt.m_DBPara.SQLAbfrage(sql))
        return false;
      bool fgGefunden = m_FormHaupt.m_DBPara.Reader.Read();
      if (fgGefunden)
        m_DBBenutzer = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString().Trim();
      m_FormHaupt.m_DBPara.Reader.Close();
      return fgGefunden;
    }

    /// <summary>
    /// Verbindet m_DB mit der Datenquelle (wie das Hauptfenster).
    /// </summary>
    private bool DatenQuelleVerbinden(string DatenQuellenName)
    {
      DBMS dbms = DBMS.Oracle;
      string Name = ""; // leer: DatenQuelleVerbinden verbindet nur, wenn der Name abweicht
      m_DB = new DBFactory();
      if (!m_FormHaupt.DatenQuelleVerbinden(DatenQuellenName, ref m_DB, ref dbms, ref Name))
      {
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
        return false;
      }
      return true;
    }

    /// <summary>
    /// Führt m_SQLs in einer Transaktion auf der Datenquelle aus; bei einem Fehler wird alles zurückgenommen.
    /// </summary>
    private bool SQLsAusfuehren()
    {
      return SQLsAusfuehren(m_DB);
    }

    /// <summary>
    /// Führt m_SQLs in einer Transaktion auf der Parameter-Datenbank aus (UDV-Konfiguration).
    /// </summary>
    private bool UDVSQLsAusfuehren()
    {
      m_FormHaupt.m_DBPara.TransaktionBeginnen();
      foreach (string sql in m_SQLs)
      {
        if (!string.IsNullOrWhiteSpace(sql) && !m_FormHaupt.m_DBPara.SQLAktion(sql))
        {
          m_FormHaupt.m_DBPara.TransaktionAbbrechen();
          if (m_Log != null)
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sql));
          return false;
        }
      }
      m_FormHaupt.m_DBPara.TransaktionBeenden();
      return true;
    }

    private bool SQLsAusfuehren(DBFactory DB)
    {
      DB.TransaktionBeginnen();
      foreach (string sql in m_SQLs)
      {
        if (!string.IsNullOrWhiteSpace(sql) && !DB.SQLAktion(sql))
        {
          DB.TransaktionAbbrechen();
          if (m_Log != null)
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sql));
          return false;
        }
      }
      DB.TransaktionBeenden();
      return true;
    }

    /// <summary>
    /// Ein Schritt: Anweisungen holen, ausführen (auf der Datenquelle oder der Parameter-Datenbank), protokollieren.
    /// </summary>
    private bool Schritt(string Bezeichnung, List<string> SQLs, bool fgUDV)
    {
      if (m_Log != null)
        m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("- {0} anlegen -", Bezeichnung));
      m_SQLs = SQLs;
      if (!(fgUDV ? UDVSQLsAusfuehren() : SQLsAusfuehren()))
      {
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, "Fehler beim Ausführen der SQLs!");
        return false;
      }
      if (m_Log != null)
        m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("- {0} erfolgreich angelegt. ({1} Anweisungen)", Bezeichnung, SQLs.Count));
      return true;
    }

    private bool LegeORATabellenAn() { return Schritt("ORACLE-Tabellen", HoleORATabellenSQL(), false); }

    private bool LegeORAFunktionenAn() { return Schritt("ORACLE-Funktionen", GibORAFunktionen(), false); }

    /// <summary>
    /// Erst die Tabellen ohne Mutter-Id, dann die mit Mutter-Id, die auf jene verweisen.
    /// </summary>
    private bool LegeUDVTabellenAn()
    {
      return Schritt("UDV-Tabellen (ohne Mutter-Id)", GibUDVTabellenOhneMutterIdSQL(), true)
          && Schritt("UDV-Tabellen (mit Mutter-Id)", GibUDVTabellenMitMutterId(), true);
    }

    /// <summary>
    /// Die Felder der angelegten UDV-Tabellen, je Spalte ihrer Abfrage.
    /// </summary>
    private bool LegeUDVFelderAn()
    {
      List<string> Ids = InfrastrukturEinrichtenHelfer.TabellenIds(GibUDVTabellenOhneMutterIdSQL());
      Ids.AddRange(InfrastrukturEinrichtenHelfer.TabellenIds(GibUDVTabellenMitMutterId()));
      return Schritt("UDV-Felder", InfrastrukturEinrichtenHelfer.GibUDVFelder(m_FormHaupt, m_DB, Ids, m_Log), true);
    }

    /// <summary>
    /// Auswahlhierarchien (T_Sachdaten_Felder_Hierarchie): die Kupfer-Konfiguration enthält keine;
    /// der Schritt legt nichts an.
    /// </summary>
    private bool LegeUDVHierarchienAn() { return Schritt("UDV-Hierarchien", new List<string>(), true); }

    private bool LegeUDVPruefungenAn() { return Schritt("UDV-Prüfungen", GibUDVPruefungen(), true); }

    private bool LegeUDVSonderfunktionenAn() { return Schritt("UDV-Sonderfunktionen", GibUDVSonderfunktionen(), true); }

    private bool LegeUDVStrukturAn() { return Schritt("UDV-Struktur", GibUDVStruktur(), true); }

    private bool LegeAuswahlfelderAn() { return Schritt("Auswahlfelder", GibAuswahlfelder(), false); }

    private bool LegeReihenfolgeAn() { return Schritt("Reihenfolge", InfrastrukturEinrichtenHelfer.GibVwgReihenfolge(m_DBBenutzer, m_DBTabellenPraefix), false); }

    private bool LegeUDVAllgemeineParameterAn() { return Schritt("Allgemeine Parameter", GibUDVAllgemeineParameter(), true); }

    private bool LegeUDVAllgemeineParameterDruckAn() { return Schritt("Allgemeine Druck-Parameter", GibUDVAllgemeineParameterDruck(), true); }

    /// <summary>
    /// Die Druck-Parameter, identisch zu denen der LWL-Einrichtung.
    /// </summary>
    private List<string> GibUDVAllgemeineParameterDruck()
    {
      return new List<string>
      {
        "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Orientierung','1','Orientierung des Ausdrucks: 1 = Portrait, 0 = Landscape')",
        "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Papiergröße','A4','Papiergröße: A3, A4, A5, B4, B5')"
      };
    }

    /// <summary>
    /// Die Kupfer-Funktionen: laufende Nummer als Doppelader (1a, 1b, 2a ...) und als Vierer (1a..1d, 2a ...).
    /// </summary>
    private List<string> GibORAFunktionen()
    {
      return new List<string>
      {
        string.Format(@"
create or replace 
FUNCTION {0}.CU_DOPPELADERNUMMER
(
  NUMMER IN NUMBER
) RETURN VARCHAR2 AS
BEGIN
  RETURN floor((NUMMER + 1) / 2) || CASE WHEN((NUMMER + 1) / 2) - floor((NUMMER + 1) / 2) = 0 THEN 'a' ELSE 'b' END;
END CU_DOPPELADERNUMMER;", m_DBBenutzer),
        string.Format(@"
create or replace 
FUNCTION {0}.CU_QUADADERNUMMER
(
  NUMMER IN NUMBER
) RETURN VARCHAR2 AS
BEGIN
  RETURN floor((NUMMER + 3) / 4) || CASE
                                  WHEN((NUMMER + 3) / 4) - floor((NUMMER + 3) / 4) = 0 THEN 'a'
                                  WHEN((NUMMER + 2) / 4) - floor((NUMMER + 3) / 4) = 0 THEN 'b'
                                  WHEN((NUMMER + 1) / 4) - floor((NUMMER + 3) / 4) = 0 THEN 'c'
                                  ELSE 'd'
                                END;
END CU_QUADADERNUMMER;", m_DBBenutzer)
      };
    }

    /// <summary>
    /// Schließt Datenbank und Fenster und zeigt das Log, wenn ein Fehler aufgetreten ist.
    /// </summary>
    private void Beenden()
    {
      if (!DBSchliessen())
        m_fgZeigeLog = true;
      if (m_FormKupferInfrastrukturEinrichten != null && !FormSchliessen())
        m_fgZeigeLog = true;

      if (m_Log != null)
      {
        m_Log.Eintrag(Log.Wichtigkeit.Information, "--- Ende Kupfer-Infrastruktur Einrichtung ---");
        m_Log.Schliessen();
        if (m_fgZeigeLog && !m_fgLogAngezeigt)
        {
          m_fgLogAngezeigt = true;
          Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
        }
      }
    }
  }
}
