/*
 * Builds the five report appendices ("Anlage" 1 to 5) for one building, identified by the key
 * passed to the constructor, as DevExpress reports. Report data comes from Oracle, and the lists
 * of attached files come from a separate OLE DB documents table. Each appendix method first
 * renders its content report(s), then a cover sheet, and appends the content pages to the cover
 * with continuous page numbering. It then either opens a print preview or hands the cover back
 * through a ref argument so the complete set can be merged into one preview. The methods share
 * state held in the instance: the DataSet that collects query tables by name, and the site and
 * building fields that the cached footer query fills as a side effect. Any error is shown in a
 * message box and swallowed, so a report is still produced with whatever values were set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using Oracle.ManagedDataAccess.Client;

namespace PRJ_RueckbauDIG_Bericht
{
    /// <summary>
    /// Holds one building's key, connection strings and identifier path, plus lazily filled caches.
    /// All report generation for that building runs through one instance, so the cached footer and
    /// DataSet are reused between appendices.
    /// </summary>
    public class ReportHelfer
    {
        #region private Felder

        // Anlage 1: interne Datenquelle

        // Anlage 2
        private const string _sqlAnlage2 = @"
SELECT
  v.id_guid,
  v.geb_id,
  v.lieg_bez,
  v.lieg_gemeinde,
  v.lieg_bereich,
  v.geb_nr,
  v.geb_we_nr, 
  v.baujahr,
  v.umbauten,
  v.abm_len,
  v.abm_breite,
  v.abm_hoehe_gelaende,
  v.abm_hoehe_gesamt,
  v.abm_anz_keller,
  v.abm_keller_vorhanden,
  v.abm_bgf,
  v.abm_bri_ohne_keller,
  v.abm_bri_keller,
  v.abm_bri_gesamt,
  COALESCE(v.konst_gebtyp, 'keine Angaben') AS konst_gebtyp,
  COALESCE(v.konst_fundament, 'keine Angaben') AS konst_fundament,
  COALESCE(v.konst_awand_keller, 'keine Angaben') AS konst_awand_keller,
  COALESCE(v.konst_awand_aufgehend, 'keine Angaben') AS konst_awand_aufgehend,
  COALESCE(v.konst_iwand_tragend, 'keine Angaben') AS konst_iwand_tragend,
  COALESCE(v.konst_decken, 'keine Angaben') AS konst_decken,
  COALESCE(v.konst_dach, 'keine Angaben') AS konst_dach,
  COALESCE(v.konst_dachdeckung, 'keine Angaben') AS konst_dachdeckung,
  COALESCE(v.konst_fenster, 'keine Angaben') AS konst_fenster,
  COALESCE(v.konst_daemmung, 'keine Angaben') AS konst_daemmung,
  COALESCE(v.iab_iw_ntragend, 'keine Angaben') AS iab_iw_ntragend,
  COALESCE(v.iab_fussboden, 'keine Angaben') AS iab_fussboden,
  COALESCE(v.iab_decken, 'keine Angaben') AS iab_decken,
  COALESCE(v.iab_tueren, 'keine Angaben') AS iab_tueren,
  COALESCE(v.iab_bem, 'keine Angaben') AS iab_bem,
  COALESCE(v.tech_heizart, 'keine Angaben') AS tech_heizart,
  COALESCE(v.tech_heizkoerper, 'keine Angaben') AS tech_heizkoerper,
  COALESCE(v.tech_kessel, 'keine Angaben') AS tech_kessel,
  COALESCE(v.tech_wwbereiter, 'keine Angaben') AS tech_wwbereiter,
  COALESCE(v.tech_sanitaer, 'keine Angaben') AS tech_sanitaer,
  COALESCE(v.tech_lueftung, 'keine Angaben') AS tech_lueftung,
  COALESCE(v.tech_klima, 'keine Angaben') AS tech_klima,
  COALESCE(v.tech_kaelte, 'keine Angaben') AS tech_kaelte,
  COALESCE(v.brandschutz_einricht, 'keine Angaben') AS brandschutz_einricht,
  COALESCE(v.bauzustand, 'keine Angaben') AS bauzustand,
  COALESCE(v.nutzung_aktuell, 'keine Angaben') AS nutzung_aktuell,
  COALESCE(v.nutzung_ehemals, 'keine Angaben') AS nutzung_ehemals,
  COALESCE(TRIM(vs.schadstoff_asbest || vs.schadstoff_kmf || vs.schadstoff_pcb || 
                vs.schadstoff_pak || vs.schadstoff_sm || vs.schadstoff_ddt || 
                vs.schadstoff_hsm || vs.schadstoff_fdh || vs.schadstoff_fckw || 
                vs.schadstoff_sonst || vs.schadstoff_bio), 'keine Angaben') AS baustoffimmanente_schadstoffe,
  COALESCE(v.verunreinigung_nutzungsbedingt, 'keine Angaben') AS verunreinigung_nutzungsbedingt, 
  COALESCE(v.bauteile_wiederverwendung, 'keine Angaben') AS bauteile_wiederverwendung 
FROM
  v_anlage2 v LEFT JOIN v_anlage2_schadstoffe vs 
              ON        v.geb_id = vs.geb_id 
WHERE 
  v.id_guid = :id_guid ";

        // Anlage 3 Standard
        private const string _sqlAnlage3RueckbaukostenEntkerntesGebaeude = @"
SELECT 
  position, /* 'bis GOK' oder 'unter GOK' */ 
  volumen, 
  einheitskosten, 
  kosten    /* volumen * einheitskosten */ 
FROM 
  v_kost_rb_entkernt 
WHERE 
  geb_id = :id_guid ";

        /// <summary>
        /// Read row by row by ErzeugeAnlage3SetzeEntsorgungskostenEntkerntesGebaeude, which maps
        /// each lfdnr value to one fixed cost block and takes gebaeudetyp from the first row only.
        /// The ORDER BY makes that first row the one with the lowest lfdnr.
        /// </summary>
        private const string _sqlAnlage3EntsorgungskostenEntkerntesGebaeude = @"
SELECT 
  gebaeudetyp, 
  lfdnr, 
  bem_entsorgung_problemstoffe, 
  bauabfall, 
  einheitskosten, 
  kosten 
FROM 
  v_kost_es_entkernt 
WHERE 
  geb_id = :id_guid 
ORDER BY 
  lfdnr ";

        /// <summary>
        /// Groups the gutting disposal rows without a pollutant by cleaned waste key, description
        /// and unit price, summing tonnage and cost. Rows marked 'pauschaliert' and keys whose
        /// catalogue flag is 1 are excluded, and a NULL flag counts as 0. ROWNUM is assigned in the
        /// outer query over the already ordered inline view, so lfdnr follows key order. For
        /// example, two rows for key "12 34 56" with 2 and 3 tonnes become one row with bauabfall
        /// 5, key "123456" and lfdnr 1.
        /// </summary>
        private const string _sqlAnlage3EntsorgungskostenEntkernungNichtGefaehrlich = @"
SELECT 
  ROWNUM AS lfdnr, 
  REPLACE(abfallschluessel_unbelastet, ' ', '') AS abfallschluessel_unbelastet, 
  beschreibung, 
  ep_unbelastet, 
  bauabfall, 
  kosten 
FROM 
  (
    SELECT 
      v.abfallschluessel_unbelastet, 
      a.beschreibung, 
      v.ep_unbelastet, 
      SUM(v.tonnage) AS bauabfall, 
      SUM(v.kosten_unbelastet) AS kosten 
    FROM 
      v_kost_es_entkernung v JOIN t_vwg_abfallverzeichnis a 
                             ON   v.abfallschluessel_unbelastet = a.schluessel 
    WHERE 
          v.schadstoff IS NULL 
      AND v.abfallschluessel_unbelastet <> 'pauschaliert' 
      AND (a.ist_kategorie_esk_betriebsstof = 0 OR a.ist_kategorie_esk_betriebsstof IS NULL) 
      AND v.geb_id = :id_guid 
    GROUP BY 
      v.abfallschluessel_unbelastet, 
      a.beschreibung, 
      v.ep_unbelastet 
    ORDER BY 
      v.abfallschluessel_unbelastet 
  ) 
ORDER BY 
  lfdnr ";

        /// <summary>
        /// Mirror of the non-hazardous query for rows that have a pollutant, using the belastet
        /// key, unit price and cost columns. The same exclusions apply, and lfdnr is numbered in
        /// key order in the same way.
        /// </summary>
        private const string _sqlAnlage3EntsorgungskostenEntkernungGefaehrlich = @"
SELECT 
  ROWNUM AS lfdnr, 
  REPLACE(abfallschluessel_belastet, ' ', '') AS abfallschluessel_belastet, 
  beschreibung, 
  ep_belastet, 
  bauabfall, 
  kosten 
