/*
 * Aligns the master data of sewer sections in t_si_haltungen and the graphics view
 * mv_grafik_haltungen with the values delivered in the inspection table t_ibe_m_hg. Ausfuehren
 * runs the steps in order. It refreshes the materialized view, queries differences in graphic
 * attributes and hands them to StammdatenKorrigieren, then queries the non-graphic differences and
 * overwrites those columns with one UPDATE inside a transaction. It then writes a log block per
 * section and asks the user to commit or roll back. Every query uses only inspection rows with
 * hg011 null whose number occurs once and whose number and both node numbers match the view. Found
 * differences collect in _korrekturen, which the log writer groups by section number.
 */
using PrjKanal.Inspektionseinspielung.StammdatenKorrektur;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RennoLix.FENBEZO
{
  /// <summary>
  /// Each call to Ausfuehren builds a new _korrekturen list, so differences from an earlier run do
  /// not carry over into a later log.
  /// </summary>
  internal class PrjKanalIbeStammdatenUebertrag
  {

    #region Felder

    /// <summary>
    /// Main form that supplies the database handle, the general parameters and the splash screen
    /// manager that shows the progress text.
    /// </summary>
    private syneVo.FormHaupt _formHaupt;
    /// <summary>
    /// Connection string fixed once in the constructor and used to open the cloned connection in
    /// Ausfuehren.
    /// </summary>
    private string _verbindungsString;

    #endregion


    #region Konstanten

    #region Datendifferenzen an Haltungen mit Inspektionsinformationen
    
    /// <summary>
    /// Returns one row per matching section with the inspection value (suffix _ibe) next to the
    /// t_si_haltungen value for each non-graphic attribute. The CTE lists section numbers that
    /// occur more than once among rows with hg011 null. Example: two such rows numbered A1 exclude
    /// A1 completely, so an ambiguous section is never compared or updated. The column aliases must
    /// match the GetOrdinal names in the second reader loop.
    /// </summary>
    private const string _sqlSachinformationenHaltungen =
@"
WITH haltungen_mehrdeutig AS
(
  SELECT
    hg001
  FROM
    t_ibe_m_hg
  WHERE
    hg011 IS NULL
  GROUP BY
    hg001
  HAVING
    count(*) > 1
)

SELECT
  hg.hg001 AS haltungsnummer,
  hg.hg102 AS strasse_ibe,
  sh.strasse,
  hg.hg104 AS ortsteil_ibe,
  sh.ortsteil,
  /*
  hg.hg103 AS gemeinde_ibe,
  sh.gemeinde,
  */
  hg.hg107 AS kanalgebiet_ibe,
  sh.kanalgebiet,
  hg.hg108 AS klaeranlage_ibe,
  sh.klaeranlage,
  hg.hg303 AS baujahr_ibe,
  sh.baujahr,
  hg.hg308 AS profilauskleidung_ibe,
  sh.profilauskleidung,
  hg.hg309 AS profilauskleidung_mat_ibe,
  sh.profilauskleidung_mat,
  hg.hg314 AS rohr_len_ibe,
  sh.rohr_len,
  hg.hg402 AS eigentum_ibe,
  sh.eigentum,
  hg.hg404 AS lage_verkehrsraum_ibe,
  sh.lage_verkehrsraum,
  hg.hg405 AS grundwasser_ibe,
  sh.grundwasser,
  hg.hg409 AS bodengruppe_ibe,
  sh.bodengruppe,
  hg.hg410 AS wanddicke_ibe,
  sh.wanddicke,
  hg.hg411 AS lagerungsart_ibe,
  sh.lagerungsart,
  hg.hg999 AS bemerkungen_ibe,
  sh.bemerkungen,
  hg.hgftext4 AS verbindungssammler_ibe,
  sh.verbindungssammler
FROM
  t_ibe_m_hg hg JOIN mv_grafik_haltungen gh 
                ON   hg.hg001 = gh.nummer         /* wir übernehmen nur Daten für Haltungen, bei denen die Nummer und die beiden Knoten übereinstimmen */
                     AND hg.hg003 = gh.so_nummer
                     AND hg.hg004 = gh.su_nummer
                JOIN t_si_haltungen sh
                ON   gh.nummer = sh.nummer
WHERE 
      hg.hg011 IS NULL  /* keine Leitungen */
  AND NOT EXISTS (      /* und keine Informationen, die mehrdeutig sind */
                  SELECT
                    1
                  FROM
                    haltungen_mehrdeutig
                  WHERE
                    hg.hg001 = hg001
                 )
ORDER BY
  hg.hg001 ";

    #endregion


    #region Datendifferenzen für grafische Attribute

    /// <summary>
    /// Builds one row per section and graphic attribute (Kanalart, Kanalnutzung, Material,
    /// Profilart, Profilhöhe, Profilbreite). Each row carries the inspection value, the view value,
    /// the view's enum and a ja/nein flag that says whether a t_ibe_m_hi row exists. Material is
    /// translated through the reference tables, and COALESCE keeps the raw value when no mapping
    /// exists. UNION drops identical rows, so several hi rows for one section collapse into a
    /// single ja row. The outer filter keeps a row when the view value is null, because 'KS'
    /// &lt;&gt; 'XXXX' is true. It drops every row whose inspection value is null, because a
    /// comparison with null is not true.
    /// </summary>
    private const string _sqlGrafikAttribute =
@"
WITH haltungen_mehrdeutig AS
(
  SELECT
    hg001
  FROM
    t_ibe_m_hg
  WHERE
    hg011 IS NULL
  GROUP BY
    hg001
  HAVING
    count(*) > 1
), stammdaten_ibe AS
(
  SELECT 
    hg.hg001 AS haltungsnummer, 
    hg.hg301 AS kanalart,
    hg.hg302 AS kanalnutzung,
    hg.hg304 AS material, 
    hg.hg305 AS profilart, 
    hg.hg306 AS profilbreite, 
    hg.hg307 AS profilhoehe,
    gh.kanalart AS kanalart_rennolix,
    gh.kanalnutzung AS kanalnutzung_rennolix,
    gh.material AS material_rennolix, 
    gh.profilart AS profilart_rennolix, 
    gh.profilbreite AS profilbreite_rennolix, 
    gh.profilhoehe AS profilhoehe_rennolix,
    gh.enum,
    hi.pk_hi
  FROM 
    t_ibe_m_hg hg LEFT JOIN t_ibe_m_hi hi 
                  ON   hi.fk_hi = hg.pk_hg 
                  /* wir übernehmen nur Daten für Haltungen, bei denen die Nummer und die beiden Knoten übereinstimmen */
                  JOIN mv_grafik_haltungen gh 
                  ON   hg.hg001 = gh.nummer
                       AND hg.hg003 = gh.so_nummer
                       AND hg.hg004 = gh.su_nummer
  WHERE 
        hg.hg011 IS NULL  /* keine Leitungen */
    AND NOT EXISTS (      /* und keine Informationen, die mehrdeutig sind */
                    SELECT
                      1
                    FROM
                      haltungen_mehrdeutig
                    WHERE
                      hg.hg001 = hg001
                   )
)

SELECT
  *
FROM
  (
    SELECT
      'Haltung' AS objekttyp, 
      haltungsnummer AS objektbezeichnung, 
      'Kanalart' AS attribut, 
      to_char(kanalart) AS attribut_in_inspektion, 
      to_char(kanalart_rennolix) AS attribut_rennolix,
      enum,
      CASE
        WHEN pk_hi IS NOT NULL
        THEN 'ja'
        ELSE 'nein'
      END AS befahren_ja_nein
    FROM
      stammdaten_ibe
    UNION
    SELECT
      'Haltung', 
      haltungsnummer, 
      'Kanalnutzung', 
      to_char(kanalnutzung), 
      to_char(kanalnutzung_rennolix),
      enum,
      CASE
        WHEN pk_hi IS NOT NULL
        THEN 'ja'
        ELSE 'nein'
      END
    FROM
      stammdaten_ibe
    UNION
    SELECT
      'Haltung', 
      sd.haltungsnummer, 
      'Material',
      COALESCE(cv.wert, sd.material), 
      sd.material_rennolix, 
      sd.enum,
      CASE
        WHEN sd.pk_hi IS NOT NULL
        THEN 'ja'
        ELSE 'nein'
      END
    FROM
      stammdaten_ibe sd LEFT JOIN fenbezo_fachschalen_para.t_kanal_referenz_ibe ibe
                        ON        sd.material = ibe.wert
                                  AND ibe.thema = 'Material'
                        LEFT JOIN fenbezo_fachschalen_para.t_kanal_zuordnung_ibe_kanal zu
                        ON        ibe.id_guid = zu.id_ref_ibe
                        LEFT JOIN fenbezo_fachschalen_para.t_kanal_referenz_cvkanal cv
                        ON        zu.id_ref_cvkanal = cv.id_guid
    UNION
    SELECT
      'Haltung', 
      haltungsnummer, 
      'Profilart', 
      to_char(profilart), 
      to_char(profilart_rennolix),
      enum,
      CASE
        WHEN pk_hi IS NOT NULL
        THEN 'ja'
        ELSE 'nein'
      END
    FROM
      stammdaten_ibe
    UNION
    SELECT
      'Haltung', 
      haltungsnummer, 
      'Profilhöhe', 
      to_char(profilhoehe), 
      to_char(profilhoehe_rennolix),
      enum,
      CASE
        WHEN pk_hi IS NOT NULL
        THEN 'ja'
        ELSE 'nein'
      END
    FROM
      stammdaten_ibe
    UNION
    SELECT
      'Haltung', 
      haltungsnummer, 
      'Profilbreite', 
      to_char(profilbreite), 
      to_char(profilbreite_rennolix),
      enum,
      CASE
        WHEN pk_hi IS NOT NULL
        THEN 'ja'
        ELSE 'nein'
      END
    FROM
      stammdaten_ibe
  )
WHERE
  attribut_in_inspektion <> COALESCE(attribut_rennolix, 'XXXX') 
ORDER BY
  objektbezeichnung,
  attribut,
  attribut_in_inspektion,
  attribut_rennolix ";

    #endregion

    #endregion


    #region Eigenschaften von RennolixKomponente

    /// <summary>
    /// Log entries as (section number, attribute label, old value, new value, befahren flag).
    /// Graphic rows set the flag to ja or nein, and non-graphic rows leave it empty.
    /// AktualisiereProtokollStammdatenUebernahme reads this list inside the open transaction.
    /// </summary>
    private List<(string, string, string, string, string)> _korrekturen;

    #endregion


    /// <summary>
    /// The form is stored before the connection string is derived from it.
    /// </summary>
    public PrjKanalIbeStammdatenUebertrag(syneVo.FormHaupt formHaupt)
    {
      _formHaupt = formHaupt;
      // An empty m_cvFachschale selects the main database's own connection string. Otherwise
      // KanalHelfer builds the string from the form.
      _verbindungsString = string.IsNullOrEmpty(_formHaupt.m_cvFachschale) ? _formHaupt.m_DB.VerbindungsString : PrjKanal.KanalHelfer.GibDotNetVerbindungsString(_formHaupt);
    }
    

    /// <summary>
    /// Returns false when a step fails. It returns true when the user declines and the rollback
    /// succeeds. When the user confirms, it returns the result of the commit.
    /// </summary>
    public bool Ausfuehren()
    {
      try
      {
        // Works on a clone of the main database object, so the reader and the transaction here
        // stay separate from m_DB. The using block disposes the clone on every return path.
        using (SYVELIO.DBFactory db = _formHaupt.m_DB.Klonen())
        {
          // The clone has to be connected with the main provider and the chosen connection string
          // before any statement runs.
          if (!db.Verbinden(_formHaupt.m_DB.Provider, _verbindungsString))
          {
            SYVELIO.MeldungsFenster.Zeigen("Konnte Verbindung zur Datenbank nicht herstellen.");
            
            return false;
          }


          // Spalte für Protokoll anlegen, falls nicht vorhanden
          
          SYVELIO.Allgemein.FuegeSpalteZuTabelleHinzu(db.Verbindung, "t_si_haltungen", "protokoll_stammdatenuebernahme VARCHAR2(4000)");



          // Kürzel des Kunden ermitteln
          
          string kundenkuerzel = string.Empty;
          
          // The customer abbreviation is required. If it cannot be read, the run stops before the
          // view refresh or any query.
          if (!_formHaupt.GibParAllg("Kunde > Kürzel", ref kundenkuerzel, true))
          {
            SYVELIO.MeldungsFenster.Zeigen("Konnte Kundenkürzel nicht aus UDV ermitteln.");
            
              return false;
          }



          // Grafikdaten in UDV aktualisieren, damit nicht bereits bei der Prüfung der Stammdaten auf bereits durchgeführte Korrekturen andere Daten zugrunde gelegt werden
          
          if (_formHaupt.SplashScreenManager?.IsSplashFormVisible == false)
            _formHaupt.SplashScreenManager.ShowWaitForm();
          
          // SetWaitFormCaption runs right after the conditional ShowWaitForm, so a
          // SplashScreenManager must be present at this point.
          _formHaupt.SplashScreenManager.SetWaitFormCaption("Übernahme der Stammdaten");

          // The view is refreshed first, so the difference query compares against current graphic
          // data and not against a stale snapshot.
          if (!syneVo.Sonderfunktionen.AktualisiereMaterialisierteSichten(_formHaupt, string.Empty, 
                                                                         new (string, string)[] { ("MV_GRAFIK_HALTUNGEN", string.Empty) }, false))
          {
            SYVELIO.MeldungsFenster.Zeigen("Konnte zugrunde liegende materialisierte Sicht \"MV_GRAFIK_HALTUNGEN\" nicht aktualisieren!");
            
            return false;
          }


          // Die GIS-Attribute in RennoLix und den Inspektionsinformationen ermitteln und vergleichen

          if (!db.SQLAbfrage(String.Format(_sqlGrafikAttribute, kundenkuerzel)))
          {
            // The null-conditional ?? default turns a missing manager into false, so CloseWaitForm
            // only runs when a wait form is actually shown.
            if (_formHaupt.SplashScreenManager?.IsSplashFormVisible ?? default)
              _formHaupt.SplashScreenManager.CloseWaitForm();


            SYVELIO.MeldungsFenster.Zeigen("Konnte Datenbankabfrage nicht durchführen.");
            
            return false;
          }


          // Korrekturen bestimmen, protokollieren und durchführen
          
          List<StammDatum> korrekturDaten = new List<StammDatum>();
          // The list is replaced here, before any rows are read. Graphic differences come first
          // and non-graphic ones are appended later, and the log relies on that order.
          _korrekturen = new List<(string, string, string, string, string)>();

          if (_formHaupt.SplashScreenManager?.IsSplashFormVisible == false)
            _formHaupt.SplashScreenManager.ShowWaitForm();

          _formHaupt.SplashScreenManager.SetWaitFormDescription("Ermittle Differenzen");

          // Disposing the reader at the end of this block frees the connection for the next
          // SQLAbfrage. The loop reads through db.Reader, which is the object this block disposes.
          using (DbDataReader reader = db.Reader)
          {
            // Column positions are looked up once by alias, so they must stay equal to the names
            // in _sqlGrafikAttribute.
            int spaObetyp = db.Reader.GetOrdinal("objekttyp");
            int spaObbezei = db.Reader.GetOrdinal("objektbezeichnung");
            int spaAttribut = db.Reader.GetOrdinal("attribut");
            int spaAttributWert = db.Reader.GetOrdinal("attribut_in_inspektion");
            int spaAttributAlterWert = db.Reader.GetOrdinal("attribut_rennolix");
            int spaObjNr = db.Reader.GetOrdinal("enum");
            int spaBefahrenJaNein = db.Reader.GetOrdinal("befahren_ja_nein");

            while (db.Reader.Read())
            {
              StammDatum stammDatum = new StammDatum();

              // The query always writes Haltung into objekttyp. If parsing into eObjektTyp fails,
              // Haltung is still used as the fallback.
              if (Enum.TryParse(db.Reader.GetString(spaObetyp), out eObjektTyp objektTyp))
                stammDatum.Obj.Typ = objektTyp;
              else
                stammDatum.Obj.Typ = eObjektTyp.Haltung;

              stammDatum.Obj.Bezeichnung = db.Reader.GetString(spaObbezei);
              // enum is read as a 64-bit value and narrowed to int for StammDatum.
              stammDatum.Obj.ENum = (int)db.Reader.GetInt64(spaObjNr);

              stammDatum.AttributName = db.Reader.GetString(spaAttribut);
              // GetString cannot meet a null here, because the outer WHERE of the query removes
              // rows with a null inspection value.
              stammDatum.AttributWert = db.Reader.GetString(spaAttributWert);

              // Only the object, the attribute name and the new value go to StammdatenKorrigieren.
              // The old value and the flag are kept only for the log.
              korrekturDaten.Add(stammDatum);

              string attributWertAlt = string.Empty;
              // A null view value is logged as "- nicht vorhanden -", so the log still shows that
              // the attribute was missing before.
              if (db.Reader.IsDBNull(spaAttributAlterWert))
                attributWertAlt = "- nicht vorhanden -";
              else
                attributWertAlt = db.Reader.GetString(spaAttributAlterWert);

              string befahrenJaNein = db.Reader.GetString(spaBefahrenJaNein);

              // Each graphic difference produces exactly one log entry, in the same order as the
              // rows were read.
              _korrekturen.Add((stammDatum.Obj.Bezeichnung, stammDatum.AttributName, attributWertAlt, stammDatum.AttributWert, befahrenJaNein));
            }
          }


          // Receives every collected graphic difference along with the main form. Its Ausfuehren
          // call takes the view name and a flag.
          StammdatenKorrigieren stammdatenKorrekturen = new PrjKanal.Inspektionseinspielung.StammdatenKorrektur.StammdatenKorrigieren(korrekturDaten, _formHaupt);
          
          // On failure the component's own AusStatus text is shown, and the run ends before any
          // non-graphic update.
          if (!stammdatenKorrekturen.Ausfuehren("mv_grafik_haltungen", true))
          {
            SYVELIO.MeldungsFenster.Zeigen(stammdatenKorrekturen.AusStatus);
            return false;
          }


          // If StammdatenKorrigieren reports that nothing was corrected, the graphic entries are
          // removed so the log does not list changes that were never made. Non-graphic entries are
          // added after this point and are kept.
          if (!stammdatenKorrekturen.WurdenKorrekturenDurchgefuehrt)
            _korrekturen.Clear();


          // Auch die anderen Sachinformationen so korrigieren, dass sie mit den Informationen der Erhebung übereinstimmen

          if (_formHaupt.SplashScreenManager?.IsSplashFormVisible == false)
            _formHaupt.SplashScreenManager.ShowWaitForm();

          _formHaupt.SplashScreenManager.SetWaitFormDescription("Ermittle Differenzen, die sich nicht auf Grafik auswirken");

          // A failure here shows db.AusStatus instead of a fixed text.
          if (!db.SQLAbfrage(_sqlSachinformationenHaltungen))
          {
            if (_formHaupt.SplashScreenManager?.IsSplashFormVisible ?? default)
              _formHaupt.SplashScreenManager.CloseWaitForm();

            SYVELIO.MeldungsFenster.Zeigen(db.AusStatus);
            
            return false;
          }


          // Column positions come from the aliases in _sqlSachinformationenHaltungen. Each
          // attribute has one _ibe column and one view column.
          using (DbDataReader reader = db.Reader)
          {
            int spaHaltung = db.Reader.GetOrdinal("haltungsnummer");
            int spaStrasseIbe = db.Reader.GetOrdinal("strasse_ibe");
            int spaStrasseRennolix = db.Reader.GetOrdinal("strasse");
            int spaOrtsteilIbe = db.Reader.GetOrdinal("ortsteil_ibe");
            int spaOrtsteilRennolix = db.Reader.GetOrdinal("ortsteil");
            int spaKanalgebietIbe = db.Reader.GetOrdinal("kanalgebiet_ibe");
            int spaKanalgebietRennolix = db.Reader.GetOrdinal("kanalgebiet");
            int spaKlaeranlageIbe = db.Reader.GetOrdinal("klaeranlage_ibe");
            int spaKlaeranlageRennolix = db.Reader.GetOrdinal("klaeranlage");
            int spaBaujahrIbe = db.Reader.GetOrdinal("baujahr_ibe");
            int spaBaujahrRennolix = db.Reader.GetOrdinal("baujahr");
            int spaProfilauskleidungIbe = db.Reader.GetOrdinal("profilauskleidung_ibe");
            int spaProfilauskleidungRennolix = db.Reader.GetOrdinal("profilauskleidung");
            int spaProfilauskleidungMatIbe = db.Reader.GetOrdinal("profilauskleidung_mat_ibe");
            int spaProfilauskleidungMatRennolix = db.Reader.GetOrdinal("profilauskleidung_mat");
            int spaRohrLenIbe = db.Reader.GetOrdinal("rohr_len_ibe");
            int spaRohrLenRennolix = db.Reader.GetOrdinal("rohr_len");
            int spaEigentumIbe = db.Reader.GetOrdinal("eigentum_ibe");
            int spaEigentumRennolix = db.Reader.GetOrdinal("eigentum");
            int spaLageVerkehrsraumIbe = db.Reader.GetOrdinal("lage_verkehrsraum_ibe");
            int spaLageVerkehrsraumRennolix = db.Reader.GetOrdinal("lage_verkehrsraum");
            int spaGrundwasserIbe = db.Reader.GetOrdinal("grundwasser_ibe");
            int spaGrundwasserRennolix = db.Reader.GetOrdinal("grundwasser");
            int spaBodengruppeIbe = db.Reader.GetOrdinal("bodengruppe_ibe");
            int spaBodengruppeRennolix = db.Reader.GetOrdinal("bodengruppe");
            int spaWanddickeIbe = db.Reader.GetOrdinal("wanddicke_ibe");
            int spaWanddickeRennolix = db.Reader.GetOrdinal("wanddicke");
            int spaLagerungsartIbe = db.Reader.GetOrdinal("lagerungsart_ibe");
            int spaLagerungsartRennolix = db.Reader.GetOrdinal("lagerungsart");
            int spaBemerkungIbe = db.Reader.GetOrdinal("bemerkungen_ibe");
            int spaBemerkungRennolix = db.Reader.GetOrdinal("bemerkungen");
            int spaVerbindungssammlerIbe = db.Reader.GetOrdinal("verbindungssammler_ibe");
            int spaVerbindungssammlerRennolix = db.Reader.GetOrdinal("verbindungssammler");


            while (db.Reader.Read())
            {
              // Every check below adds at most one entry for this section. The label names the
              // attribute and the inspection field code, and the flag stays empty.
              string haltung = db.Reader.GetString(spaHaltung);


              // Straße
              
              string werteIbe = db.Reader.IsDBNull(spaStrasseIbe) ? null : db.Reader.GetString(spaStrasseIbe);
              string werteRennolix = db.Reader.IsDBNull(spaStrasseRennolix) ? null : db.Reader.GetString(spaStrasseRennolix);

              // string != compares values, and null counts as its own value. Example: a null view
              // value against "Hauptstraße" gives the entry ("< nicht gesetzt >", "Hauptstraße"),
              // while two nulls give no entry.
              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Straße (HG102)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));

              
              
              // Ortsteil

              werteIbe = db.Reader.IsDBNull(spaOrtsteilIbe) ? null : db.Reader.GetString(spaOrtsteilIbe);
              werteRennolix = db.Reader.IsDBNull(spaOrtsteilRennolix) ? null : db.Reader.GetString(spaOrtsteilRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Ortsteil (HG104)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));

              
              
              // Kanalgebiet

              werteIbe = db.Reader.IsDBNull(spaKanalgebietIbe) ? null : db.Reader.GetString(spaKanalgebietIbe);
              werteRennolix = db.Reader.IsDBNull(spaKanalgebietRennolix) ? null : db.Reader.GetString(spaKanalgebietRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Einzugsgebietschlüssel (HG107)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));

              
              
              // Kläranlage

              werteIbe = db.Reader.IsDBNull(spaKlaeranlageIbe) ? null : db.Reader.GetString(spaKlaeranlageIbe);
              werteRennolix = db.Reader.IsDBNull(spaKlaeranlageRennolix) ? null : db.Reader.GetString(spaKlaeranlageRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Nummer der Kläranlage (HG108)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));

              
              
              // Baujahr

              int? werteintIbe = db.Reader.IsDBNull(spaBaujahrIbe) ? (int?)null : db.Reader.GetInt32(spaBaujahrIbe);
              int? werteintRennolix = db.Reader.IsDBNull(spaBaujahrRennolix) ? (int?)null : db.Reader.GetInt32(spaBaujahrRennolix);

              // The nullable int comparison is lifted. Example: inspection 1975 against a view
              // null is unequal and logs old "< nicht gesetzt >" with new "1975", while null
              // against null logs nothing.
              if (werteintIbe != werteintRennolix)
                _korrekturen.Add((haltung, "Baujahr (HG303)", werteintRennolix.HasValue ? werteintRennolix.Value.ToString() : "< nicht gesetzt >", werteintIbe.HasValue ? werteintIbe.Value.ToString() : "< nicht gesetzt >", string.Empty));
              
              
              
              // Profilauskleidung

              werteIbe = db.Reader.IsDBNull(spaProfilauskleidungIbe) ? null : db.Reader.GetString(spaProfilauskleidungIbe);
              werteRennolix = db.Reader.IsDBNull(spaProfilauskleidungRennolix) ? null : db.Reader.GetString(spaProfilauskleidungRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Profilauskleidung (HG308)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));

              
              
              // Profilauskleidungsmaterial

              werteIbe = db.Reader.IsDBNull(spaProfilauskleidungMatIbe) ? null : db.Reader.GetString(spaProfilauskleidungMatIbe);
              werteRennolix = db.Reader.IsDBNull(spaProfilauskleidungMatRennolix) ? null : db.Reader.GetString(spaProfilauskleidungMatRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Profilauskleidungsmaterial (HG309)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));

              
              
              // Rohrlänge

              werteintIbe = db.Reader.IsDBNull(spaRohrLenIbe) ? (int?)null : db.Reader.GetInt32(spaRohrLenIbe);
              werteintRennolix = db.Reader.IsDBNull(spaRohrLenRennolix) ? (int?)null : db.Reader.GetInt32(spaRohrLenRennolix);

              // The length is read with GetInt32 like the other integer fields, so the column
              // value has to fit an int.
              if (werteintIbe != werteintRennolix)
                _korrekturen.Add((haltung, "Rohrlänge (HG314)", werteintRennolix.HasValue ? werteintRennolix.Value.ToString() : "< nicht gesetzt >", werteintIbe.HasValue ? werteintIbe.Value.ToString() : "< nicht gesetzt >", string.Empty));
              

              
              // Eigentum

              werteIbe = db.Reader.IsDBNull(spaEigentumIbe) ? null : db.Reader.GetString(spaEigentumIbe);
              werteRennolix = db.Reader.IsDBNull(spaEigentumRennolix) ? null : db.Reader.GetString(spaEigentumRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Eigentum (HG402)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));

              
              
              // Lage im Verkehrsraum

              werteIbe = db.Reader.IsDBNull(spaLageVerkehrsraumIbe) ? null : db.Reader.GetString(spaLageVerkehrsraumIbe);
              werteRennolix = db.Reader.IsDBNull(spaLageVerkehrsraumRennolix) ? null : db.Reader.GetString(spaLageVerkehrsraumRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Lage im Verkehrsraum (HG404)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));
        


              // Grundwasser

              werteIbe = db.Reader.IsDBNull(spaGrundwasserIbe) ? null : db.Reader.GetString(spaGrundwasserIbe);
              werteRennolix = db.Reader.IsDBNull(spaGrundwasserRennolix) ? null : db.Reader.GetString(spaGrundwasserRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Grundwasserstand (HG405)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));
              

              
              // Bodengruppe

              werteIbe = db.Reader.IsDBNull(spaBodengruppeIbe) ? null : db.Reader.GetString(spaBodengruppeIbe);
              werteRennolix = db.Reader.IsDBNull(spaBodengruppeRennolix) ? null : db.Reader.GetString(spaBodengruppeRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Bodengruppe (HG409)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));
              
              
              
              // Wanddicke

              werteintIbe = db.Reader.IsDBNull(spaWanddickeIbe) ? (int?)null : db.Reader.GetInt32(spaWanddickeIbe);
              werteintRennolix = db.Reader.IsDBNull(spaWanddickeRennolix) ? (int?)null : db.Reader.GetInt32(spaWanddickeRennolix);

              if (werteintIbe != werteintRennolix)
                _korrekturen.Add((haltung, "Wanddicke (HG410)", werteintRennolix.HasValue ? werteintRennolix.Value.ToString() : "< nicht gesetzt >", werteintIbe.HasValue ? werteintIbe.Value.ToString() : "< nicht gesetzt >", string.Empty));
              
              
              
              // Lagerungsart

              werteIbe = db.Reader.IsDBNull(spaLagerungsartIbe) ? null : db.Reader.GetString(spaLagerungsartIbe);
              werteRennolix = db.Reader.IsDBNull(spaLagerungsartRennolix) ? null : db.Reader.GetString(spaLagerungsartRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Lagerungsart (HG411)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));

              
              
              // Bemerkung

              werteIbe = db.Reader.IsDBNull(spaBemerkungIbe) ? null : db.Reader.GetString(spaBemerkungIbe);
              werteRennolix = db.Reader.IsDBNull(spaBemerkungRennolix) ? null : db.Reader.GetString(spaBemerkungRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Bemerkung (HG999)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));

              
              
              // Verbindungssammler

              werteIbe = db.Reader.IsDBNull(spaVerbindungssammlerIbe) ? null : db.Reader.GetString(spaVerbindungssammlerIbe);
              werteRennolix = db.Reader.IsDBNull(spaVerbindungssammlerRennolix) ? null : db.Reader.GetString(spaVerbindungssammlerRennolix);

              if (werteIbe != werteRennolix)
                _korrekturen.Add((haltung, "Verbindungssammler (HGFText4)", werteRennolix ?? "< nicht gesetzt >", werteIbe ?? "< nicht gesetzt >", string.Empty));

            }
          }


          // The transaction is opened only after both reader blocks are closed. It covers the
          // UPDATE and the log writes, so the user's answer later commits or discards both
          // together.
          if (!db.TransaktionBeginnen())
            return false;


          _formHaupt.SplashScreenManager.SetWaitFormDescription("Aktualisiere Stammdaten, die sich nicht auf Grafik auswirken");

          // The UPDATE has no WHERE clause, so every row of t_si_haltungen is written. The
          // correlated subquery finds the matching inspection row by section number, after the
          // same node-match and ambiguity filters as the difference query. A section with no such
          // row gets all the listed columns set to null. The column list and the select list must
          // stay in the same order.
          if (!db.SQLAktion(
@"
UPDATE
  t_si_haltungen
SET
  ( strasse, /*gemeinde,*/ ortsteil, kanalgebiet, klaeranlage, baujahr, 
    profilauskleidung, profilauskleidung_mat, rohr_len, 
    eigentum, lage_verkehrsraum, grundwasser, bodengruppe, 
    wanddicke, lagerungsart, bemerkungen, verbindungssammler ) = 
  (
    SELECT
      *
    FROM
      (
        WITH haltungen_mehrdeutig AS
        (
          SELECT
            hg001
          FROM
            t_ibe_m_hg
          WHERE
            hg011 IS NULL
          GROUP BY
            hg001
          HAVING
            count(*) > 1
        )
    
        SELECT
          hg.hg102, /*hg.hg103,*/ hg.hg104, hg.hg107, hg.hg108, hg.hg303, 
          hg.hg308, hg.hg309, hg.hg314, 
          hg.hg402, hg.hg404, hg.hg405, hg.hg409, 
          hg.hg410, hg.hg411, hg.hg999, hg.hgftext4
        FROM
          t_ibe_m_hg hg JOIN mv_grafik_haltungen gh 
                        ON   hg.hg001 = gh.nummer
                             AND hg.hg003 = gh.so_nummer
                             AND hg.hg004 = gh.su_nummer
        WHERE
              hg.hg011 IS NULL
          AND NOT EXISTS (
                          SELECT
                            1
                          FROM
                            haltungen_mehrdeutig
                          WHERE
                            hg.hg001 = hg001
                         )
          AND t_si_haltungen.nummer = hg.hg001
      )
  )
/*  Die WHERE-Klausel kommt ganz raus, da wir alle Sachdaten aktualisieren wollen, 
    unabhängig davon, ob wir entsprechende Sachsätze aus IBE bekommen. 
    Ist das nicht der Fall, werden die Informationen genullt, was so gewollt ist. 
WHERE
  EXISTS (
          WITH haltungen_mehrdeutig AS
          (
            SELECT
              hg001
            FROM
              t_ibe_m_hg
            WHERE
              hg011 IS NULL
            GROUP BY
              hg001
            HAVING
              count(*) > 1
          )
      
          SELECT
            1
          FROM
            t_ibe_m_hg hg JOIN mv_grafik_haltungen gh 
                          ON   hg.hg001 = gh.nummer
                               AND hg.hg003 = gh.so_nummer
                               AND hg.hg004 = gh.su_nummer
          WHERE
                hg.hg011 IS NULL
                AND NOT EXISTS (
                                SELECT
                                  1
                                FROM
                                  haltungen_mehrdeutig
                                WHERE
                                  hg.hg001 = hg001
                               )
            AND t_si_haltungen.nummer = hg.hg001
         )
  AND nummer IN ({0}) */ "))
          {
            return false;
          }
          
          // Because the UPDATE has no WHERE clause, this count is the number of rows in
          // t_si_haltungen, not the number that actually changed.
          int datensaetzeBetroffen = db.DatensaetzeBetroffen;


          // The log is written inside the same open transaction. On a write error that method
          // rolls back itself, and false is passed straight through.
          if (!AktualisiereProtokollStammdatenUebernahme(db))
            return false;


          if (_formHaupt.SplashScreenManager?.IsSplashFormVisible ?? default)
            _formHaupt.SplashScreenManager.CloseWaitForm();

          // The default button is No. The count picks singular or plural. Example: 1 gives "1
          // Sachsatz", and 3 gives "3 Sachsätze".
          if (MessageBox.Show(String.Format("Sie beabsichtigen, {0} Sachs{1}", datensaetzeBetroffen, datensaetzeBetroffen == 1 ? "atz" : "ätze") + 
                                              " zu aktualisieren!\n\nMöchten Sie das wirklich tun?",
                              "Hinweis", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
          {
            // The commit comes before the refresh, so the refreshed view picks up the committed
            // master data. The refresh result is ignored, and only the commit result decides the
            // return value.
            bool transaktionBeendet = db.TransaktionBeenden();

            syneVo.Sonderfunktionen.AktualisiereMaterialisierteSichten(_formHaupt, string.Empty, 
                                                                      new (string, string)[] { ("MV_GRAFIK_HALTUNGEN", string.Empty) }, false);

            return transaktionBeendet;
          }
          else
          {
            // Declining rolls back the UPDATE and the log entries. Only a failed rollback turns
            // the result into false.
            if (!db.TransaktionAbbrechen())
              return false;
          }


          return true;
        }
      }
      finally
      {
        // Closes the wait form on every exit path, including early returns and exceptions.
        if (_formHaupt.SplashScreenManager?.IsSplashFormVisible ?? default)
          _formHaupt.SplashScreenManager.CloseWaitForm();
      }
    }
    
    
    /// <summary>
    /// Shortens the text so its UTF-8 encoding takes at most the given number of bytes.
    /// </summary>
    private static string KuerzeAufBytes(string text, int maxBytes)
    {
      // Every char takes at least one UTF-8 byte, so cutting to maxBytes chars first is lossless
      // for the limit and shortens the byte loop below. text must not be null.
      if (text.Length > maxBytes)
        text = text.Substring(0, maxBytes);

      // Drops one char at a time until the byte count fits. Example: 3999 ASCII chars plus one
      // umlaut is 4001 bytes, and removing the last char leaves 3999 bytes.
      while (Encoding.UTF8.GetByteCount(text) > maxBytes)
        text = text.Substring(0, text.Length - 1);

      return text;
    }


    /// <summary>
    /// Writes one dated log block per section number in _korrekturen. Each block goes in front of
    /// the existing content of protokoll_stammdatenuebernahme. When the list is empty, no statement
    /// runs and the method returns true.
    /// </summary>
    private bool AktualisiereProtokollStammdatenUebernahme(SYVELIO.DBFactory db)
    {
      try
      {
        if (_formHaupt.SplashScreenManager?.IsSplashFormVisible == false)
          _formHaupt.SplashScreenManager.ShowWaitForm();

        _formHaupt.SplashScreenManager.SetWaitFormDescription("Aktualisiere Protokoll");

        // The new block goes in front and the old log is cut so the total stays within the
        // 4000-byte column. Example: a 300-byte block keeps the first 3700 bytes of the old log.
        const string sqlUp = @"
UPDATE 
  t_si_haltungen
SET
  protokoll_stammdatenuebernahme = '{0}' || SUBSTRB(protokoll_stammdatenuebernahme, 1, 4000 - {1})
WHERE
  nummer = '{2}' ";


        int gesamtzahlDurchlaeufe = 0;
        int zahlDurchlaeufe = 0;

        // Sorting and grouping by section number gives one block per section. OrderBy is a stable
        // sort, so inside each group the graphic entries stay ahead of the non-graphic ones.
        foreach (var haltungGruppe in _korrekturen.OrderBy(k => k.Item1).GroupBy(k => k.Item1))
        {
          // The number of groups is counted once on the first pass, so the progress text can show
          // a total.
          if (gesamtzahlDurchlaeufe == 0)
            gesamtzahlDurchlaeufe = _korrekturen.OrderBy(k => k.Item1).GroupBy(k => k.Item1).Count();

          _formHaupt.SplashScreenManager.SetWaitFormDescription($"Schreibe Protokoll {++zahlDurchlaeufe} von {gesamtzahlDurchlaeufe}");

          // The header holds the day in yyyy-MM-dd form. The dash line under it has the header's
          // length, 7 plus 10 gives 17 dashes.
          StringBuilder korrekturen = new StringBuilder($"Datum: {DateTime.Today:yyyy-MM-dd}\n");
          korrekturen.AppendLine(new String('-', $"Datum: {DateTime.Today:yyyy-MM-dd}".Length));

          int maxLaengeWertAlt = 0;

          foreach (var attribut in haltungGruppe)
          {
            // The widest old value in the group sets the column width for this section's block.
            if (maxLaengeWertAlt == 0)
              maxLaengeWertAlt = haltungGruppe.Select(k => k.Item3.Length).Max();

            korrekturen.AppendLine($"Attribut: {attribut.Item2}");
            // The old value is padded to the widest old value plus 4, with a cap of 50. Example: a
            // widest value of 8 chars pads to 12, so the "Wert neu" parts line up in one column.
            korrekturen.Append($"Wert alt: {attribut.Item3.PadRight(Math.Min(maxLaengeWertAlt + 4, 50))}");
            korrekturen.AppendLine($"Wert neu: {attribut.Item4}");
          }

          // Reads the flag of the group's first entry. Because graphic entries come first, a
          // graphic nein adds the warning line. A section with only non-graphic entries has an
          // empty flag and gets no warning.
          if (haltungGruppe.FirstOrDefault().Item5 == "nein")
            korrekturen.AppendLine("!HALTUNG WURDE NOCH NICHT BEFAHREN!");

          korrekturen.AppendLine();

          // The block is cut to at most 4000 UTF-8 bytes, and its byte length sets how much of the
          // old log is kept, so the total stays within the column.
          string stammdatumInformationen = KuerzeAufBytes(korrekturen.ToString(), 4000);
          int stammdatumInformationenLaenge = Encoding.UTF8.GetByteCount(stammdatumInformationen);

          // The block text and the section number are passed through AlsTextFuerSql before they
          // are placed in the quoted literals of sqlUp. The byte count fills the 4000 - {1}
          // length.
          if (!db.SQLAktion(String.Format(sqlUp, 
                                          SYVELIO.Erweiterungen.AlsTextFuerSql(stammdatumInformationen), 
                                          Math.Min(stammdatumInformationenLaenge, 4000),
                                          SYVELIO.Erweiterungen.AlsTextFuerSql(haltungGruppe.Key))))
          {
            if (_formHaupt.SplashScreenManager?.IsSplashFormVisible ?? default)
              _formHaupt.SplashScreenManager.CloseWaitForm();


            SYVELIO.MeldungsFenster.Zeigen("Fehler beim Schreiben des Protokolls.");
            // A failed write rolls back the whole transaction, including the master data UPDATE,
            // before the caller also returns false.
            db.TransaktionAbbrechen();
            
            return false;
          }
        }

        return true;
      }
      finally
      {
        if (_formHaupt.SplashScreenManager?.IsSplashFormVisible ?? default)
          _formHaupt.SplashScreenManager.CloseWaitForm();
      }
    }
  }
}
