/*
 * Seeds the colour schemes for the maintenance area. A batch of literal rows defines each named
 * scheme in T_Vwg_Farbschema. A series of INSERT…SELECT statements then links those schemes by
 * SchemaId to field records from T_Sachdaten_Felder through T_Vwg_Farbschemata_Zuordnung.
 * LegeUDVFarbschemataAn only builds SQL text: it queues every statement in the shared m_SQLs list,
 * scheme rows ahead of the mappings that name them, and then calls SQLsAufParaAusfuehren, whose
 * boolean result becomes its own. Start, failure and success are written to m_Log when a log is
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Oracle.ManagedDataAccess.Client;
using MelleLor;
using SYVELIO;

namespace QuataNia
{
  public partial class Instandhaltung
  {
    /// <summary>
    /// Returns false as soon as SQLsAufParaAusfuehren reports failure and true otherwise. No
    /// database work happens before that call, so an exception while building the strings leaves
    /// the tables untouched.
    /// </summary>
    private bool LegeUDVFarbschemataAn()
    {
      // The log is optional, and every log call is guarded, so the method also runs with m_Log
      // null.
      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "- UDV-Farbschemata anlegen -");


      // A fresh list replaces whatever m_SQLs held before, so statements queued by an earlier step
      // do not carry into this batch.
      m_SQLs = new List<string>();

      // The scheme rows are written as one text block, one INSERT per SchemaId and SortierIndex
      // pair, and cut apart on ';'. The block holds no format placeholders, so String.Format
      // returns it as written. A literal brace added to a value would have to be doubled, or
      // Format throws. A ';' inside a quoted value would split that statement in two. Each row
      // carries WertArt, lower and upper bounds with their inclusion flags, and a Farbe string.
      foreach (string strSQL in String.Format(@"
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > ja nein - rot grün',1,'Text','ja',0,NULL,0,'255,170,170',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > ja nein - rot grün',2,'Text','nein',0,NULL,0,'140,255,140',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > ja nein - grün rot',1,'Text','ja',0,NULL,0,'140,255,140',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > ja nein - grün rot',2,'Text','nein',0,NULL,0,'255,170,170',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Gewerk',1,'Text','Gas',0,NULL,0,'255,255,193',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Gewerk',2,'Text','Strom',0,NULL,0,'253,175,149',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Gewerk',3,'Text','Wasser',0,NULL,0,'193,224,255',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Objektart',1,'Text','Hausanschluss',1,NULL,0,'235,216,216',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Objektart',2,'Text','Hydrant',0,NULL,0,'234,219,251',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Objektart',3,'Text','Netzbezirk',0,NULL,0,'252,227,143',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Objektart',4,'Text','Pegel',0,NULL,0,'187,233,255',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Objektart',5,'Text','Schacht',0,NULL,0,'221,219,189',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Objektart',6,'Text','Station',0,NULL,0,'255,193,224',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Arbeit',1,'Text','Mängelbeseitigung',1,NULL,0,'255,170,170',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Arbeit',2,'Text','Prüfung',1,NULL,0,'255,255,164',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Arbeit',3,'Text','Wartung',1,NULL,0,'255,255,164',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Arbeit',4,'Text','Erfassung',1,NULL,0,'255,255,164',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Arbeit',5,'Text','Zyklische Erdungsmessung der Strom-Stationen',0,NULL,0,'255,255,164',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Arbeit',6,'Text','zyklische Messung',0,NULL,0,'140,255,140',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Lage',1,'Text',NULL,1,NULL,1,'232,232,232',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Objektname',1,'Text',NULL,1,NULL,1,'215,255,215',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitrahmen',1,'Text','ohne',0,NULL,0,'255,170,170',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitrahmen',2,'Text','1 Monat',0,NULL,0,'255,181,136',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitrahmen',3,'Text','alle 9 Monate',0,NULL,0,'255,214,151',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitrahmen',4,'Text','jährlich',0,NULL,0,'254,240,165',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitrahmen',5,'Text','alle 18 Monate',0,NULL,0,'255,255,164',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitrahmen',6,'Text','alle 2 Jahre',0,NULL,0,'240,254,165',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitrahmen',7,'Text','alle 3 Jahre',0,NULL,0,'207,251,168',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitrahmen',8,'Text','alle 6 Jahre',0,NULL,0,'180,250,169',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitrahmen',9,'Text','alle 8 Jahre',0,NULL,0,'165,252,160',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitrahmen',10,'Text','alle 12 Jahre',0,NULL,0,'140,255,140',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Termine',1,'Text',NULL,1,NULL,1,'233,210,255',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Tage bis Durchführung',1,'Zahl',NULL,0,'0',1,'255,170,170',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Tage bis Durchführung',2,'Zahl','0',0,'30',1,'255,255,164',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Tage bis Durchführung',3,'Zahl','30',0,NULL,1,'140,255,140',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > CyraRia',1,'Text',NULL,1,NULL,1,'232,232,232',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Priorität',6,'Text',NULL,0,NULL,0,'140,255,140',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Priorität',1,'Text','1',0,NULL,0,'255,170,170',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Priorität',2,'Text','2',0,NULL,0,'255,181,136',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Priorität',3,'Text','3',0,NULL,0,'255,255,164',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Priorität',4,'Text','4',0,NULL,0,'207,251,168',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Priorität',5,'Text','5',0,NULL,0,'140,255,140',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zeitaufwand',1,'Text',NULL,1,NULL,1,'233,210,255',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Veranlasst',1,'Text',NULL,1,NULL,1,'233,210,255',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Durchführung',1,'Text',NULL,1,NULL,1,'233,210,255',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Jahre',1,'Text',NULL,0,NULL,0,'233,210,255',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Jahre',2,'Text',NULL,0,NULL,0,'193,224,255',NULL);
INSERT INTO `T_Vwg_Farbschema` (`SchemaId`,`SortierIndex`,`WertArt`,`WertUnten`,`WertUntenEinschliessen`,`WertOben`,`WertObenEinschliessen`,`Farbe`,`Bemerkung`) VALUES ('Instandhaltung > Zu tun',1,'Text',NULL,1,NULL,1,'255,214,151',NULL);

",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix).Split(';'))
      {
        // Splitting yields one piece per statement plus the trailing newlines after the last ';'.
        // That whitespace-only tail is skipped here instead of becoming an empty statement, and
        // Trim strips the leading line break each piece keeps. With the 48 INSERTs above, 49
        // pieces come back and 48 are queued.
        if (!string.IsNullOrWhiteSpace(strSQL))
          m_SQLs.Add(strSQL.Trim());
      }


      // Each mapping is an INSERT…SELECT, so it writes one Zuordnung row per T_Sachdaten_Felder
      // record matching TabellenId and FeldName. If the field is not registered it writes none and
      // still succeeds; if the pair matches twice it writes two. TabellenId is built from
      // placeholder {3}, so with m_UDVTabellenPraefix 'X_' the lookup is 'X_anstehende Arbeiten'.
      // Pfad 'Instandhaltung' and Art 'Spalte' are fixed for this group.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Gewerk' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'UDV_GEWERK'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // UDV_OBJEKTART gets the six-row Objektart scheme. Like every mapping, it refers to the
      // scheme only by its SchemaId text, which must match the literal rows character for
      // character.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Objektart' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'UDV_OBJEKTART'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // Column ARBEIT takes the Arbeit scheme. Its rows keep their match text in WertUnten with
      // WertOben NULL, and their order is stored in SortierIndex 1 to 6.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Arbeit' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'ARBEIT'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // 'Zu tun' is one of the single-row schemes with WertUnten and WertOben both NULL and both
      // inclusion flags set to 1. Lage, Objektname, Termine, CyraRia, Zeitaufwand, Veranlasst and
      // Durchführung have the same shape.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Zu tun' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'ZUTUN'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // GEMEINDE, STRASSE, HAUSNUMMER and LAGEINFO are four separate statements pointing at the
      // one 'Instandhaltung > Lage' scheme. The four columns therefore share a single Farbe, and
      // changing that scheme row changes all of them.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Lage' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'GEMEINDE'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // Second of the four Lage mappings, for STRASSE; it differs from the GEMEINDE statement only
      // in FeldName.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Lage' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'STRASSE'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // Third Lage mapping, for HAUSNUMMER.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Lage' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'HAUSNUMMER'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // Last Lage mapping, for LAGEINFO. Each of the four stands alone, so removing one leaves the
      // others bound.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Lage' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'LAGEINFO'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // UDV_OBJEKTNAME uses the Objektname scheme, a single row with NULL bounds, so the column is
      // bound to that one Farbe.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Objektname' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'UDV_OBJEKTNAME'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // ZYKLISCH is bound to 'ja nein - grün rot', whose rows match 'ja' at SortierIndex 1 and
      // 'nein' at 2. The scheme 'ja nein - rot grün' holds the same two texts with the two Farbe
      // values swapped.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > ja nein - grün rot' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'ZYKLISCH'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // ZEITRAHMEN maps to the ten-row Zeitrahmen scheme. Each row holds one fixed text in
      // WertUnten, ordered from 'ohne' at SortierIndex 1 to 'alle 12 Jahre' at 10.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Zeitrahmen' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'ZEITRAHMEN'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // IH_LETZTE_DURCHFUEHRUNG and the IH_NAECHSTE_DURCHFUEHRUNG of the next statement both point
      // to 'Instandhaltung > Termine', so the two date columns share one scheme row.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Termine' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'IH_LETZTE_DURCHFUEHRUNG'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // Second Termine mapping; it repeats the previous statement except for FeldName.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Termine' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'IH_NAECHSTE_DURCHFUEHRUNG'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // TAGE_BIS_DURCHFUEHRUNG is the only column here bound to a scheme with WertArt 'Zahl'. Read
      // by the bound and flag columns, its three rows split the number line. Row 1 has no lower
      // bound and includes the upper bound '0'. Row 2 excludes the lower bound '0' and includes
      // the upper bound '30'. Row 3 excludes the lower bound '30' and has no upper bound. So -5
      // and 0 fall in row 1, 1 and 30 in row 2, and 31 in row 3.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Tage bis Durchführung' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'TAGE_BIS_DURCHFUEHRUNG'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // PRIO uses the Priorität scheme, whose texts '1' to '5' sit at SortierIndex 1 to 5. The row
      // with NULL bounds comes first in the block yet carries SortierIndex 6, so position is
      // stored in that column rather than implied by insert order.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Priorität' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'PRIO'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // ENUM, XA and YA share the single-colour 'CyraRia' scheme.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > CyraRia' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'ENUM'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // XA mapping to CyraRia; it matches the ENUM statement apart from FeldName.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > CyraRia' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'XA'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // YA mapping to CyraRia. Dropping CyraRia from the literal block would leave all three of
      // these rows pointing at a SchemaId with no scheme row.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > CyraRia' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'YA'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // ZEITAUFWAND, DURCHFUEHRUNG and VERANLASSER each get their own single-row scheme. All three
      // store the same Farbe string, but as separate rows each can be recoloured on its own.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Zeitaufwand' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'ZEITAUFWAND'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // The FeldName DURCHFUEHRUNG is spelled with UE while the SchemaId uses ü. Each must match
      // its own table exactly.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Durchführung' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'DURCHFUEHRUNG'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // VERANLASSER maps to the scheme named 'Veranlasst'. Field and scheme names need not match,
      // because only SchemaId links to the literal rows.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Instandhaltung' as Pfad,
  'Instandhaltung > Veranlasst' as SchemaId,
  'Spalte' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}anstehende Arbeiten'
  AND FeldName = 'VERANLASSER'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // The last two mappings look up the JAHR field in the statistics tables 'Statistiken >
      // Aufwand > offen' and '… > geleistet', also prefixed by {3]. They use Pfad 'Jahr' and Art
      // 'Schattierung' instead of 'Spalte'. Their scheme 'Instandhaltung > Jahre' has two rows,
      // both with NULL bounds and zero flags, that differ only in SortierIndex and Farbe.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Jahr' as Pfad,
  'Instandhaltung > Jahre' as SchemaId,
  'Schattierung' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}Statistiken > Aufwand > offen'
  AND FeldName = 'JAHR'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));

      // Same Jahre binding for the 'geleistet' statistics table, so both statistics tables share
      // the two Jahre rows.
      m_SQLs.Add(string.Format(@"
INSERT INTO `T_Vwg_Farbschemata_Zuordnung` (`FeldId`,`Pfad`,`SchemaId`,`Art`,`Beschreibung`,`Bemerkungen`)
SELECT
  Id as FeldId,
  'Jahr' as Pfad,
  'Instandhaltung > Jahre' as SchemaId,
  'Schattierung' as Art,
  NULL as Beschreibung,
  NULL as Bemerkungen
FROM
  T_Sachdaten_Felder
WHERE
  TabellenId = '{3}Statistiken > Aufwand > geleistet'
  AND FeldName = 'JAHR'
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_DBBenutzerVirtuell,
m_UDVTabellenPraefix));


      // Only here is the queued batch handed on. SQLsAufParaAusfuehren takes no arguments, and its
      // boolean alone decides the return value.
      if (!this.SQLsAufParaAusfuehren())
      {
        // Failure is logged at mittelHoch, below the Hoch level used for the start and success
        // entries.
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittelHoch, String.Format("Fehler beim Ausführen der SQLs!"));

        // The caller gets false, and no success entry is written.
        return false;
      }


      // Reached only when SQLsAufParaAusfuehren returned true.
      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "- UDV-Farbschemata erfolgreich angelegt.");


      // true means both the scheme rows and the field mappings went through the executor without a
      // reported failure.
      return true;
    }
  }
}