FROM 
  (
    SELECT 
      v.abfallschluessel_belastet, 
      a.beschreibung, 
      v.ep_belastet, 
      SUM(v.tonnage) AS bauabfall, 
      SUM(v.kosten_belastet) AS kosten 
    FROM 
      v_kost_es_entkernung v JOIN t_vwg_abfallverzeichnis a 
                             ON   v.abfallschluessel_belastet = a.schluessel 
    WHERE 
          v.schadstoff IS NOT NULL 
      AND v.abfallschluessel_belastet <> 'pauschaliert' 
      AND (a.ist_kategorie_esk_betriebsstof IS NULL OR a.ist_kategorie_esk_betriebsstof = 0) 
      AND v.geb_id = :id_guid 
    GROUP BY 
      v.abfallschluessel_belastet, 
      a.beschreibung, 
      v.ep_belastet 
    ORDER BY 
      v.abfallschluessel_belastet 
  ) 
ORDER BY 
  lfdnr ";

        /// <summary>
        /// Collects only waste keys flagged 1 in the catalogue, from both the hazardous (belastet
        /// columns) and the non-hazardous (unbelastet columns) rows. Because a UNION takes its
        /// column names from the first branch, only that branch needs the aliases. UNION also drops
        /// rows that are identical across both branches. ORDER BY 1 sorts by key before ROWNUM
        /// numbers the rows.
        /// </summary>
        private const string _sqlAnlage3EntsorgungskostenEntkernungGefaehrlichBetriebsstoffe = @"
SELECT 
  ROWNUM AS lfdnr, 
  REPLACE(abfallschluessel, ' ', '') AS abfallschluessel, 
  beschreibung, 
  einheitspreis, 
  bauabfall, 
  kosten 
FROM 
  (
    SELECT 
      v.abfallschluessel_belastet AS abfallschluessel, 
      a.beschreibung, 
      v.ep_belastet AS einheitspreis, 
      SUM(v.tonnage) AS bauabfall, 
      SUM(v.kosten_belastet) AS kosten 
    FROM 
      v_kost_es_entkernung v JOIN t_vwg_abfallverzeichnis a 
                             ON   v.abfallschluessel_belastet = a.schluessel 
    WHERE 
          v.schadstoff IS NOT NULL 
      AND v.abfallschluessel_belastet <> 'pauschaliert' 
      AND a.ist_kategorie_esk_betriebsstof = 1 
      AND v.geb_id = :id_guid 
    GROUP BY 
      v.abfallschluessel_belastet, 
      a.beschreibung, 
      v.ep_belastet 
    
    UNION 
    
    SELECT 
      v.abfallschluessel_unbelastet, 
      a.beschreibung, 
      v.ep_unbelastet, 
      SUM(v.tonnage) AS bauabfall, 
      SUM(v.kosten_unbelastet) AS kosten 
    FROM 
      v_kost_es_entkernung v JOIN t_vwg_abfallverzeichnis a 
                             ON   v.abfallschluessel_unbelastet = a.schluessel 
    WHERE 
          v.schadstoff IS NULL 
      AND v.abfallschluessel_unbelastet <> 'pauschaliert' 
      AND a.ist_kategorie_esk_betriebsstof = 1 
      AND v.geb_id = :id_guid 
    GROUP BY 
      v.abfallschluessel_unbelastet, 
      a.beschreibung, 
      v.ep_unbelastet 
    
    ORDER BY 
      1 
  ) 
ORDER BY 
  lfdnr ";

        /// <summary>
        /// Filtering by geb_id and grouping by it yields at most one row. When the building has no
        /// gutting rows, the reader finds nothing and the report's gutting cost fields are left
        /// untouched.
        /// </summary>
        private const string _sqlAnlage3RueckbauEntkernungGebaeude = @"
SELECT 
  SUM(kosten_unbelastet) AS kosten_unbelastet, 
  SUM(kostenzulage_belastet) AS kostenzulage_belastet 
FROM 
  v_kost_rb_entkernung 
WHERE 
  geb_id = :id_guid 
GROUP BY 
  geb_id ";

        /// <summary>
        /// Percentages may be stored either as whole percent or as a fraction. Any value of 1 or
        /// more is divided by 100, so 5 becomes 0.05, 0.05 stays 0.05, and exactly 1 becomes 0.01.
        /// The three cost amounts are multiplied by the building's geb_skalierfaktor before they
        /// reach the report.
        /// </summary>
        private const string _sqlAnlage3RueckbauSonstigeKosten = @"
SELECT 
  CASE 
    WHEN p.baustelleneinrichtung >= 1 
    THEN p.baustelleneinrichtung / 100 
    ELSE p.baustelleneinrichtung 
  END AS baustelleneinrichtung, 
  CASE 
    WHEN p.ingenieurleistungen_gutachter >= 1 
    THEN p.ingenieurleistungen_gutachter / 100 
    ELSE p.ingenieurleistungen_gutachter 
  END AS ingenieurleistungen_gutachter, 
  v.kosten_sonderkosten * v.geb_skalierfaktor AS kosten_sonderkosten, 
  v.kosten_rb_oberird_anlagen * v.geb_skalierfaktor AS kosten_rb_oberird_anlagen, 
  v.kosten_rb_unterird_anlagen * v.geb_skalierfaktor AS kosten_rb_unterird_anlagen 
FROM 
  v_gebaeude v JOIN t_vwg_preislst_rb_sonstiges p 
               ON   v.id_preislst_rb_sonstiges = p.id_guid 
WHERE 
  v.geb_id = :id_guid ";

        /// <summary>
        /// Finds the assessor factors of the pattern building that this building references through
        /// t_gebaeude_ref. A building with no reference row returns no row, and the caller then
        /// keeps its default factor of 1.
        /// </summary>
        private const string _sqlAnlage3Gutachterfaktor = @"
SELECT 
  gutachterfaktor_unbelastet, 
  gutachterfaktor_belastet 
FROM 
  t_gebaeude_muster m JOIN t_gebaeude_ref r 
                      ON   m.id_guid = r.id_gebaeude_muster 
WHERE 
  r.id_guid = :id_guid ";

        /// <summary>
        /// Whether this returns a row decides, in ErzeugeAnlage3, between the special-building
        /// layout and the standard layout. All cost figures come precomputed from the view. The two
        /// percentages are normalised with the same rule as in the other cost query.
        /// </summary>
        private const string _sqlKostenSondergebaeude = @" 
SELECT
  bri_bis_gok,
  bri_unter_gok,
  ep_rueckbau_bis_gok,
  ep_rueckbau_unter_gok,
  kosten_rueckbau_bis_gok,
  kosten_rueckbau_unter_gok,
  sonstige_rueckbaukosten,
  gebaeudetyp,
  bauabfall_beton,
  bauabfall_ziegel,
  bauabfall_holz,
  bauabfall_stahl_metalle,
  bauabfall_restabfall,
  ep_entsorgung_beton,
  ep_entsorgung_ziegel,
  ep_entsorgung_holz,
  ep_entsorgung_stahl_metalle,
  ep_entsorgung_restabfall,
  kosten_beton,
  kosten_ziegel,
  kosten_holz,
  kosten_stahl_metalle,
  kosten_restabfall,
  entsorgung_problemstoffe,
  CASE 
    WHEN baustelleneinrichtung >= 1 
    THEN baustelleneinrichtung / 100 
    ELSE baustelleneinrichtung 
  END AS baustelleneinrichtung, 
  kosten_sonderkosten,
  kosten_rb_oberird_anlagen,
  kosten_rb_unterird_anlagen,
  CASE 
    WHEN ingenieurleistungen_gutachter >= 1 
    THEN ingenieurleistungen_gutachter / 100 
    ELSE ingenieurleistungen_gutachter 
  END AS ingenieurleistungen_gutachter 
FROM
  v_kosten_sondergebaeude 
WHERE 
  id_gebaeude = :id_guid ";

        // Anlage 4
        private const string _sqlAnlage4 = @"
SELECT DISTINCT 
  geb_einheit AS raum, 
  bauteil, 
  DECODE(probe, 
         'Materialprobe händisch', 'Materialprobe händisch', 
         'Raumluftmessung', 'Raumluftmessung', 
         'Wisch-/Staubprobe', 'Wisch-/Staubprobe', 
         'Bohrkern') AS probe, 
  schadstoff AS analytik ,
  COALESCE(anzahl_gesetzt, anzahl_gerechnet) AS anzahl 
FROM 
  {0} /* v_anlage4 */ 
WHERE 
  geb_id = :id_guid 

UNION 

