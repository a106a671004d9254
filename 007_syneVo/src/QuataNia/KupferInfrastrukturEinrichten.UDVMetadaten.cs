/*
 * Builds, as plain strings, the INSERT statements that register metadata rows in three admin
 * tables: check queries, special functions and a table tree. Each method fills an interpolated
 * verbatim text with the class fields m_UDVTabellenPraefix, m_DBTabellenPraefix or m_StrukturCode.
 * It then splits that text at every semicolon, trims each piece and keeps the non-blank ones,
 * returning them in source order. None of the methods touches a database; they only return text
 * for a caller to run. The fields are read at the moment of the call, so they must already hold
 * their intended values.
 */
using System;
using System.Collections.Generic;

namespace QuataNia
{
  public partial class KupferInfrastrukturEinrichten
  {
    #region UDV Metadaten

    /// <summary>
    /// Returns four INSERTs for T_Sachdaten_Pruefungen. One pair is a warning check on the cable
    /// table and the other an error check on the slot table, each given once for the Insert action
    /// and once for the Update action. All four use LfdeNr 1 and a NULL alternative query.
    /// </summary>
    private List<string> GibUDVPruefungen()
    {
      string Sql = $@"SELECT * FROM T_Sachdaten_Pruefungen WHERE TabellenId LIKE 'Telekomm > Kupfer%'";

      // A new list is built on every call, so a caller can change the result without affecting
      // later calls.
      List<string> OSQL = new List<string>();

      // Each stored check query returns one row only when its rule holds. The cable query does so
      // when ANZ_FASERN modulo 20 is zero, so 40 gives a row and 30 gives none. The slot query
      // returns a row unless ID_KABEL_SCHIRM is set together with either ID_FASER_LINKS or a
      // matching row in the connection table. Doubled quotes inside the outer literal become
      // single quotes in the stored text. As a result the Insert variants hold '^Id' in quotes
      // while the Update variants hold ^Id bare.
      foreach (var Sql1 in $@"
INSERT INTO `T_Sachdaten_Pruefungen` (`TabellenId`,`LfdeNr`,`Art`,`Aktion`,`Meldung`,`SQL`,`SQL_Alternativ`) VALUES ('{m_UDVTabellenPraefix}Kabel',1,'Warnung','Insert','Anzahl der Fasern sollte eine durch 20 teilbare Zahl sein!','SELECT
 1
FROM
 T{m_DBTabellenPraefix}KABEL
WHERE
 ID_GUID = ''^Id''
 AND MOD( to_number( ANZ_FASERN), 20 ) = 0',NULL);
INSERT INTO `T_Sachdaten_Pruefungen` (`TabellenId`,`LfdeNr`,`Art`,`Aktion`,`Meldung`,`SQL`,`SQL_Alternativ`) VALUES ('{m_UDVTabellenPraefix}Kabel',1,'Warnung','Update','Anzahl der Fasern sollte eine durch 20 teilbare Zahl sein!','SELECT
 1
FROM
 T{m_DBTabellenPraefix}KABEL
WHERE
 ID_GUID = ^Id
 AND MOD( to_number( ANZ_FASERN), 20 ) = 0',NULL);
INSERT INTO `T_Sachdaten_Pruefungen` (`TabellenId`,`LfdeNr`,`Art`,`Aktion`,`Meldung`,`SQL`,`SQL_Alternativ`) VALUES ('{m_UDVTabellenPraefix}Knoten > Rangierfelder > Steckplätze',1,'Fehler','Insert','Schirm kann nur für Klemmen ohne Anschluss und Verbindung definiert werden!','SELECT
 1

FROM
 T{m_DBTabellenPraefix}RANGIER_STECKPLAETZE sp

WHERE
 NOT
 (
   ID_KABEL_SCHIRM IS NOT NULL
   
   AND
   (
    /* Anschluss */
    ID_FASER_LINKS IS NOT NULL
     OR
    /* Verbindung */ 
    EXISTS
    (
      SELECT 1
      FROM
       T{m_DBTabellenPraefix}RANGIER_STECKPLATZ_VERB
      WHERE 
       ID_RANGIER_STECKPLATZ_VON = sp.id_guid
    )
   )
 )  
 
 AND sp.id_guid = ''^Id''',NULL);
INSERT INTO `T_Sachdaten_Pruefungen` (`TabellenId`,`LfdeNr`,`Art`,`Aktion`,`Meldung`,`SQL`,`SQL_Alternativ`) VALUES ('{m_UDVTabellenPraefix}Knoten > Rangierfelder > Steckplätze',1,'Fehler','Update','Schirm kann nur für Klemmen ohne Anschluss und Verbindung definiert werden!','SELECT
 1

FROM
 T{m_DBTabellenPraefix}RANGIER_STECKPLAETZE sp

WHERE
 NOT
 (
   ID_KABEL_SCHIRM IS NOT NULL
   
   AND
   (
    /* Anschluss */
    ID_FASER_LINKS IS NOT NULL
     OR
    /* Verbindung */ 
    EXISTS
    (
      SELECT 1
      FROM
       T{m_DBTabellenPraefix}RANGIER_STECKPLATZ_VERB
      WHERE 
       ID_RANGIER_STECKPLATZ_VON = sp.id_guid
    )
   )
 )  
 
 AND sp.id_guid = ^Id',NULL);
"
        .Split(';'))
      {
        // Splitting yields one piece per statement plus the whitespace after the final semicolon,
        // so these 4 statements give 5 pieces and this test drops the last one. Trim removes the
        // line break each piece starts with. A semicolon inside a quoted value would cut a
        // statement in two, so the text may use semicolons only as statement terminators.
        if( !string.IsNullOrWhiteSpace( Sql1))
          OSQL.Add( Sql1.Trim());
      }

      // The list holds exactly one complete statement per entry, without the terminating
      // semicolon.
      return OSQL;
    }

    /// <summary>
    /// Returns 21 INSERTs for T_Vwg_Sonderfunktionen, each tying a menu path on one table entry to
    /// a FunktionsId with a description. The same FunktionsId value is registered under several
    /// tables. For example, the cable-to-terminal-strip function appears for four different slot
    /// tables, and the slot-connect function for three.
    /// </summary>
    private List<string> GibUDVSonderfunktionen()
    {
      string Sql = $@"
SELECT 
	`TabellenId`
	,`Pfad`
	,`FunktionsId`
	,`Beschreibung`
	,`Bemerkungen`
FROM
	`T_Vwg_Sonderfunktionen`
WHERE
	TabellenId LIKE 'Telekomm > Kupfer%'
";

      List<string> OSQL = new List<string>();

      // Some Beschreibung values span two lines inside their quotes. That line break stays part of
      // the stored value, because Trim only strips the ends of each whole statement.
      foreach (var Sql1 in $@"
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Dienste','Berechnung > Dienste verfolgen','Kupfer: Dienste verfolgen','vererbt Dienste auf sämtliche Kabeladern',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Muffen > Steckplätze','Anschluss links > Kabelfasern an Muffe anschliessen','Kupfer: Anschluss Kabel an Klemmleiste','Verbindet Kabelfasern mit den linken Anschlüssen der selektierten Klemmen.
Dabei muss die Nummer der Kabelfaser gleich der Nummer r Klemme sein.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Muffen > Steckplätze','Anschluss links > Kabelfasern von Muffe lösen','Kupfer: Anschluss Kabelader von Klemme lösen','Löst Kabelfasern von den linken Anschlüssen der selektierten Klemmen.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Muffen > Steckplätze','Anschluss rechts > Kabelfasern an Muffe anschliessen','Kupfer: Anschluss Kabel an Klemmleiste rechts','Verbindet Kabelfasern mit den rechten Anschlüssen der selektierten Klemmen.
Dabei muss die Nummer der Kabelfaser gleich der Nummder Klemme sein.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Muffen > Steckplätze','Anschluss rechts > Kabelfasern von Muffe lösen','Kupfer: Anschluss Kabelader von Klemme rechts lösen','Löst Kabelfasern von den rechten Anschlüssen der selektierten Klemmen.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Rangiereinheit','Bericht > Klemmleiste','CalvaRia Klemmleiste Excel Export','Ausgabe der Klemmleiste nach Excel',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Rangierfelder > Steckplätze','Anschluss > Kabeladern an Klemmen anschliessen','Kupfer: Anschluss Kabel an Klemmleiste','Verbindet Kabeladern mit den selektierten Klemmen.
Dabei muss die Nummer der Kablader gleich der Nummer der Klemme sein.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Rangierfelder > Steckplätze','Anschluss > Kabeladern von Klemmleiste lösen','Kupfer: Anschluss Kabelader von Klemme lösen','Löst Kabeladern von den selektierten Klemmen.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Rangierfelder > Steckplätze','Verbindung > Verbindung zwischen Klemmen herstellen','Kupfer: Steckplätze verbinden','verbindet Klemmen zwischen Leisten',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Rangierfelder > Steckplätze','Verbindung > Verbindung zwischen Klemmen lösen','Kupfer: Steckplatz-Verbindung lösen','löst Verbindungen zwischen Klemmen',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Trennleisten > Steckplätze','Anschluss links > Kabeladern an Klemmen anschliessen','Kupfer: Anschluss Kabel an Klemmleiste','Verbindet Kabeladern mit den linken Anschlüssen der selektierten Klemmen.
Dabei muss die Nummer der Kabelfaser gleich der Nummer der Klemme sein.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Trennleisten > Steckplätze','Anschluss links > Kabeladern von Klemmen lösen','Kupfer: Anschluss Kabelader von Klemme lösen','Löst Kabeladern von den linken Anschlüssen der selektierten Klemmen.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Trennleisten > Steckplätze','Anschluss rechts > Kabeladern an Klemmen anschliessen','Kupfer: Anschluss Kabel an Klemmleiste rechts','Verbindet Kabeladern mit den rechten Anschlüssen der selektierten Klemmen.
Dabei muss die Nummer der Kabelfaser gleich der Nummer der Klemme sein.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Trennleisten > Steckplätze','Anschluss rechts > Kabeladern von Klemmen lösen','Kupfer: Anschluss Kabelader von Klemme rechts lösen','Löst Kabeladern von den rechten Anschlüssen der selektierten Klemmen.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Zwischenleisten > Steckplätze','Verbindung > Verbindung zwischen Klemmen herstellen','Kupfer: Steckplätze verbinden','verbindet Klemmen zwischen Leisten',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Zwischenleisten > Steckplätze','Verbindung > Verbindung zwischen Klemmen lösen','Kupfer: Steckplatz-Verbindung lösen','löst Verbindungen zwischen Klemmen',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > aktive Geräte > Steckplätze','Anschluss > Kabeladern an Klemmen anschliessen','Kupfer: Anschluss Kabel an Klemmleiste','Verbindet Kabeladern mit den selektierten Klemmen.
Dabei muss die Nummer der Kablader gleich der Nummer der Klemme sein.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > aktive Geräte > Steckplätze','Anschluss > Kabeladern von Klemmleiste lösen','Kupfer: Anschluss Kabelader von Klemme lösen','Löst Kabeladern von den selektierten Klemmen.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > aktive Geräte > Steckplätze','Verbindung > Verbindung zwischen Klemmen herstellen','Kupfer: Steckplätze verbinden','verbindet Klemmen zwischen Leisten',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > aktive Geräte > Steckplätze','Verbindung > Verbindung zwischen Klemmen lösen','Kupfer: Steckplatz-Verbindung lösen','löst Verbindungen zwischen Klemmen',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Splitter > Steckplätze','Dienst auflegen','Kupfer: Splitter: Dienst auflegen','Öffnet eine Form zum Auflegen des Multiplexdienstes und seinen untergeordneten Diensten',NULL);
"
        .Split(';'))
      {
        // The 21 statements split into 22 pieces, and the trailing whitespace piece is dropped
        // here. The same rule holds as above: no semicolon may appear inside a quoted value.
        if( !string.IsNullOrWhiteSpace( Sql1))
          OSQL.Add( Sql1.Trim());
      }

      // Entries keep the order of the literal, grouped by table entry.
      return OSQL;
    }

    /// <summary>
    /// Returns six INSERTs for T_Tabellen_Struktur that form a tree under m_StrukturCode. The root
    /// and the Verwaltung node carry a NULL Tabelle, while the other four point at prefixed table
    /// ids. Each child extends its parent's code with a dot and a number. For example, with
    /// m_StrukturCode "A", Auswahlfelder sits at "A.40.10" below "A.40", which sits below "A".
    /// </summary>
    private List<string> GibUDVStruktur()
    {
      string Sql = $@"SELECT Struktur, Titel, Tabelle, Ausblenden FROM T_Tabellen_Struktur WHERE Struktur LIKE '10.07.30%'";

      // Fresh list per call, as in the other two methods.
      List<string> OSQL = new List<string>();

      // The statements are listed parent before child, and the returned list keeps that order.
      // Every row is inserted with Ausblenden 0.
      foreach (var Sql1 in $@"
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}','Kupfer-Infrastruktur',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.10','Knoten','{m_UDVTabellenPraefix}Knoten',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.20','Kabel','{m_UDVTabellenPraefix}Kabel',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.30','Dienste','{m_UDVTabellenPraefix}Dienste',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.40','Verwaltung',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.40.10','Auswahlfelder','{m_UDVTabellenPraefix}Auswahlfelder',0);
"
        .Split(';'))
      {
        // Six statements give seven pieces after the split; the final blank piece is skipped.
        if( !string.IsNullOrWhiteSpace( Sql1))
          OSQL.Add( Sql1.Trim());
      }

      // Returns the six trimmed statements without their terminating semicolons.
      return OSQL;
    }
    #endregion UDV Metadaten
  }
}