SELECT DISTINCT 
  sp.gebaeudeeinheit, 
  sp.bauteil, 
  vp.typ, 
  concat_list(CURSOR(
                      SELECT 
                        wert 
                      FROM 
                        {1} pa JOIN t_vwg_auswahlfelder awf  /* t_sondergebaeude_proben_analyt */
                               ON   pa.id_schadstoff = awf.schluessel 
                                    AND awf.thema = 'Schadstoffe > Name' 
                      WHERE 
                        pa.id_sondergebaeude_probe = sp.id_guid 
                      ORDER BY 
                        awf.wert 
                    )), 
  sp.anzahl 
FROM 
  {2} sp LEFT JOIN t_vwg_probetypen vp  /* t_sondergebaeude_proben */
         ON        sp.id_probetyp = vp.id_guid 
WHERE 
  sp.id_gebaeude = :id_guid 
ORDER BY 
  raum, 
  bauteil, 
  probe ";

        /// <summary>
        /// Combines the building's own assessor with that of its pattern building. UNION removes a
        /// duplicate name. The caller uses ExecuteScalar, which reads only the first row, and the
        /// query has no ORDER BY, so when the two names differ the query does not fix which one is
        /// shown.
        /// </summary>
        private const string _sqlAnlage4Gutachter = @"
SELECT 
  gutachter 
FROM 
  t_gebaeude 
WHERE 
  id_guid = :id_guid 

UNION 

SELECT 
  gm.gutachter 
FROM 
  t_gebaeude_muster gm JOIN t_gebaeude_ref gr 
                       ON   gm.id_guid = gr.id_gebaeude_muster 
WHERE 
  gr.id_guid = :id_guid ";

        /// <summary>
        /// The placeholders {0} and {1} are filled by GibKostenAnlage4 with the view names for
        /// either demolition or follow-up use. The standard building view and the special building
        /// view are queried together, and the caller reads only the first value of the union.
        /// </summary>
        private const string _sqlAnlage4Kosten = @" 
SELECT 
  grobkosten_brutto 
FROM 
  {0} /* v_anlage4_kosten */ 
WHERE 
  geb_id = :id_guid 

UNION 

SELECT 
  grobkosten_brutto 
FROM 
  {1} /* v_anlage4_kosten_sondergeb */ 
WHERE 
  geb_id = :id_guid ";

        // Anlage 5: interne Datenquelle

        // Fußzeile bei Anlage 1, 2, 3, 4 und 5
        private const string _sqlFusszeileLiegenschaft = @"
SELECT 
  lieg_bez, 
  lieg_bereich, 
  geb_we_nr, 
  geb_nr 
FROM 
  v_anlage2 
WHERE 
  id_guid = :id_guid ";

        // Dokumente der Anlagen 1, 2, 4 und 5
        private const string _sqlDokumente = @"
SELECT 
  dateiname, 
  bezeichnung 
FROM 
  t_dokumente 
WHERE 
      ordner = @ordner 
  AND (udvbezeichnerpfad = @udvbezeichnerpfad OR udvbezeichnerpfad = @udvbezeichnerpfadmuster) 
ORDER BY 
  dokuid DESC ";

        /// <summary>
        /// Builds the identifier path of the pattern building in the same bracketed form that is
        /// stored in the documents table. Documents filed once for a pattern can then be found for
        /// every building that references it. Oracle's || treats NULL as an empty string, so when a
        /// reference row exists the result is always a string.
        /// </summary>
        private const string _sqlMusterGebaeudeBezeichner = @"
SELECT 
  '[Liegenschaft: ' || l.pin || '] > [Muster Gebäude: ' || m.muster_name || ']' AS udvbezeichnerpfadmuster 
FROM 
  t_gebaeude_ref r JOIN t_gebaeude_muster m 
                   ON   r.id_gebaeude_muster = m.id_guid 
                   JOIN t_liegenschaften l 
                   ON   m.id_liegenschaft = l.id_guid 
WHERE 
  r.id_guid = :id_guid ";

        /// <summary>
        /// Oracle connection string. Each query opens and disposes its own connection with it.
        /// </summary>
        private readonly string _verbindungsStringDb;
        /// <summary>
        /// OLE DB connection string for the documents table. Its DataSource also gives the folder
        /// in which the document files are looked up.
        /// </summary>
        private readonly string _verbindungsStringDokumente;
        /// <summary>
        /// Bound as :id_guid in every Oracle query, although the queries compare it against
        /// different columns (id_guid, geb_id, id_gebaeude or the reference id_guid).
        /// </summary>
        private readonly string _idGebaeude;
        /// <summary>
        /// Compared against udvbezeichnerpfad, so that documents attached directly to this building
        /// are selected.
        /// </summary>
        private readonly string _udvBezeichnerPfad;
        /// <summary>
        /// One DataSet per instance, created on the first ErzeugeDataSet call. Reports read their
        /// tables from it by name, and the standard cost report receives the whole DataSet.
        /// </summary>
        private DataSet _dataSet;
        /// <summary>
        /// Refreshed before every document query. It stays null or empty when the building has no
        /// pattern, and in that case the pattern parameter is sent as DBNull.
        /// </summary>
        private string _udvBezeichnerPfadMuster = string.Empty;

        /// <summary>
        /// Filled from the documents connection on the first GibDokumente call. If the "Dokumente"
        /// folder is missing, it stays empty and is looked up again on the next call.
        /// </summary>
        private string _dokumentenVerzeichnis = string.Empty;

        // Werden im Query für den Fuß der Liegenschaft mit gesetzt
        private string _gebNr = string.Empty;
        /// <summary>
        /// This and the following three fields stay empty until GibFusszeileLiegenschaft has read a
        /// row, so each appendix calls that method before reading _gebNr or the site names.
        /// </summary>
        private string _weNr = string.Empty;
        private string _liegenschaft = string.Empty;
        private string _liegenschaftBereich = string.Empty;
        /// <summary>
        /// Doubles as the cache flag: a non-empty value makes GibFusszeileLiegenschaft skip the
        /// database.
        /// </summary>
        private string _fusszeileLiegenschaft = string.Empty;

        #endregion

        /// <summary>
        /// Only validates and stores the arguments, without touching any database. The checks run
        /// in parameter order starting with idGebaeude, and the first null or empty value throws an
        /// ArgumentException.
        /// </summary>
        public ReportHelfer(string verbindungsStringDb, string verbindungsStringDokumente, string idGebaeude, string udvBezeichnerPfad)
        {
            if (string.IsNullOrEmpty(idGebaeude))
            {
                throw new ArgumentException("idGebaeude darf nicht leer sein");
            }
            else
            {
                _idGebaeude = idGebaeude;
            }

            if (string.IsNullOrEmpty(verbindungsStringDb))
            {
                throw new ArgumentException("verbindungsStringDb darf nicht leer sein");
            }
            else
            {
                _verbindungsStringDb = verbindungsStringDb;
            }

            if (string.IsNullOrEmpty(verbindungsStringDokumente))
            {
                throw new ArgumentException("verbindungsStringDokumente darf nicht leer sein");
            }
            else
            {
                _verbindungsStringDokumente = verbindungsStringDokumente;
            }

            if (string.IsNullOrEmpty(udvBezeichnerPfad))
            {
                throw new ArgumentException("udvBezeichnerPfad darf nicht leer sein");
            }
            else
            {
                _udvBezeichnerPfad = udvBezeichnerPfad;
            }
        }

        /// <summary>
        /// Builds all five appendices without previewing them, collects each one through its ref
        /// argument, appends their pages in order 1 to 5 to one empty report, and shows a single
        /// preview. If an appendix fails before assigning its result, its slot keeps the fresh
        /// report created here.
        /// </summary>
        public void ErzeugeAnlagensatzKomplett()
        {
            XtraReport anlage1 = new XtraReport();
            ErzeugeAnlage1(false, ref anlage1);

            XtraReport anlage2 = new XtraReport();
            ErzeugeAnlage2(false, ref anlage2);

            XtraReport anlage3 = new XtraReport();
            ErzeugeAnlage3(false, ref anlage3);

            XtraReport anlage4 = new XtraReport();
            ErzeugeAnlage4(false, ref anlage4);

            XtraReport anlage5 = new XtraReport();
            ErzeugeAnlage5(false, ref anlage5);

            XtraReport gesamtbericht = new XtraReport();
            // The combined report is generated while still empty, so that it has a document to
            // which the other reports' pages can be appended.
            gesamtbericht.CreateDocument();
            // Makes page numbers run across all appended appendices instead of restarting at each
            // one.
            gesamtbericht.PrintingSystem.ContinuousPageNumbering = true;
            gesamtbericht.Pages.AddRange(anlage1.Pages);
            gesamtbericht.Pages.AddRange(anlage2.Pages);
            gesamtbericht.Pages.AddRange(anlage3.Pages);
            gesamtbericht.Pages.AddRange(anlage4.Pages);
            gesamtbericht.Pages.AddRange(anlage5.Pages);

            // _gebNr was filled by the footer query that each appendix method ran before this
            // point.
            ZeigeDruckvorschau(gesamtbericht, $"Anlagen für Gebäude {_gebNr}");
        }

        /// <summary>
        /// The public single-appendix entry points pass true, so the preview opens inside the
        /// builder. The local report passed by ref is never reassigned and is simply discarded.
        /// </summary>
        public void ErzeugeAnlage1()
        {
            XtraReport anlage1 = new XtraReport();
            ErzeugeAnlage1(true, ref anlage1);
        }

        public void ErzeugeAnlage2()
        {
            XtraReport anlage2 = new XtraReport();
            ErzeugeAnlage2(true, ref anlage2);
        }

        public void ErzeugeAnlage3()
        {
            XtraReport anlage3 = new XtraReport();
            ErzeugeAnlage3(true, ref anlage3);
        }

        public void ErzeugeAnlage4()
        {
            XtraReport anlage4 = new XtraReport();
            ErzeugeAnlage4(true, ref anlage4);
        }

        public void ErzeugeAnlage5()
        {
            XtraReport anlage5 = new XtraReport();
            ErzeugeAnlage5(true, ref anlage5);
        }

        /// <summary>
        /// Plan drawings from the document folder are handed to the content report. The cover's
        /// page count is set only when the appendix is part of the complete set. It is the content
        /// report's Seitenanzahl plus one for the cover itself, so 3 content pages give 4.
        /// </summary>
        private void ErzeugeAnlage1(bool zeigeAnlage, ref XtraReport anlage)
        {
            var report = new ReportAnlage1_Plaene(GibDokumente(@"Dokumentation\Anlage 1\Pläne"));
            report.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            // The content report is generated before the cover, so that its Seitenanzahl and Pages
            // exist when the cover needs them.
            report.CreateDocument();

            var deckblatt = new ReportAnlage1_Plaene_Deckblatt();
            deckblatt.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            deckblatt.GebaeudeNummer = _gebNr;
            if (!zeigeAnlage)
            {
                deckblatt.Seitenanzahl = report.Seitenanzahl + 1;
            }
            deckblatt.CreateDocument();

            deckblatt.PrintingSystem.ContinuousPageNumbering = true;
            // The cover has just been generated, and the plan pages are added after its own page.
            deckblatt.Pages.AddRange(report.Pages);

            if (zeigeAnlage)
            {
                ZeigeDruckvorschau(deckblatt, "Anlage 1 (Kartographische Darstellung)");
            }
            else
            {
                anlage = deckblatt;
            }
        }

        private void ErzeugeAnlage2(bool zeigeAnlage, ref XtraReport anlage)
        {
            // Loads the single building row into table "anlage2". The query replaces every empty
            // descriptive field with 'keine Angaben' and joins all pollutant columns into one
            // trimmed text. Both Anlage 2 reports read this same table.
            ErzeugeDataSet(_sqlAnlage2, "anlage2");

            var report = new ReportAnlage2_BaulicheAnlagen_Folgeblaetter(_dataSet.Tables["anlage2"]);
            report.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            report.CreateDocument();

            var reportLageplanUndLuftbild = new ReportAnlage2_BaulicheAnlagen_Uebersicht(_dataSet.Tables["anlage2"]);
            reportLageplanUndLuftbild.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            reportLageplanUndLuftbild.GebaeudeNummer = _gebNr;
            // The document query lists the highest dokuid first. The file and its description are
            // taken from the first entry of the same dictionary, so they belong together.
            var dokumente = GibDokumente(@"Dokumentation\Anlage 2\Luftbild");

            if (dokumente != null && dokumente.Count > 0)
            {
                reportLageplanUndLuftbild.DateiLuftbild = dokumente.Keys.First();
                reportLageplanUndLuftbild.DateiLuftbildHinweise = dokumente.Values.First();
            }

            // The variable is reused for the site plan, of which only the file path is needed.
            dokumente = GibDokumente(@"Dokumentation\Anlage 2\Lageplan");
            if (dokumente != null && dokumente.Count > 0)
            {
                reportLageplanUndLuftbild.DateiLageplan = dokumente.Keys.First();
            }

            reportLageplanUndLuftbild.CreateDocument();

            var deckblatt = new ReportAnlage2_BaulicheAnlagen_Deckblatt();
            deckblatt.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            deckblatt.GebaeudeNummer = _gebNr;
            if (!zeigeAnlage)
            {
                // Adds two pages to the follow-up sheets' count: one for the cover and one for the
                // overview report, whose own page count is not read. For example, 3 follow-up
                // pages give 5.
                deckblatt.Seitenanzahl = report.Seitenanzahl + 2;
            }

            deckblatt.PrintingSystem.ContinuousPageNumbering = true;
            deckblatt.CreateDocument();
            // The overview with the aerial photo and site plan comes directly after the cover, and
            // the follow-up sheets come after it.
            deckblatt.Pages.AddRange(reportLageplanUndLuftbild.Pages);
            deckblatt.Pages.AddRange(report.Pages);

            if (zeigeAnlage)
            {
                ZeigeDruckvorschau(deckblatt, "Anlage 2 (Datenblätter für bauliche Anlagen)");
            }
            else
            {
                anlage = deckblatt;
            }
        }

        /// <summary>
        /// Decides the layout by probing the special-building cost view. If a row exists, all 29
        /// values are copied into a dictionary; 14 is only the starting capacity, and the
        /// dictionary grows as needed. Only the first row is used. The try block also encloses the
        /// two builders called at the end, so their exceptions are reported here, and anlage is
        /// then left unassigned.
        /// </summary>
        private void ErzeugeAnlage3(bool zeigeAnlage, ref XtraReport anlage)
        {
            try
            {
                //Sondergebäude prüfen
                Dictionary<string, object> eingaben = null;
                using (OracleConnection conn = new OracleConnection(_verbindungsStringDb))
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = _sqlKostenSondergebaeude;
                    cmd.Parameters.Add(new OracleParameter("id_guid", OracleDbType.Varchar2));
                    cmd.Parameters["id_guid"].Value = _idGebaeude;

                    conn.Open();
                    using (OracleDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            eingaben = new Dictionary<string, object>(14);

                            int indexSpalte = reader.GetOrdinal("bri_bis_gok");
                            // NULL becomes decimal.Zero here, so that the unboxing casts in
                            // ErzeugeAnlage3Sondergebaeude never meet DBNull. Each key's stored
                            // type must match the cast used there: decimal for every key except
                            // gebaeudetyp, which is a string.
                            eingaben.Add("bri_bis_gok", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("bri_unter_gok");
                            eingaben.Add("bri_unter_gok", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("ep_rueckbau_bis_gok");
                            eingaben.Add("ep_rueckbau_bis_gok", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("ep_rueckbau_unter_gok");
                            eingaben.Add("ep_rueckbau_unter_gok", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("kosten_rueckbau_bis_gok");
                            eingaben.Add("kosten_rueckbau_bis_gok", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("kosten_rueckbau_unter_gok");
                            eingaben.Add("kosten_rueckbau_unter_gok", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("sonstige_rueckbaukosten");
                            eingaben.Add("sonstige_rueckbaukosten", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("gebaeudetyp");
                            // The one text column, which ErzeugeAnlage3Sondergebaeude reads with
                            // ToString instead of a cast.
                            eingaben.Add("gebaeudetyp", reader.IsDBNull(indexSpalte) ? string.Empty : reader.GetString(indexSpalte));

                            indexSpalte = reader.GetOrdinal("bauabfall_beton");
                            eingaben.Add("bauabfall_beton", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("bauabfall_ziegel");
                            eingaben.Add("bauabfall_ziegel", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("bauabfall_holz");
                            eingaben.Add("bauabfall_holz", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("bauabfall_stahl_metalle");
                            eingaben.Add("bauabfall_stahl_metalle", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("bauabfall_restabfall");
                            eingaben.Add("bauabfall_restabfall", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("ep_entsorgung_beton");
                            eingaben.Add("ep_entsorgung_beton", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("ep_entsorgung_ziegel");
                            eingaben.Add("ep_entsorgung_ziegel", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("ep_entsorgung_holz");
                            eingaben.Add("ep_entsorgung_holz", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("ep_entsorgung_stahl_metalle");
                            eingaben.Add("ep_entsorgung_stahl_metalle", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("ep_entsorgung_restabfall");
                            eingaben.Add("ep_entsorgung_restabfall", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("kosten_beton");
                            eingaben.Add("kosten_beton", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("kosten_ziegel");
                            eingaben.Add("kosten_ziegel", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("kosten_holz");
                            eingaben.Add("kosten_holz", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("kosten_stahl_metalle");
                            eingaben.Add("kosten_stahl_metalle", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("kosten_restabfall");
                            eingaben.Add("kosten_restabfall", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("entsorgung_problemstoffe");
                            eingaben.Add("entsorgung_problemstoffe", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("baustelleneinrichtung");
                            eingaben.Add("baustelleneinrichtung", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("kosten_sonderkosten");
                            eingaben.Add("kosten_sonderkosten", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("kosten_rb_oberird_anlagen");
                            eingaben.Add("kosten_rb_oberird_anlagen", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("kosten_rb_unterird_anlagen");
                            eingaben.Add("kosten_rb_unterird_anlagen", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));

                            indexSpalte = reader.GetOrdinal("ingenieurleistungen_gutachter");
                            eingaben.Add("ingenieurleistungen_gutachter", reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte));
                        }
                    }
                }

                // A null dictionary means the special-building view had no row for this building.
                if (eingaben == null)
                {
                    ErzeugeAnlage3Standard(zeigeAnlage, ref anlage);
                }
                else
                {
                    ErzeugeAnlage3Sondergebaeude(eingaben, zeigeAnlage, ref anlage);
                }
            }
            catch (IndexOutOfRangeException ioore)
            {
                // GetOrdinal throws this exception when a column name is not present in the
                // result, for example after a column in the view has been renamed.
                MessageBox.Show($"Spaltenindex konnte nicht ermittelt werden in ErzeugeAnlage3: {ioore.Message}");
            }
            catch (Exception e)
            {
                MessageBox.Show($"Fehler beim Setzen der Rückbaukosten entkerntes Gebäude: {e.Message}");
            }
        }

        /// <summary>
        /// Fills the special-building report purely from the dictionary. None of the
        /// ErzeugeAnlage3Setze helpers are used for this layout. A missing key throws
        /// KeyNotFoundException, and ErzeugeAnlage3 catches it.
        /// </summary>
        private void ErzeugeAnlage3Sondergebaeude(Dictionary<string, object> eingaben, bool zeigeAnlage, ref XtraReport anlage)
        {
            var report = new ReportAnlage3_KostenschaetzungSondergebaeude();
            report.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            report.GebaeudeNummer = _gebNr;
            report.LiegenschaftName = _liegenschaft;
            report.LiegenschaftBereichName = _liegenschaftBereich;
            report.WENummer = _weNr;
            report.GesamtVolumenBisGok = (decimal)eingaben["bri_bis_gok"];
            report.GesamtVolumenUnterGok = (decimal)eingaben["bri_unter_gok"];
            report.EinheitskostenBisGok = (decimal)eingaben["ep_rueckbau_bis_gok"];
            report.EinheitskostenUnterGok = (decimal)eingaben["ep_rueckbau_unter_gok"];
            report.KostenBisGok = (decimal)eingaben["kosten_rueckbau_bis_gok"];
            report.KostenUnterGok = (decimal)eingaben["kosten_rueckbau_unter_gok"];
            report.SonstigeRueckbaukosten = (decimal)eingaben["sonstige_rueckbaukosten"];
            report.Gebaeudetyp = eingaben["gebaeudetyp"].ToString();
            report.BauabfallEntsorgungBeton = (decimal)eingaben["bauabfall_beton"];
            report.BauabfallEntsorgungZiegel = (decimal)eingaben["bauabfall_ziegel"];
            report.BauabfallEntsorgungHolz = (decimal)eingaben["bauabfall_holz"];
            report.BauabfallEntsorgungMetalle = (decimal)eingaben["bauabfall_stahl_metalle"];
            report.BauabfallEntsorgungRestabfall = (decimal)eingaben["bauabfall_restabfall"];
            report.EinheitspreisEntsorgungBeton = (decimal)eingaben["ep_entsorgung_beton"];
            report.EinheitspreisEntsorgungZiegel = (decimal)eingaben["ep_entsorgung_ziegel"];
            report.EinheitspreisEntsorgungHolz = (decimal)eingaben["ep_entsorgung_holz"];
            report.EinheitspreisEntsorgungMetalle = (decimal)eingaben["ep_entsorgung_stahl_metalle"];
            report.EinheitspreisEntsorgungRestabfall = (decimal)eingaben["ep_entsorgung_restabfall"];
            report.KostenEntsorgungBeton = (decimal)eingaben["kosten_beton"];
            report.KostenEntsorgungZiegel = (decimal)eingaben["kosten_ziegel"];
            report.KostenEntsorgungHolz = (decimal)eingaben["kosten_holz"];
            report.KostenEntsorgungMetalle = (decimal)eingaben["kosten_stahl_metalle"];
            report.KostenEntsorgungRestabfall = (decimal)eingaben["kosten_restabfall"];
            report.KostenEntsorgungProblemstoffe = (decimal)eingaben["entsorgung_problemstoffe"];
            // Already normalised to a fraction in the query, so a stored value of 5 arrives here
            // as 0.05.
            report.SonstigeKostenBaustelleneinrichtungProzentsatz = (decimal)eingaben["baustelleneinrichtung"];
            report.Sonderkosten = (decimal)eingaben["kosten_sonderkosten"];
            report.RueckbauOberirdischeAnlagen = (decimal)eingaben["kosten_rb_oberird_anlagen"];
            report.RueckbauUnterirdischeAnlagen = (decimal)eingaben["kosten_rb_unterird_anlagen"];
            report.SonstigeKostenIngenieurleistungenProzentsatz = (decimal)eingaben["ingenieurleistungen_gutachter"];
            report.CreateDocument();

            var deckblatt = new ReportAnlage3_Kostenschaetzung_Deckblatt();
            deckblatt.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            deckblatt.GebaeudeNummer = _gebNr;
            if (!zeigeAnlage)
            {
                deckblatt.Seitenanzahl = report.Seitenanzahl + 1;
            }

            deckblatt.CreateDocument();
            deckblatt.PrintingSystem.ContinuousPageNumbering = true;
            deckblatt.Pages.AddRange(report.Pages);

            if (zeigeAnlage)
            {
                ZeigeDruckvorschau(deckblatt, "Anlage 3 (Kostenschätzung)");
            }
            else
            {
                anlage = deckblatt;
            }
        }

        /// <summary>
        /// Loads the three disposal tables into the shared DataSet, then sets the scalar fields
        /// through four helpers. Each helper has its own try/catch, so one failing query leaves
        /// only its own fields at the report's defaults and the report is still built. The whole
        /// DataSet is passed on, including any tables loaded earlier for other appendices.
        /// </summary>
        private void ErzeugeAnlage3Standard(bool zeigeAnlage, ref XtraReport anlage)
        {
            ErzeugeDataSet(_sqlAnlage3EntsorgungskostenEntkernungNichtGefaehrlich, "EntsorgungskostenEntkernungNichtGefaehrlich");

            ErzeugeDataSet(_sqlAnlage3EntsorgungskostenEntkernungGefaehrlich, "EntsorgungskostenEntkernungGefaehrlich");

            ErzeugeDataSet(_sqlAnlage3EntsorgungskostenEntkernungGefaehrlichBetriebsstoffe, "EntsorgungskostenEntkernungGefaehrlichBetriebsstoffe");

            var report = new ReportAnlage3_KostenschaetzungStandard();
            report.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            report.GebaeudeNummer = _gebNr;
            report.LiegenschaftName = _liegenschaft;
            report.LiegenschaftBereichName = _liegenschaftBereich;
            report.WENummer = _weNr;

            // The four helpers each open their own connection and do not depend on each other's
            // results, so their order only affects the order of any error messages.
            ErzeugeAnlage3SetzeRueckbauEntkerntesGebaeude(report);
            ErzeugeAnlage3SetzeEntsorgungskostenEntkerntesGebaeude(report);
            ErzeugeAnlage3SetzeRueckbauEntkernungDesGebaeudes(report);
            ErzeugeAnlage3SetzeRueckbauSonstigeKosten(report);

            report.Datenquelle = _dataSet;

            report.CreateDocument();

            var deckblatt = new ReportAnlage3_Kostenschaetzung_Deckblatt();
            deckblatt.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            deckblatt.GebaeudeNummer = _gebNr;
            if (!zeigeAnlage)
            {
                deckblatt.Seitenanzahl = report.Seitenanzahl + 1;
            }

            deckblatt.CreateDocument();
            deckblatt.PrintingSystem.ContinuousPageNumbering = true;
            deckblatt.Pages.AddRange(report.Pages);

            if (zeigeAnlage)
            {
                ZeigeDruckvorschau(deckblatt, "Anlage 3 (Kostenschätzung)");
            }
            else
            {
                anlage = deckblatt;
            }
        }

        /// <summary>
        /// Builds two reports with the same layout, one for the demolition programme and one for
        /// follow-up use. They differ in the programme label, the sample views, the cost views and
        /// the DataSet table name. The site plan list is loaded once and reused for both.
        /// </summary>
        private void ErzeugeAnlage4(bool zeigeAnlage, ref XtraReport anlage)
        {
            //#1: Rückbau
            var report = new ReportAnlage4_Untersuchung();
            report.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            report.LiegenschaftName = _liegenschaft;
            report.LiegenschaftBereichName = _liegenschaftBereich;
            report.GebaeudeNummer = _gebNr;
            // The WE number is prefixed with a label and a line break, unlike the plain value
            // given to the Anlage 3 reports.
            report.WENummer = $"WE Nr.:{Environment.NewLine}{_weNr}";
            report.Untersuchungsprogramm = "Abbruch";

            var dokumente = GibDokumente(@"Dokumentation\Anlage 2\Lageplan");
            if (dokumente != null && dokumente.Count > 0)
            {
                report.DateiLageplan = dokumente.Keys.First();
            }

            // The placeholders select the demolition view and the special-building tables. The
            // query unites standard samples with special-building samples. Any sample type other
            // than the three named ones is shown as 'Bohrkern', and a count set by hand takes
            // precedence over the computed one. For special buildings, each sample's analytes are
            // passed as a CURSOR to concat_list. The ORDER BY uses column names from the first
            // branch.
            ErzeugeDataSet(string.Format(_sqlAnlage4, "v_anlage4_rueckbau", "t_sondergebaeude_analyse_rueck", "t_sondergebaeude_proben_rueck"), "ProbenRueck");
            report.DatenQuelle = _dataSet.Tables["ProbenRueck"];
            // true selects the demolition cost views. The result falls back to 0 when there is no
            // row, the value is NULL or an error occurs.
            report.Grobkosten = GibKostenAnlage4(true);
            report.Gutachter = GibGutachterAnlage4();
            report.CreateDocument();

            //#2: Nachnutzung
            var report2 = new ReportAnlage4_Untersuchung();
            report2.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            report2.LiegenschaftName = _liegenschaft;
            report2.LiegenschaftBereichName = _liegenschaftBereich;
            report2.GebaeudeNummer = _gebNr;
            report2.WENummer = $"WE Nr.:{Environment.NewLine}{_weNr}";
            report2.Untersuchungsprogramm = "Nachnutzung";

            if (dokumente != null && dokumente.Count > 0)
            {
                report2.DateiLageplan = dokumente.Keys.First();
            }

            // Uses a separate table name so that the demolition table read by the first report is
            // not cleared.
            ErzeugeDataSet(string.Format(_sqlAnlage4, "v_anlage4_nachnutzung", "t_sondergebaeude_analyse_san", "t_sondergebaeude_proben_san"), "ProbenNachnutzung");
            report2.DatenQuelle = _dataSet.Tables["ProbenNachnutzung"];
            report2.Grobkosten = GibKostenAnlage4(false);
            report2.Gutachter = GibGutachterAnlage4();
            report2.CreateDocument();

            //#3: Deckblatt
            var deckblatt = new ReportAnlage4_Untersuchung_Deckblatt();
            deckblatt.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            deckblatt.GebaeudeNummer = _gebNr;
            if (!zeigeAnlage)
            {
                // Counts both content reports plus the cover. For example, 2 and 3 pages give 6.
                deckblatt.Seitenanzahl = report.Seitenanzahl + report2.Seitenanzahl + 1;
            }

            deckblatt.CreateDocument();
            deckblatt.PrintingSystem.ContinuousPageNumbering = true;
            // Demolition pages come first, then follow-up pages, matching the order in which the
            // page count was summed.
            deckblatt.Pages.AddRange(report.Pages);
            deckblatt.Pages.AddRange(report2.Pages);

            if (zeigeAnlage)
            {
                ZeigeDruckvorschau(deckblatt, "Anlage 4 (Empfehlung für den Umfang der technischen Untersuchung)");
            }
            else
            {
                anlage = deckblatt;
            }
        }

        /// <summary>
        /// Photos from the documentation folder are handed to the report's constructor. The site
        /// plan is read from the Anlage 2 folder, so all appendices use the same plan file.
        /// </summary>
        private void ErzeugeAnlage5(bool zeigeAnlage, ref XtraReport anlage)
        {
            var report = new ReportAnlage5_Fotodokumentation(GibDokumente(@"Dokumentation\Anlage 5\Fotodokumentation"));
            report.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            report.LiegenschaftName = _liegenschaft;
            report.LiegenschaftBereichName = _liegenschaftBereich;
            report.GebaeudeNummer = _gebNr;
            report.WENummer = $"WE Nr.:{Environment.NewLine}{_weNr}";

            var dokumenteLageplan = GibDokumente(@"Dokumentation\Anlage 2\Lageplan");
            if (dokumenteLageplan != null && dokumenteLageplan.Count > 0)
            {
                report.DateiLageplan = dokumenteLageplan.Keys.First();
            }

            report.CreateDocument();

            var deckblatt = new ReportAnlage5_Fotodokumentation_Deckblatt();
            deckblatt.GebaeudeNummer = _gebNr;
            deckblatt.FusszeileLiegenschaft = GibFusszeileLiegenschaft();
            if (!zeigeAnlage)
            {
                deckblatt.Seitenanzahl = report.Seitenanzahl + 1;
            }

            deckblatt.CreateDocument();
            deckblatt.PrintingSystem.ContinuousPageNumbering = true;
            deckblatt.Pages.AddRange(report.Pages);

            if (zeigeAnlage)
            {
                ZeigeDruckvorschau(deckblatt, "Anlage 5 Fotodokumentation");
            }
            else
            {
                anlage = deckblatt;
            }
        }

        /// <summary>
        /// Accepts rows only when the position text matches exactly "bis GOK" or "unter GOK" and
        /// ignores any other text. A missing row leaves that block unset, and if a position appears
        /// twice, the last row wins. Taking the interface lets it fill either report type.
        /// </summary>
        private void ErzeugeAnlage3SetzeRueckbauEntkerntesGebaeude(IReportAnlage3_Kostenschaetzung anlage)
        {
            try
            {
                using (OracleConnection conn = new OracleConnection(_verbindungsStringDb))
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = _sqlAnlage3RueckbaukostenEntkerntesGebaeude;
                    cmd.Parameters.Add(new OracleParameter("id_guid", OracleDbType.Varchar2));
                    cmd.Parameters["id_guid"].Value = _idGebaeude;

                    conn.Open();
                    using (OracleDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // DBNull.ToString gives an empty string, so a NULL position matches
                            // neither branch and the row is skipped.
                            string position = reader["position"].ToString();

                            int indexSpalte = reader.GetOrdinal("volumen");
                            decimal volumen = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);

                            indexSpalte = reader.GetOrdinal("einheitskosten");
                            decimal einheitskosten = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);

                            indexSpalte = reader.GetOrdinal("kosten");
                            decimal kosten = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);

                            if (position == "bis GOK")
                            {
                                anlage.GesamtVolumenBisGok = volumen;
                                anlage.EinheitskostenBisGok = einheitskosten;
                                anlage.KostenBisGok = kosten;
                            }
                            else if (position == "unter GOK")
                            {
                                anlage.GesamtVolumenUnterGok = volumen;
                                anlage.EinheitskostenUnterGok = einheitskosten;
                                anlage.KostenUnterGok = kosten;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show($"Fehler beim Setzen der Rückbaukosten entkerntes Gebäude: {e.Message}");
            }
        }

        /// <summary>
        /// Scales the gutting costs by the pattern building's assessor factors. Each factor stays 1
        /// when the building has no pattern or the column is NULL. For example, kosten_unbelastet
        /// 10000 with factor 1.5 gives 15000, and without a pattern it stays 10000.
        /// </summary>
        private void ErzeugeAnlage3SetzeRueckbauEntkernungDesGebaeudes(ReportAnlage3_KostenschaetzungStandard anlage)
        {
            // Standardwert 1, also Kosten des Rückbaus ohne Gutachter 1 mit Gutachter ist immer positiv
            float gutachterfaktorUnbelastet = 1;
            float gutachterfaktorBelastet = 1;

            try
            {
                using (OracleConnection conn = new OracleConnection(_verbindungsStringDb))
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    // Wurde ein Archetyp verwendet?
                    cmd.CommandText = _sqlAnlage3Gutachterfaktor;
                    cmd.Parameters.Add(new OracleParameter("id_guid", OracleDbType.Varchar2));
                    cmd.Parameters["id_guid"].Value = _idGebaeude;

                    conn.Open();
                    using (OracleDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            int indexSpalte = reader.GetOrdinal("gutachterfaktor_unbelastet");
                            if (!reader.IsDBNull(indexSpalte))
                            {
                                // GetFloat yields a single-precision value. It is converted to
                                // decimal only when it is multiplied below.
                                gutachterfaktorUnbelastet = reader.GetFloat(indexSpalte);
                            }

                            indexSpalte = reader.GetOrdinal("gutachterfaktor_belastet");
                            if (!reader.IsDBNull(indexSpalte))
                            {
                                gutachterfaktorBelastet = reader.GetFloat(indexSpalte);
                            }
                        }
                    }


                    // Reuses the same open connection and command, including the :id_guid
                    // parameter that is already bound. The first reader was disposed at the end of
                    // its using block, so the command can execute again.
                    cmd.CommandText = _sqlAnlage3RueckbauEntkernungGebaeude;
                    using (OracleDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            int indexSpalte = reader.GetOrdinal("kosten_unbelastet");
                            decimal kostenUnbelastet = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);
                            // A NULL sum becomes 0, so the product is 0 whatever the factor is.
                            anlage.KostenEntkernungDesGebaeudes = kostenUnbelastet * (decimal)gutachterfaktorUnbelastet;

                            indexSpalte = reader.GetOrdinal("kostenzulage_belastet");
                            decimal kostenZulageBelastet = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);
                            anlage.KostenEntkernungDesGebaeudesZulagen = kostenZulageBelastet * (decimal)gutachterfaktorBelastet;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show($"Fehler beim Setzen der Rückbaukosten Entkernung des Gebäudes: {e.Message}");
            }
        }

        /// <summary>
        /// Maps the disposal rows, ordered by lfdnr, to fixed fields: 1 concrete, 2 brick, 3
        /// timber, 4 metals. Number 5 means problem materials with a remark on the standard report,
        /// but residual waste on the special-building report. Number 6 is valid only for the
        /// special-building report. Any other number throws, the catch shows a message, and fields
        /// set from earlier rows remain.
        /// </summary>
        private void ErzeugeAnlage3SetzeEntsorgungskostenEntkerntesGebaeude(IReportAnlage3_Kostenschaetzung anlage)
        {
            try
            {
                using (OracleConnection conn = new OracleConnection(_verbindungsStringDb))
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = _sqlAnlage3EntsorgungskostenEntkerntesGebaeude;
                    cmd.Parameters.Add(new OracleParameter("id_guid", OracleDbType.Varchar2));
                    cmd.Parameters["id_guid"].Value = _idGebaeude;

                    conn.Open();
                    using (OracleDataReader reader = cmd.ExecuteReader())
                    {
                        // Ensures gebaeudetyp is taken from the first row only, which is the row
                        // with the lowest lfdnr.
                        bool isGebaeudetypGesetzt = false;
                        while (reader.Read())
                        {
                            // The numeric lfdnr is compared as text, so the cases below must stay
                            // the strings "1" to "6".
                            string lfdnr = reader["lfdnr"].ToString();

                            int indexSpalte = reader.GetOrdinal("bem_entsorgung_problemstoffe");
                            string bemerkungEntsorgungProblemstoffe = reader.IsDBNull(indexSpalte) ? string.Empty : reader.GetString(indexSpalte);

                            indexSpalte = reader.GetOrdinal("bauabfall");
                            decimal bauabfall = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);

                            indexSpalte = reader.GetOrdinal("einheitskosten");
                            decimal einheitskosten = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);

                            indexSpalte = reader.GetOrdinal("kosten");
                            decimal kosten = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);

                            if (!isGebaeudetypGesetzt)
                            {
                                indexSpalte = reader.GetOrdinal("gebaeudetyp");
                                anlage.Gebaeudetyp = reader.IsDBNull(indexSpalte) ? string.Empty : reader.GetString(indexSpalte);
                                isGebaeudetypGesetzt = true;
                            }

                            switch (lfdnr)
                            {
                                case "1":
                                    anlage.BauabfallEntsorgungBeton = bauabfall;
                                    anlage.EinheitspreisEntsorgungBeton = einheitskosten;
                                    anlage.KostenEntsorgungBeton = kosten;
                                    break;
                                case "2":
                                    anlage.BauabfallEntsorgungZiegel = bauabfall;
                                    anlage.EinheitspreisEntsorgungZiegel = einheitskosten;
                                    anlage.KostenEntsorgungZiegel = kosten;
                                    break;
                                case "3":
                                    anlage.BauabfallEntsorgungHolz = bauabfall;
                                    anlage.EinheitspreisEntsorgungHolz = einheitskosten;
                                    anlage.KostenEntsorgungHolz = kosten;
                                    break;
                                case "4":
                                    anlage.BauabfallEntsorgungMetalle = bauabfall;
                                    anlage.EinheitspreisEntsorgungMetalle = einheitskosten;
                                    anlage.KostenEntsorgungMetalle = kosten;
                                    break;
                                case "5":
                                    // The same number carries a different meaning depending on the
                                    // report type, which is checked at runtime.
                                    if (anlage is ReportAnlage3_KostenschaetzungStandard)
                                    {
                                        anlage.KostenEntsorgungProblemstoffe = kosten;
                                        anlage.BemerkungEntsorgungProblemstoffe = bemerkungEntsorgungProblemstoffe;
                                    }
                                    else
                                    {
                                        (anlage as ReportAnlage3_KostenschaetzungSondergebaeude).KostenEntsorgungRestabfall = kosten;
                                    }
                                    break;
                                case "6":
                                    if (anlage is ReportAnlage3_KostenschaetzungSondergebaeude)
                                    {
                                        (anlage as ReportAnlage3_KostenschaetzungSondergebaeude).KostenEntsorgungProblemstoffe = kosten;
                                    }
                                    else
                                    {
                                        // A standard building has only five disposal positions, so
                                        // a sixth row aborts the loop, and the catch below reports
                                        // it.
                                        throw new ArgumentOutOfRangeException("lfdnr Standardgebäude ungleich 1 bis 5");
                                    }
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException("lfdnr ungleich 1 bis 6");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show($"Fehler beim Setzen der Rückbaukosten entkerntes Gebäude: {e.Message}");
            }
        }

        /// <summary>
        /// Reads the first row of the site setup and other-cost query. The percentages are already
        /// fractions and the cost amounts are already scaled by the building factor. When there is
        /// no row, all five fields keep their report defaults.
        /// </summary>
        private void ErzeugeAnlage3SetzeRueckbauSonstigeKosten(IReportAnlage3_Kostenschaetzung anlage)
        {
            try
            {
                using (OracleConnection conn = new OracleConnection(_verbindungsStringDb))
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = _sqlAnlage3RueckbauSonstigeKosten;
                    cmd.Parameters.Add(new OracleParameter("id_guid", OracleDbType.Varchar2));
                    cmd.Parameters["id_guid"].Value = _idGebaeude;

                    conn.Open();
                    using (OracleDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            int indexSpalte = reader.GetOrdinal("baustelleneinrichtung");
                            decimal baustelleneinrichtungProzentsatz = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);
                            anlage.SonstigeKostenBaustelleneinrichtungProzentsatz = baustelleneinrichtungProzentsatz;

                            indexSpalte = reader.GetOrdinal("ingenieurleistungen_gutachter");
                            decimal ingenieurleistungenProzentsatz = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);
                            anlage.SonstigeKostenIngenieurleistungenProzentsatz = ingenieurleistungenProzentsatz;

                            indexSpalte = reader.GetOrdinal("kosten_sonderkosten");
                            decimal sonderkosten = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);
                            anlage.Sonderkosten = sonderkosten;

                            indexSpalte = reader.GetOrdinal("kosten_rb_oberird_anlagen");
                            decimal oberirdischeAnlagen = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);
                            anlage.RueckbauOberirdischeAnlagen = oberirdischeAnlagen;

                            indexSpalte = reader.GetOrdinal("kosten_rb_unterird_anlagen");
                            decimal unterirdischeAnlagen = reader.IsDBNull(indexSpalte) ? decimal.Zero : reader.GetDecimal(indexSpalte);
                            anlage.RueckbauUnterirdischeAnlagen = unterirdischeAnlagen;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show($"Fehler beim Setzen der sonstigen Kosten des Gebäudes: {e.Message}");
            }
        }

        /// <summary>
        /// Both branches fill the same union query and differ only in the two view names.
        /// ExecuteScalar returns null when there is no row, and that case and DBNull both yield 0.
        /// The unboxing cast requires the provider to return a boxed decimal; otherwise the catch
        /// also ends in 0.
        /// </summary>
        private decimal GibKostenAnlage4(bool istRueckbau)
        {
            try
            {
                using (OracleConnection conn = new OracleConnection(_verbindungsStringDb))
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    if (istRueckbau)
                    {
                        cmd.CommandText = string.Format(_sqlAnlage4Kosten, "v_anlage4_rueckbau_kosten", "v_anlage4_kosten_sondergeb_rb");
                    }
                    else
                    {
                        cmd.CommandText = string.Format(_sqlAnlage4Kosten, "v_anlage4_nachnutzung_kosten", "v_anlage4_kosten_sondergeb_nn");
                    }

                    cmd.Parameters.Add(new OracleParameter("id_guid", OracleDbType.Varchar2));
                    cmd.Parameters["id_guid"].Value = _idGebaeude;

                    conn.Open();
                    var result = cmd.ExecuteScalar();
                    return result == null || result == DBNull.Value ? decimal.Zero : (decimal)result;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show($"Fehler beim Ermitteln der Kosten für Anlage 4 des Gebäudes: {e.Message}");
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no row, the value is NULL or an error occurs, so
        /// the report always receives a string.
        /// </summary>
        private string GibGutachterAnlage4()
        {
            var gutachter = string.Empty;

            try
            {
                using (OracleConnection conn = new OracleConnection(_verbindungsStringDb))
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = _sqlAnlage4Gutachter;
                    cmd.Parameters.Add(new OracleParameter("id_guid", OracleDbType.Varchar2));
                    cmd.Parameters["id_guid"].Value = _idGebaeude;

                    conn.Open();
                    object value = cmd.ExecuteScalar();
                    if (value != null && value != DBNull.Value)
                    {
                        gutachter = (string)value;
                    }
                }

                return gutachter;
            }
            catch (Exception e)
            {
                MessageBox.Show($"Fehler beim Ermitteln des Gutachters für Anlage 4 des Gebäudes: {e.Message}");
                return gutachter;
            }
        }

        /// <summary>
        /// Static because it only needs the report and the title text. Every preview window's title
        /// follows the pattern "Druckvorschau &lt;Anlage&gt; Rückbau-DIG".
        /// </summary>
        private static void ZeigeDruckvorschau(XtraReport report, string anlage)
        {
            var printTool = new ReportPrintTool(report, false);
            printTool.PreviewRibbonForm.Text = $"Druckvorschau {anlage} Rückbau-DIG";
            printTool.ShowRibbonPreview();
        }

        /// <summary>
        /// Runs before every document query without caching. A building without a reference row
        /// gets null from ExecuteScalar, and the null checks in GibDokumente treat that like empty.
        /// After an exception, the previous value is kept.
        /// </summary>
        private void SetzeUdvBezeichnerPfadMuster()
        {
            try
            {
                using (OracleConnection conn = new OracleConnection(_verbindungsStringDb))
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    conn.Open();
                    cmd.CommandText = _sqlMusterGebaeudeBezeichner;
                    // Here the parameter type is inferred from the string value, unlike the
                    // explicit Varchar2 declarations elsewhere.
                    cmd.Parameters.Add(new OracleParameter("id_guid", _idGebaeude));
                    _udvBezeichnerPfadMuster = (string)cmd.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show($"Konnte UDVBezeichnerPfad des Musters nicht ermitteln: {e.Message}");
            }
        }

        private void ErzeugeDataSet(string sql, string tabellenName)
        {
            try
            {
                using (OracleDataAdapter adapter = new OracleDataAdapter())
                using (OracleConnection conn = new OracleConnection(_verbindungsStringDb))
                {
                    // All tables share one DataSet per instance. Fill adds rows to an existing
                    // table with the same name, so an existing table is cleared before it is
                    // filled again.
                    if (_dataSet == null)
                    {
                        _dataSet = new DataSet();
                    }
                    else if (_dataSet.Tables.Contains(tabellenName))
                    {
                        _dataSet.Tables[tabellenName].Clear();
                    }

                    // Every query given to this method must contain the :id_guid bind variable,
                    // because exactly one parameter with that name is bound. Fill opens and closes
                    // the connection by itself.
                    adapter.SelectCommand = new OracleCommand(sql, conn);
                    adapter.SelectCommand.Parameters.Add(new OracleParameter("id_guid", OracleDbType.Varchar2));
                    adapter.SelectCommand.Parameters["id_guid"].Value = _idGebaeude;
                    // If Fill fails, the catch below only shows a message. The named table may
                    // then be empty or missing, and callers still look it up by name.
                    adapter.Fill(_dataSet, tabellenName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show($"Fehler im Konstruktor zu ReportHelfer: {e.Message}");
            }
        }

        /// <summary>
        /// Returns the cached footer when one is set. Otherwise it reads the site name, area, WE
        /// number and building number by column position, so their order in
        /// _sqlFusszeileLiegenschaft must stay lieg_bez, lieg_bereich, geb_we_nr, geb_nr. When
        /// there is no row, everything stays empty and the query runs again on the next call.
        /// </summary>
        private string GibFusszeileLiegenschaft()
        {
            if (!string.IsNullOrEmpty(_fusszeileLiegenschaft))
            {
                return _fusszeileLiegenschaft;
            }

            try
            {
                using (OracleConnection conn = new OracleConnection(_verbindungsStringDb))
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    cmd.Parameters.Add("id_guid", _idGebaeude);
                    cmd.CommandText = _sqlFusszeileLiegenschaft;

                    conn.Open();
                    using (OracleDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            _liegenschaft = reader.IsDBNull(0) ? "" : reader.GetString(0);
                            _liegenschaftBereich = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            _weNr = reader.IsDBNull(2) ? "" : reader.GetString(2);
                            _gebNr = reader.IsDBNull(3) ? "" : reader.GetString(3);

                            // For example, site "Nord" with WE "12" gives "Ehem. US-Liegenschaft
                            // HD, Nord (WE 12)". With an empty WE number the text ends after the
                            // site name and a trailing space.
                            _fusszeileLiegenschaft = $"Ehem. US-Liegenschaft HD, {_liegenschaft} {((string.IsNullOrEmpty(_weNr) ? "" : $"(WE {_weNr})"))}";
                        }

                        return _fusszeileLiegenschaft;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return _fusszeileLiegenschaft;
            }
        }

        /// <summary>
        /// Returns the full file path mapped to its description for one folder. The list includes
        /// documents attached to this building and to its pattern building, with the highest dokuid
        /// first. On any error, including a file name that appears twice and makes Add throw, it
        /// shows the message and returns an empty dictionary, never null.
        /// </summary>
        private Dictionary<string, string> GibDokumente(string ordner)
        {
            try
            {
                // Zusatzinfo: mit Hilfe der Musterbezeichnung können Dokumente 
                // für alle gleichen Muster zugeordnet werden
                SetzeUdvBezeichnerPfadMuster();

                using (var conn = new OleDbConnection(_verbindungsStringDokumente))
                using (var cmd = conn.CreateCommand())
                {
                    // OLE DB binds parameters by position and ignores their names, so they must be
                    // added in the order in which they appear in _sqlDokumente: folder, path,
                    // pattern path.
                    cmd.Parameters.AddWithValue("@ordner", ordner);
                    cmd.Parameters.AddWithValue("@udvbezeichnerpfad", _udvBezeichnerPfad);

                    if (string.IsNullOrEmpty(_udvBezeichnerPfadMuster))
                    {
                        // Comparing with NULL is never true in SQL, so without a pattern only
                        // documents whose path exactly matches this building's path are returned.
                        cmd.Parameters.AddWithValue("@udvbezeichnerpfadmuster", DBNull.Value);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@udvbezeichnerpfadmuster", _udvBezeichnerPfadMuster);
                    }

                    cmd.CommandText = _sqlDokumente;

                    if (string.IsNullOrEmpty(_dokumentenVerzeichnis))
                    {
                        // The folder is derived from the data source of the document database
                        // connection and cached for later calls.
                        _dokumentenVerzeichnis = ExtrahiereDokumentenVerzeichnis(conn.DataSource);
                    }

                    conn.Open();
                    using (OleDbDataReader reader = cmd.ExecuteReader())
                    {
                        var dokumente = new Dictionary<string, string>();

                        while (reader.Read())
                        {
                            // When no "Dokumente" folder was found, Path.Combine with an empty
                            // first part returns the stored file name unchanged.
                            string dateiname = Path.Combine(_dokumentenVerzeichnis, reader.GetString(0));
                            string bezeichnung = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            dokumente.Add(dateiname, bezeichnung);
                        }

                        return dokumente;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return new Dictionary<string, string>();
            }
        }

        // Dokumente sind im Unterordner "Dokumente" relativ zur Access-Datenbank gespeichert
        private string ExtrahiereDokumentenVerzeichnis(string pfadZuMdb)
        {
            // For example, "D:\ablage\daten.mdb" gives the folder "D:\ablage" and, combined below,
            // "D:\ablage\Dokumente".
            string pfadVerzeichnis = Path.GetDirectoryName(pfadZuMdb);
            string pfadDokumente = Path.Combine(pfadVerzeichnis, "Dokumente");

            // A missing folder returns an empty string, which GibDokumente treats as "not yet
            // determined" and retries on the next call.
            if (!Directory.Exists(pfadDokumente))
            {
                return string.Empty;
            }

            return pfadDokumente;
        }
    }
}
