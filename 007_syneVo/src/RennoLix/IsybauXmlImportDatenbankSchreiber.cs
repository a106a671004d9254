/*
 * Stages ISYBAU-XML import records in Oracle staging tables, then moves the selected plants into
 * the inspection and condition tables. The first GibInsertParametersatz call builds one prepared
 * OracleCommand with typed parameters for each InsertCommandArt, all on the inherited connection.
 * Callers then pass value arrays, in parameter order, to ErzeugeImportdatensatz. It opens the
 * connection, starts the shared transaction for every record kind except ImportUntersuchung, and
 * executes the cached command. UebertrageDatenInEndgueltigenBereich runs three set-based
 * statements on the same connection, translating codes through the customer's reference schema.
 * Dispose releases the transaction, the connection and the cached commands.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Oracle.ManagedDataAccess.Client;

using MelleLor;


namespace RennoLix
{
  /// <summary>
  ///  Diese Klasse schreibt die einzelnen ISYBAU-XML-Datensätze in die zentrale Oracle-Datenbank.
  ///  Dies geschieht über gekapselte, parametrisiert aufgerufene Inserts, für die von der Klasse
  ///  die Parameter gecacht werden. Jedes Mal, wenn nun das gleiche Insert aufgerufen wird, werden
  ///  nur die Parameter gesetzt, nicht aber der Insert erneut analysiert / interpretiert. Dies
  ///  führt zu potentiell deutlich besserer Performance beim Einspielen von Massendaten.
  /// </summary>
  public class IsybauXmlImportDatenbankSchreiber : KanalImportDatenbankManager, IDisposable
  {
    #region Private Felder
    /// <summary>
    /// Hält die Commands vor. Die Parameter sind gecacht.
    /// </summary>
    private Dictionary<InsertCommandArt, OracleCommand> _commands;

    /// <summary>
    /// Dispose-Pattern
    /// </summary>
    private bool _disposed = false;
    #endregion
    #region Ctor
    /// <summary>
    /// Legt ein neues Objekt der Klasse IsybauXmlImportDatenbankSchreiber an.
    /// </summary>
    /// <param name="verbindungsString">Beschreibt, zu welcher Datenbank eine Verbindung aufzubauen ist.</param>
    public IsybauXmlImportDatenbankSchreiber(string verbindungsString) : base(verbindungsString)
    { }
    #endregion
    #region Dispose-Pattern
    /// <summary>
    /// Zentraler Mechanismus zum Dispose der Objekte. Wird normalerweise aus MelleLor geschmissen, wenn das using dort am Ende des Process-Dies
    /// vom Zielmodul die Gelegenheit gibt, den Dispose-Mechanismus anzustoßen. Man kann dann also die Funktion <c>DoEinzelobjektabarbeitung</c> in die Klammer von using packen
    /// und am Ende hier muss nix mehr im Dispose-Mechanismus passieren. Trotzdem sind wegen der Funktion wirksam angelegte Commands, die Parameter enthalten, freizugeben.
    /// </summary>
    /// <remarks>
    /// Der Dispose-Mechanismus ist normalerweise genau für diesen Zweck auch in diesen Zielmodulen implementiert.
    /// </remarks>
    public void Dispose()
    {
      // Nicht ändern. Siehe http://msdn2.microsoft.com/en-us/library/b1yfkh5e.aspx
      Dispose( true);
      // Tells the runtime not to finalize this object, because Dispose(true) has already released
      // the managed resources.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose der SQL-Commands, die Parameter gecacht haben.
    /// </summary>
    /// <param name="disposing">Boolean, der angibt, ob Dispose explizit aufgerufen worden ist.</param>
    /// <returns>Kein Rückgabewert.</returns>
    private void Dispose( bool disposing)
    {
      // The flag makes repeated Dispose calls harmless: after the first call the whole body is
      // skipped, so the transaction, the connection and each cached command are disposed at most
      // once.
      if (! this._disposed)
      {
        // Only the public Dispose passes true; with false nothing is released here and only the
        // flag is set.
        if( disposing)
        {
          // The transaction is disposed before the connection it belongs to; the null-conditional
          // skips it when neither ErzeugeImportdatensatz nor a transfer ever began one.
          this._transaktion?.Dispose();
          // Every cached command and every transfer statement runs on this inherited connection,
          // so after this point none of them can run again on this object.
          this._verbindung?.Dispose();

          // _commands stays null until the first GibInsertParametersatz call, so an object that
          // only ran transfers has no cached commands to release.
          if( this._commands != null)
          {
            // Visits the commands created in LegeInsertCommandsAn, one per record kind.
            foreach( var cmd in this._commands.Values)
            {
              if( cmd != null)
              {
                // The typed parameters of each cached command live as long as the object, because
                // every record reuses them, so they go to EntsorgeParameter before the command
                // itself is disposed.
                EntsorgeParameter(cmd.Parameters);
                cmd.Dispose();
              }
            }
          }
        }
        // Set even when disposing is false, so any later call finds the object already handled and
        // does nothing.
        this._disposed = true;
      }
    }
    #endregion
    #region Befehle für Insert von Strukturen über gecachte Parametersätze
    /// <summary>
    ///   Gibt für einen bestimmten InsertCommand einen freien (leeren) Parametersatz heraus. Achtung: Es wird 
    ///   nicht die Referenz auf den CacheParameterSatz des Commands herausgegeben, sondern eine Kopie, so 
    ///   dass die Argumente nach dem Setzen bearbeitet werden können und mit <c>ErzeugeImportdatensatz</c> danach abgesetzt werden.
    /// </summary>
    /// <param name="command">ISYBAU-XML-Import-Datenbank-InsertCommand aus der gesetzmäßigen Aufzählung.</param>
    /// <returns>Einen mehrfach verwendbaren Satz OracleParameter für den giwünschten Insert. Nach dem Aufruf müssen die Arugmente den Parametern entsprechend gesetzt werden und mit dem Aufruf von <c>ErzeugeImportdatensatz</c> kann der Import gestaret werden.</returns>
    public OracleParameter[] GibInsertParametersatz( InsertCommandArt command)
    {
      // Noch keinen Zugriff gehabt? Caches anlegen und Befehle vorbereiten.
      if( this._commands == null)
      {
        // Lazy setup: the dictionary and every command are built on the first request. The
        // constructor therefore never prepares SQL. A parameter set must be requested before the
        // first ErzeugeImportdatensatz call, because that method reads _commands without this
        // check.
        this.LegeInsertCommandsAn();
      }

      // The array has exactly as many slots as the cached command has parameters, for example nine
      // for ImportUntersuchung or fifty for InspektionsdatenZustandRohrleitung. That is the
      // argument count ErzeugeImportdatensatz will demand for the same kind.
      var parameter = new OracleParameter[ this._commands[command].Parameters.Count];

      // Übergibt schon einen Parametersatz, der gecacht ist => schnelle Ausführung.
      this._commands[command].Parameters.CopyTo( parameter, 0);

      // Elements follow the order of the Add calls in LegeInsertCommandsAn. That order, not the
      // order of placeholders in the SQL text, defines which argument position carries which
      // column.
      return parameter;
    }

    /// <summary>
    ///   Führt einen bestimmten IsybauXmlImportDatenbankSchreiber-Insert-Befehl aus.
    /// </summary>
    /// <param name="argumente">Die Argumente für den Insert in der korrekten Permutation. (Eigentlich ein mehrdimensionaler Datensatz, der aber in die vertikale Tiefe gefaltet wird.)</param>
    /// <param name="commandArt">Die Art des Commands aus der gesetzmäßigen Aufzählung der IsybauXmlImportDatenbankSchreiber-Inserts.</param>
    /// <returns>Kein Rückgabewert.</returns>
    public void ErzeugeImportdatensatz( object[] argumente, InsertCommandArt commandArt)
    {
      // Anzahl der Argumente aus der zugehörigen Kommandozeile holen und eine Anzahl Argumente abgleichen
      if( argumente.Length != this._commands[commandArt].Parameters.Count)
        throw new ArgumentException( $"{this._commands[commandArt].Parameters.Count} Argumente erwartet, {argumente.Length} erhalten.", nameof(argumente));

      // Prüfung, ob Verbindung geöffnet. Wenn nein, dann öffnen.
      if( this._verbindung.State != ConnectionState.Open)
        this._verbindung.Open();

      // Transaktion angelegt? Für den Untersuchungsdatensatz wird keine Transaktion eingeleitet.
      if( this._transaktion == null && commandArt != InsertCommandArt.ImportUntersuchung)
        this._transaktion = this._verbindung.BeginTransaction();

      // Einzelnen Parameter setzen über Anzahl Argumente.
      for( int i = 0 ; i < argumente.Length ; i++)
      {
        // Values are assigned purely by index, so argumente[i] must match the type and meaning of
        // the i-th parameter added in LegeInsertCommandsAn; for ImportUntersuchung, index 0 is
        // id_guid and index 4 the CLOB. The same parameter objects serve every record of a kind,
        // so each call overwrites all values of the previous one. The length check above ensures
        // that no position is left holding an old value.
        this._commands[commandArt].Parameters[i].Value = argumente[i];
      }

      // Jetzt gesätzte Paraemter abschicken.
      this._commands[commandArt].ExecuteNonQuery();
    }
    #endregion
    #region Abschließendes Insert in die eigentlichen Endtabellen (mit Trigger)
    /// <summary>
    ///   Führt den abschließender Insert für alle Datensätze in die Endtabellen aus.
    /// </summary>
    /// <param name="nummerEinspielung">Die laufende Nummer der Einspielung in die Endtabelle. Genauso angelegt wie die Ur-Nummer im Kernmodul, welche Einspielung aufnimmt.</param>
    /// <returns>Die Anzahl übertragener Haltungsinspektionen und Zustände.</returns>
    public (int Einspielungen, int Auffaelligkeiten) UebertrageDatenInEndgueltigenBereich( int nummerEinspielung)
    {
      // GibIsybauAnlagenZuEinspielung turns the import number into the plant id list expected by
      // the list overload, so both entry points share one code path.
      var anl = this.GibIsybauAnlagenZuEinspielung( nummerEinspielung);
      // The counts returned are those of the list overload, unchanged.
      return this.UebertrageDatenInEndgueltigenBereich( anl);
    }

    /// <summary>
    ///   Führt den abschließender Insert für alle Datensätze in die Endtabellen aus.
    /// </summary>
    /// <param name="anlagennummern">Kommaseparierte Auflistung der RAW-Bytearrays für die IDs der interessierten Anlagen. (RAW(16)) (Format Oracle: X'0FEE00AEAABEEF00...')</param>
    /// <returns>Die Anzahl übertragener Haltungsinspektionen und Zustände.</returns>
    public (int Einspielungen, int Auffaelligkeiten) UebertrageDatenInEndgueltigenBereich( List<string> anlagennummern)
    {
      // anlagenIds.Item1 ist ein Oracle-konformes und sql-Injection-sicheres Kommaseparliertes Band von RAW()-conversions
      var anlagenIds = this.ErzeugeUndSetzeOracleParameter( anlagennummern.ToArray());

      // ToUpper makes the comparison case-insensitive, so any spelling of the one abbreviation
      // tested here sets the flag. The flag is written into the first statement as the literal 1
      // or 0, so each CASE WHEN ... = 1 there is settled by a constant comparison. It chooses a
      // different reference topic and source column for the inspection purpose and leaves the
      // inspection method NULL.
      var obviro = this.Kundenkuerzel.ToUpper() == "OBVIRO";

      // Das Kundenkürzel wird als Schemapräfix in das SQL eingesetzt und muss daher ein einfacher Bezeichner sein.
      if( !Regex.IsMatch( this.Kundenkuerzel, "^[A-Za-z0-9_$#]+$"))
        throw new InvalidOperationException( "Ungültiges Kundenkürzel.");

      // The abbreviation check above runs before any command exists. Its pattern accepts only
      // letters, digits, underscore, dollar and hash, with at least one character, so ab_1 passes
      // while ab.cd or an empty string throws. The value is then spliced into schema names such as
      // ab_1_fachschalen_para. The using block disposes this one-off command at the end.
      using( var cmd = this._verbindung.CreateCommand())
      {
        // The finally block runs after success, after an exception, and after the early return for
        // an empty first insert, so the parameters bound to this command always reach
        // EntsorgeParameter.
        try
        {
          // Inserts one inspection row per selected staging plant and its pipe record, joining
          // order, plant and pipe tables. Codes are translated through the referenzen CTE, which
          // pairs each ISYBAU reference entry with its mapped target entry and prefers the target
          // key and value via COALESCE. Every scalar lookup on referenzen must find at most one
          // row per topic and key, or Oracle rejects the statement; no match gives NULL. Node
          // columns become "node (type value)", for example N1 and T give "N1 (T)".
          cmd.CommandText =
            $@"
INSERT INTO 
  t_si_haltungsinspektionen 
( id_anlage, 
  haltungsnummer,
  hi001_auftraggeber,
  hi002_projektnummer,
  hi004_inspektionsgrund,
  hi005_kodiersystem,
  hi101_inspektionsrichtung,
  hi102_bezugspunkt_start,
  hi103_inspektionsart,
  hi104_inspektionsdatum,
  hi105_inspektionszeit,
  hi106_wetter,
  hi107_reinigung,
  hi108_temperatur,
  hi111_firma,
  hi112_inspekteur,
  hi114_videospeichermedium,
  hi115_name_des_speichermediums,
  hi900_austauschformat, 
  hi901_objektart, 
  hi902_herkunft, 
  hi910_bewert_auto_klasse, 
  hi911_bewert_auto_datum, 
  hi916_sanierungsprioritaet, 
  hi904_knotenzulauf, 
  hi905_knotenablauf, 
  hi906_profilhoehe, 
  hi907_profilbreite, 
  hi908_profilart, 
  hi909_material ) 

WITH referenzen AS 
(
  SELECT 
    COALESCE(cv.schluessel, isy.schluessel) AS ergebnisschluessel, 
    COALESCE(cv.wert, isy.wert) AS ergebniswert, 
    isy.thema, 
    isy.schluessel
  FROM 
    {this.Kundenkuerzel}_fachschalen_para.t_kanal_referenz_cvkanal cv LEFT JOIN {this.Kundenkuerzel}_fachschalen_para.t_kanal_zuordnung_isybau_kanal zu 
                                                                 ON   zu.id_ref_cvkanal = cv.id_guid 
                                                                 FULL JOIN {this.Kundenkuerzel}_fachschalen_para.t_kanal_referenz_isybau_2017 isy
                                                                 ON   isy.id_guid = zu.id_ref_isybau 
), stammdaten AS 
(
  SELECT
    gh.nummer,
    COALESCE((
              SELECT
                schluessel
              FROM
                referenzen
              WHERE
                    thema = 'Anlagentyp'
                AND ergebnisschluessel = '0'
             ), '0') AS objektart,
    (
      SELECT 
        schluessel 
      FROM 
        {this.Kundenkuerzel}_fachschalen_para.t_kanal_referenz_cvkanal re
      WHERE 
            thema = 'Kanalart' 
        AND wert = gh.kanalart 
    ) AS kanalart,
    (
      SELECT 
        schluessel 
      FROM 
        {this.Kundenkuerzel}_fachschalen_para.t_kanal_referenz_cvkanal re
      WHERE 
            thema = 'Profilart' 
        AND wert = gh.profilart 
    ) AS profilart,
    gh.profilbreite,
    gh.profilhoehe,
    gh.material_kurz,
    gh.so_nummer AS schacht_oben,
    gh.su_nummer AS schacht_unten
  FROM
    mv_grafik_haltungen gh 

  UNION ALL

  SELECT
    gl.nummer,
    COALESCE((
              SELECT
                schluessel
              FROM
                referenzen
              WHERE
                    thema = 'Anlagentyp'
                AND ergebnisschluessel = '1'
             ), '1') AS objektart,
    (
      SELECT 
        schluessel 
      FROM 
        {this.Kundenkuerzel}_fachschalen_para.t_kanal_referenz_cvkanal re
      WHERE 
            thema = 'Kanalart' 
        AND wert = gl.kanalart 
    ) AS kanalart,
    (
      SELECT 
        schluessel 
      FROM 
        {this.Kundenkuerzel}_fachschalen_para.t_kanal_referenz_cvkanal re
      WHERE 
            thema = 'Profilart' 
        AND wert = gl.profilart 
    ) AS profilart,
    gl.profilbreite,
    gl.profilhoehe,
    gl.material_kurz,
    gl.knoben_nummer AS schacht_oben,
    gl.knunten_nummer AS schacht_unten
  FROM
    mv_grafik_leitungen gl 
), uebernahmestammdaten AS 
(
  SELECT 
    SUBSTR(datensatz_id, 1, 32) AS id_rohrleitung, 
    LISTAGG(SUBSTR(datensatz_id, 34), ', ') WITHIN GROUP (ORDER BY 1) AS attribut
  FROM 
    t_si_imp_auffaelligkeiten 
  WHERE 
        behandlung = 'INSP_DAT_KORRIGIEREN' 
    AND SUBSTR(datensatz_id, 34) IN ('Material', 'Kanalart', 'Profilart', 'Profilbreite', 'Profilhöhe', 'KnotenOben', 'KnotenUnten') 
  GROUP BY 
    SUBSTR(datensatz_id, 1, 32) 
)

SELECT 
  l.id_guid, 
  COALESCE(korr.objektbezeichnung_korrigiert, l.objektbezeichnung), 
  t.auftragsbezeichnung, 
  t.auftragsnummer, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE /* Bei Obviro wird <del>unter dem System IKASEvolution</del> seit Ende Juni 2024 immer das Feld Inspektionsverfahren für den Inspektionszweck missbraucht. */
          thema = CASE
                    WHEN {( obviro ? "1" : "0" )} = 1
                    THEN 'Inspektionszweck Obviro IKASEvolution'
                    ELSE 'Inspektionszweck'
                  END
      AND schluessel = CASE
                         WHEN {( obviro ? "1" : "0" )} = 1
                         THEN l.oi_inspektionsverfahren
                         ELSE r.inspektionsart
                       END
  ) AS inspektionszweck, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Kodiersystem' 
      AND schluessel = t.kodiersystem
  ) AS kodiersystem, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Inspektionsrichtung' 
      AND schluessel = r.inspektionsrichtung
  ) AS inspektionsrichtung, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Bezugspunkt der Lage' 
      AND schluessel = r.bezugspunktlage
  ) AS bezugspunktlage, 
  CASE /* Bei Obviro wird <del>unter dem System IKASEvolution</del>seit Juni 2024 immer das Feld Inspektionsverfahren für den Inspektionszweck missbraucht, d.h. hier muss dann NULL rein. */
    WHEN {( obviro ? "1" : "0" )} = 1
    THEN NULL
    ELSE (
          SELECT 
            ergebnisschluessel 
          FROM 
            referenzen 
          WHERE 
                thema = 'Inspektionsverfahren' 
            AND schluessel = l.oi_inspektionsverfahren
         )
  END AS oi_inspektionsverfahren, 
  l.oi_inspektionsdatum, 
  l.oi_uhrzeit, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Wetter' 
      AND schluessel = l.oi_wetter
  ) AS oi_wetter, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Reinigung' 
      AND schluessel = l.oi_reinigung
  ) AS oi_reinigung, 
  l.oi_temperatur, 
  t.auftragnehmer, 
  l.oi_name_untersucher, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Video-Speichermedium' 
      AND schluessel = l.oi_videospeichermedium
  ) AS oi_videospeichermedium, 
  l.oi_videoablagereferenz, 
  'Isybau-XML' AS hi900_austauschformat, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Anlagentyp' 
      AND schluessel = l.anlagentyp 
  ) AS hi901_objektart, 
  'SYVELIO Kanal' AS hi902_herkunft, 
  r.bewertung_klasseautomatisch AS hi910_bewert_auto_klasse, 
  NULL AS hi911_bewert_auto_datum, 
  NULL AS hi916_sanierungsprioritaet, 
  CASE 
    WHEN usd.ATTRIBUT LIKE '%KnotenOben%' 
    THEN sd.schacht_oben 
    ELSE r.gd_knotenzulauf
  END || ' (' || (
                  SELECT 
                    ergebniswert 
                  FROM 
                    referenzen 
                  WHERE 
                        thema = 'Knotentyp' 
                    AND schluessel = r.gd_knotenzulauftyp
                 )  || ')' AS knotenzulauf, 
  CASE 
    WHEN usd.ATTRIBUT LIKE '%KnotenUnten%' 
    THEN sd.schacht_unten 
    ELSE r.gd_knotenablauf
  END || ' (' || (
                  SELECT 
                    ergebniswert 
                  FROM 
                    referenzen 
                  WHERE 
                        thema = 'Knotentyp' 
                    AND schluessel = r.gd_knotenablauftyp
                 )  || ')' AS knotenablauf, 
  CASE 
    WHEN usd.attribut LIKE '%Profilhöhe%' 
    THEN sd.profilhoehe 
    ELSE r.gd_profilhoehe
  END AS gd_profilhoehe, 
  CASE 
    WHEN usd.attribut LIKE '%Profilbreite%' 
    THEN sd.profilbreite 
    ELSE r.gd_profilbreite
  END AS gd_profilbreite, 
  CASE 
    WHEN usd.attribut LIKE '%Profilart%' 
    THEN sd.profilart 
    ELSE (
          SELECT 
            ergebnisschluessel 
          FROM 
            referenzen 
          WHERE 
                thema = 'Profilart' 
            AND schluessel = r.gd_profilart 
         ) 
  END AS hi908_profilart, 
  CASE 
    WHEN usd.attribut LIKE '%Material%' 
    THEN sd.material_kurz 
    ELSE (
          SELECT 
            ergebnisschluessel 
          FROM 
            referenzen 
          WHERE 
                thema = 'Material' 
            AND schluessel = r.gd_material 
         )
  END AS hi909_material 
FROM 
  t_si_imp_isy_auftraege t JOIN t_si_imp_isy_anlagen l 
                           ON   t.id_guid = l.id_auftrag 
                           JOIN t_si_imp_isy_rohrltg r 
                           ON   l.id_guid = r.id_inspizierte_abwtech_anlag 
                           LEFT JOIN t_si_imp_isy_korrektur_objbez korr 
                           ON        l.id_guid = korr.id_anlage 
                           LEFT JOIN stammdaten sd 
                           ON        COALESCE(korr.objektbezeichnung_korrigiert, l.objektbezeichnung) = sd.nummer 
                                     AND l.anlagentyp = sd.objektart    /* weil Haltung und Leitung die gleiche Nummer haben können! */
                           LEFT JOIN uebernahmestammdaten usd 
                           ON        r.id_guid = usd.id_rohrleitung 
WHERE 
      l.id_guid IN ( { anlagenIds.Item1} )
  AND NOT EXISTS ( /* Ausschluss bestehender Inspektionen */
                  SELECT 
                    1 
                  FROM 
                    t_si_haltungsinspektionen ziel 
                  WHERE 
                        COALESCE(korr.objektbezeichnung_korrigiert, l.objektbezeichnung) = ziel.haltungsnummer 
                    AND l.oi_inspektionsdatum = ziel.hi104_inspektionsdatum 
                    AND (
                          SELECT 
                            ergebnisschluessel 
                          FROM 
                            referenzen 
                          WHERE 
                                thema = 'Inspektionsrichtung' 
                            AND schluessel = r.inspektionsrichtung
                        ) = ziel.hi101_inspektionsrichtung 
                 ) 
  AND NOT EXISTS ( /* Ausschluss von Anlagen, die explizit in der ""Objekte-Tabelle"" ausgeschlossen wurden (Spalte ""Datensatz übernehmen"") */
                  SELECT 
                    1 
                  FROM 
                    t_si_imp_uebernahme ue 
                  WHERE 
                        l.id_guid = ue.objekt_id 
                    AND ue.uebernehmen = 'nein' 
                 ) ";

          // A new OracleCommand binds by position until BindByName is set, so these IN-list
          // parameters fill the placeholders in order. The same collection also serves the second
          // insert, whose IN list is the identical Item1 text.
          cmd.Parameters.AddRange(anlagenIds.Item2);

          // Transaktion anfangen, wenn noch nicht im Gange.
          if( this._verbindung.State != ConnectionState.Open)
            this._verbindung.Open();
          // A transaction is begun only if neither the import inserts nor an earlier transfer
          // started one; otherwise this transfer runs inside the open one on the same connection.
          if( this._transaktion == null)
            this._transaktion = this._verbindung.BeginTransaction();

          // The corrected designation, if any, is the haltungsnummer and also the key for the
          // master-data join. Rows of t_si_imp_auffaelligkeiten marked INSP_DAT_KORRIGIEREN hold a
          // 32-character pipe id, one separator character and an attribute name. LISTAGG joins
          // these names per pipe, for example "Kanalart, Material". Each LIKE test then takes that
          // attribute from mv_grafik_haltungen or mv_grafik_leitungen instead of the imported
          // value. This count becomes the first returned element.
          var anzahlHals = cmd.ExecuteNonQuery();

          // Zero results when every plant is excluded: either an inspection with the same number,
          // date and mapped direction already exists, or t_si_imp_uebernahme marks the plant
          // 'nein'. Both remaining statements are then skipped, so no conditions are added and the
          // import run keeps its previous uebernahmedatum.
          if( anzahlHals == 0)
            return ( 0, 0);

          // Inserts the condition rows of every target inspection belonging to the selected
          // plants, found through ins.id_anlage, which holds the staging plant id. A row in
          // t_si_imp_isy_korrektur_code replaces code and both characterisations by splitting on
          // whitespace. "ABC X Y" gives code ABC, characterisation 1 X and characterisation 2 Y.
          // "ABC" alone keeps ABC and leaves both characterisations NULL. The timecode and the
          // running number are converted to text for their target columns.
          cmd.CommandText =
            $@"
INSERT INTO 
  t_si_haltungszustaende 
( id_haltungsinspektion,
  hz001_station,
  hz002_kode,
  hz003_quantifizierung1,
  hz004_quantifizierung2,
  hz005_streckenschaden,
  hz006_position_von,
  hz007_position_nach,
  hz008_videozaehlerstand,
  hz009_bildname,
  hz011_verbindung,
  hz014_charakterisierung1,
  hz015_charakterisierung2,
  hz900_quantifizierung1_text,
  hz901_quantifizierung2_text,
  hz902_streckenschaden_lfdnr,
  hz903_grundabbruch,
  hz904_verfahrensanierung,
  hz905_fotospeichermedium,
  hz906_fotonummer,
  hz999_bemerkung, 
  hz908_inspektionsrichtung ) 

WITH referenzen AS 
(
  SELECT 
    COALESCE(cv.schluessel, isy.schluessel) AS ergebnisschluessel, 
    isy.thema, 
    isy.schluessel
  FROM 
    {this.Kundenkuerzel}_fachschalen_para.t_kanal_referenz_cvkanal cv LEFT JOIN {this.Kundenkuerzel}_fachschalen_para.t_kanal_zuordnung_isybau_kanal zu 
                                                                 ON   zu.id_ref_cvkanal = cv.id_guid 
                                                                 FULL JOIN {this.Kundenkuerzel}_fachschalen_para.t_kanal_referenz_isybau_2017 isy
                                                                 ON   isy.id_guid = zu.id_ref_isybau 
)

SELECT 
  ins.id_guid, 
  z.station, 
  CASE 
    WHEN korr.code IS NULL 
    THEN z.inspektionskode
    ELSE REGEXP_REPLACE(korr.code, '^(\w+)(\s.*)', '\1')
  END, 
  z.quantifizierung1numerisch, 
  z.quantifizierung2numerisch, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Streckenschaden' 
      AND schluessel = z.streckenschaden
  ) AS streckenschaden, 
  z.positionvon, 
  z.positionbis, 
  CAST(z.timecode AS VARCHAR2(4000)), 
  z.fotodatei, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Verbindung' 
      AND schluessel = z.verbindung
  ) AS verbindung, 
  CASE 
    WHEN korr.code IS NULL 
    THEN z.charakterisierung1
    ELSE CASE 
           WHEN REGEXP_LIKE(korr.code, '^\w+\s\w+')
           THEN REGEXP_REPLACE(korr.code, '^(\w+\s)(\w+)(.*)', '\2')
         END 
  END, 
  CASE 
    WHEN korr.code IS NULL 
    THEN z.charakterisierung2
    ELSE CASE 
           WHEN REGEXP_LIKE(korr.code, '^\w+\s\w+\s\w+')
           THEN REGEXP_REPLACE(korr.code, '^(\w+\s\w+\s)(\w+)$', '\2')
         END 
  END, 
  z.quantifizierung1text, 
  z.quantifizierung2text, 
  TO_CHAR(z.streckenschadenlfdnr), 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Grund für einen Inspektionsabruch bei Kanälen und Leitungen' 
      AND schluessel = z.grundabbruch
  ) AS grundabbruch, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Sanierungsverfahren bei punkteller Reparatur einer Rohrleitung' 
      AND schluessel = z.verfahrensanierung
  ) AS verfahrensanierung, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Foto-Speichermedium' 
      AND schluessel = z.fotospeichermedium
  ) AS fotospeichermedium, 
  z.fotonummer, 
  z.kommentar, 
  (
    SELECT 
      ergebnisschluessel 
    FROM 
      referenzen 
    WHERE 
          thema = 'Inspektionsrichtung' 
      AND schluessel = r.inspektionsrichtung
  ) AS inspektionsrichtung 
FROM 
  t_si_haltungsinspektionen ins JOIN t_si_imp_isy_anlagen l 
                                ON   ins.id_anlage = l.id_guid 
                                JOIN t_si_imp_isy_rohrltg r 
                                ON   l.id_guid = r.id_inspizierte_abwtech_anlag 
                                JOIN t_si_imp_isy_zustand z 
                                ON   r.id_guid = z.id_optinspektion_rohrleitung 
                                LEFT JOIN t_si_imp_isy_korrektur_code korr 
                                ON        z.id_guid = korr.id_zustand 
WHERE 
      l.id_guid IN ( { anlagenIds.Item1} )
  AND NOT EXISTS ( 
                  SELECT
                    1 
                  FROM 
                    t_si_haltungszustaende ziel 
                  WHERE 
                        ins.id_guid = ziel.id_haltungsinspektion 
                    AND z.station = ziel.hz001_station 
                    AND COALESCE(korr.code, TRIM(z.inspektionskode || ' ' || z.charakterisierung1 || ' ' || z.charakterisierung2)) = TRIM(ziel.hz002_kode || ' ' || hz014_charakterisierung1 || ' ' || hz015_charakterisierung2)
                    AND COALESCE(z.timecode, -999) = TO_NUMBER(COALESCE(ziel.hz008_videozaehlerstand, '-999')) 
                 ) ";
          // Skips rows already stored for the same inspection, station, code text and video
          // counter. The code text is compared as one trimmed string: code ABC with both
          // characterisations NULL becomes ABC on both sides, because Oracle treats NULL as empty
          // in concatenation. A missing timecode or counter is matched as -999. Stored counters
          // must be numeric text for TO_NUMBER to succeed. This count becomes the second returned
          // element.
          var anzahlZust = cmd.ExecuteNonQuery();

          // Untersuchungsdatensatz als übernommen markieren.
          cmd.CommandText = $@"
UPDATE 
  t_si_imp_einspielungen 
SET 
  uebernahmedatum = :{anlagenIds.Item2.Length} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_si_imp_isy_auftraege auf JOIN t_si_imp_isy_anlagen anl 
                                       ON   auf.id_guid = anl.id_auftrag 
          WHERE 
                t_si_imp_einspielungen.id_guid = auf.id_import_untersuchung 
            AND anl.id_guid IN ( { anlagenIds.Item1} ) 
         )";

          // The UPDATE stamps today's date, without time of day, as uebernahmedatum on every
          // import run that owns an order of a selected plant. The bind name is a colon followed
          // by the number of IN-list parameters, for example :3 when Item2 holds three. That is
          // the same placeholder written into the UPDATE text.
          cmd.Parameters.Add( new OracleParameter( $":{anlagenIds.Item2.Length}", DateTime.Today) {OracleDbType = OracleDbType.Date});

          // The date parameter was added last but its placeholder comes first in the text, so
          // positional binding would pair it with the first IN-list value; name binding pairs each
          // parameter with its own placeholder.
          cmd.BindByName = true;

          // The number of updated import runs is not used; a run with no matching order simply
          // keeps its date.
          cmd.ExecuteNonQuery();

          // First element: inspections inserted by the first statement; second: conditions
          // inserted by the second. The UPDATE count is not part of the result.
          return ( anzahlHals, anzahlZust);
        }
        finally
        {
          // Hands all parameters of this command, the IN-list ones and the date, to
          // EntsorgeParameter before the using block disposes the command.
          EntsorgeParameter(cmd.Parameters);
        }
      }
    }
    #endregion
    #region Methoden
    /// <summary>
    /// Builds the command cache: one OracleCommand per record kind, each with its INSERT text and
    /// typed parameters created once, so later inserts only set values. Runs from the first
    /// GibInsertParametersatz call. The Add order in each region below is the argument order
    /// callers must follow.
    /// </summary>
    private void LegeInsertCommandsAn()
    {
      // Assigning the dictionary first marks the cache as built for the null check in
      // GibInsertParametersatz.
      this._commands = new Dictionary<InsertCommandArt, OracleCommand>();
      // This list fixes which eleven kinds are cached; looking up any kind not listed throws
      // KeyNotFoundException from the dictionary indexer in both public insert methods.
      foreach( var art in new List<InsertCommandArt>{InsertCommandArt.ImportUntersuchung, InsertCommandArt.Auftrag,
        InsertCommandArt.InspizierteAbwassertechnischeAnlage, InsertCommandArt.OptischeInspektionRohrleitung, 
        InsertCommandArt.OptischeInspektionKnoten, InsertCommandArt.Dichtheitspruefung, 
        InsertCommandArt.WeitereDichtheitspruefungsObjekte, 
        InsertCommandArt.InspektionsdatenZustandRohrleitung, 
        InsertCommandArt.InspektionsdatenZustandKnoten, InsertCommandArt.Film, 
        InsertCommandArt.FilmObjekte})
      {
        // Each kind gets its own command because the tables and parameter sets differ; every
        // command stays empty until its region below sets connection, text and parameters.
        this._commands.Add(art, new OracleCommand());
      }
      #region InsertCommands (Anlegen des Datenmodells)
      #region Insert ImportUntersuchung
      // Insert ImportUntersuchung
      var cmd = this._commands[InsertCommandArt.ImportUntersuchung];
      // Every cached insert uses the inherited connection, the same one the transfer statements
      // and the transaction started in ErzeugeImportdatensatz use.
      cmd.Connection = this._verbindung;
      // One row per import run. Its id_guid is what orders reference through
      // id_import_untersuchung, and the transfer's UPDATE later sets uebernahmedatum on this table
      // through that link.
      cmd.CommandText = @"
INSERT INTO t_si_imp_einspielungen 
  ( id_guid, nummer, einspielungsdatum, dateiname, xmldatei, herkunft, anzahl_objekte, eingespielt_von, sha1hash ) 
VALUES 
  ( :id_guid, :nummer, :einspielungsdatum, :dateiname, :xmldatei, :herkunft, :anzahl_objekte, :eingespielt_von, :sha1hash ) ";
      // Nine arguments, positions 0 to 8 in this Add order, with the id first. The XML content at
      // position 4 is a CLOB, so the whole file is not limited to VARCHAR2 size.
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":nummer", OracleDbType.Int64);
      cmd.Parameters.Add( ":einspielungsdatum", OracleDbType.Date);
      cmd.Parameters.Add( ":dateiname", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":xmldatei", OracleDbType.Clob);
      cmd.Parameters.Add( ":herkunft", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":anzahl_objekte", OracleDbType.Int64);
      cmd.Parameters.Add( ":eingespielt_von", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":sha1hash", OracleDbType.Varchar2);
      // With name binding each value reaches the placeholder of the same name, so placeholder
      // order in the text and Add order may differ; argument positions still follow the Add order.
      cmd.BindByName = true;
      #endregion
      #region Insert Auftrag
      // ------------------------------------------------------------------------
      // Insert Auftrag
      cmd = this._commands[InsertCommandArt.Auftrag];
      // Fills the order command; its id_guid is what plant rows reference through id_auftrag.
      cmd.Connection = this._verbindung;
      // The transfer reads auftragsbezeichnung, auftragsnummer, kodiersystem and auftragnehmer
      // from this table for each inspection.
      cmd.CommandText = @"
INSERT INTO t_si_imp_isy_auftraege 
  ( id_guid, id_import_untersuchung, auftragsbezeichnung, auftragsnummer, auftragskennung, auftragsdatum,
    auftragsart, inspektionsort, inspektionszweck, kodiersystem, auftragnehmer, systemname, version, inspektionsdatumende ) 
VALUES 
  ( :id_guid, :id_import_untersuchung, :auftragsbezeichnung, :auftragsnummer, :auftragskennung, :auftragsdatum,
    :auftragsart, :inspektionsort, :inspektionszweck, :kodiersystem, :auftragnehmer, :systemname, :version, :inspektionsdatumende ) ";
      // Fourteen arguments in this Add order; auftragskennung is the only Int32, and auftragsdatum
      // and inspektionsdatumende are dates.
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":id_import_untersuchung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":auftragsbezeichnung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":auftragsnummer", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":auftragskennung", OracleDbType.Int32);
      cmd.Parameters.Add( ":auftragsdatum", OracleDbType.Date);
      cmd.Parameters.Add( ":auftragsart", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":inspektionsort", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":inspektionszweck", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":kodiersystem", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":auftragnehmer", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":systemname", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":version", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":inspektionsdatumende", OracleDbType.Date);
      cmd.BindByName = true;
      #endregion
      #region Insert InspizierteAbwassertechnischeAnlage
      // ------------------------------------------------------------------------
      // Insert InspizierteAbwassertechnischeAnlage
      cmd = this._commands[InsertCommandArt.InspizierteAbwassertechnischeAnlage];
      // Fills the plant command; its id_guid is the value matched against the transfer's IN list,
      // and id_auftrag links it to its order.
      cmd.Connection = this._verbindung;
      // The transfer takes objektbezeichnung, anlagentyp and the oi_ inspection fields from here;
      // oi_inspektionsverfahren feeds either the method or, under the customer flag, the purpose.
      cmd.CommandText = @"
INSERT INTO t_si_imp_isy_anlagen 
  ( id_guid, id_auftrag, objektbezeichnung, anlagentyp, lage_strassenschluessel, lage_strassenname, lage_ortsteilschluessel, 
    lage_ortsteilname, oi_inspektionsdatum, oi_inspektionsverfahren, oi_name_untersucher, oi_uhrzeit, oi_wetter, oi_temperatur, 
    oi_reinigung, oi_wasserhaltung, oi_videospeichermedium, oi_videoablagereferenz, oi_bemerkung) 
VALUES 
  ( :id_guid, :id_auftrag, :objektbezeichnung, :anlagentyp, :lage_strassenschluessel, :lage_strassenname, :lage_ortsteilschluessel, 
    :lage_ortsteilname, :oi_inspektionsdatum, :oi_inspektionsverfahren, :oi_name_untersucher, :oi_uhrzeit, :oi_wetter, :oi_temperatur, 
    :oi_reinigung, :oi_wasserhaltung, :oi_videospeichermedium, :oi_videoablagereferenz, :oi_bemerkung) ";
      // Nineteen arguments; both location keys are Int32, oi_temperatur is Int16, and oi_uhrzeit
      // is text rather than a time type.
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":id_auftrag", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":objektbezeichnung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":anlagentyp", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":lage_strassenschluessel", OracleDbType.Int32);
      cmd.Parameters.Add( ":lage_strassenname", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":lage_ortsteilschluessel", OracleDbType.Int32);
      cmd.Parameters.Add( ":lage_ortsteilname", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":oi_inspektionsdatum", OracleDbType.Date);
      cmd.Parameters.Add( ":oi_inspektionsverfahren", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":oi_name_untersucher", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":oi_uhrzeit", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":oi_wetter", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":oi_temperatur", OracleDbType.Int16);
      cmd.Parameters.Add( ":oi_reinigung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":oi_wasserhaltung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":oi_videospeichermedium", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":oi_videoablagereferenz", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":oi_bemerkung", OracleDbType.Varchar2);
      cmd.BindByName = true;
      #endregion
      #region Insert OptischeInspektionRohrleitung
      // ------------------------------------------------------------------------
      // Insert OptischeInspektionRohrleitung
      cmd = this._commands[InsertCommandArt.OptischeInspektionRohrleitung];
      // Fills the pipe inspection command; id_inspizierte_abwtech_anlag links it to the plant, and
      // its id_guid is referenced by condition rows.
      cmd.Connection = this._verbindung;
      // The transfer reads direction, reference point, inspection kind, node and profile data,
      // material and the automatic class from this table.
      cmd.CommandText = @"
INSERT INTO t_si_imp_isy_rohrltg 
  ( id_guid, id_inspizierte_abwtech_anlag, rohrleitungstyp, inspektionsrichtung, bezugspunktlage, inspektionslaenge,
    inspektionsart, artvideoreferenz, gd_knotenzulauf, gd_knotenzulauftyp, gd_knotenablauf, gd_knotenablauftyp,
    gd_herkunftprofilmasse, gd_profilhoehe, gd_profilbreite, gd_profilart, gd_herkunftmaterial, gd_material, gd_innenschutz,
    gd_regeleinzelrohrlaenge, gd_artauskleidung, gd_kanalart, gd_anschlussdaten_objektbez, gd_anschlussdaten_kantentyp,
    gd_anschlussdaten_entfernung, gd_anschlussdaten_anschlussart, gd_anschlussdaten_fixierung, gd_anschlussdaten_kommentar,
    bewertung_bewertungsverfahren, bewertung_bewertungsdatum, bewertung_massgebender_schaden, bewertung_massgebende_quantifi,
    bewertung_zahlvorlaeufig, bewertung_zusatzpunkte, bewertung_zahlendgueltig, bewertung_klasseautomatisch, bewertung_klassemanuell ) 
VALUES 
  ( :id_guid, :id_inspizierte_abwtech_anlag, :rohrleitungstyp, :inspektionsrichtung, :bezugspunktlage, :inspektionslaenge,
    :inspektionsart, :artvideoreferenz, :gd_knotenzulauf, :gd_knotenzulauftyp, :gd_knotenablauf, :gd_knotenablauftyp,
    :gd_herkunftprofilmasse, :gd_profilhoehe, :gd_profilbreite, :gd_profilart, :gd_herkunftmaterial, :gd_material, :gd_innenschutz,
    :gd_regeleinzelrohrlaenge, :gd_artauskleidung, :gd_kanalart, :gd_anschlussdaten_objektbez, :gd_anschlussdaten_kantentyp,
    :gd_anschlussdaten_entfernung, :gd_anschlussdaten_anschlussart, :gd_anschlussdaten_fixierung, :gd_anschlussdaten_kommentar,
    :bewertung_bewertungsverfahren, :bewertung_bewertungsdatum, :bewertung_massgebender_schaden, :bewertung_massgebende_quantifi,
    :bewertung_zahlvorlaeufig, :bewertung_zusatzpunkte, :bewertung_zahlendgueltig, :bewertung_klasseautomatisch, :bewertung_klassemanuell ) ";
      // Thirty-seven arguments; lengths and distances are Double, profile height and width Int32,
      // and the assessment numbers Int16.
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":id_inspizierte_abwtech_anlag", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":rohrleitungstyp", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":inspektionsrichtung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bezugspunktlage", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":inspektionslaenge", OracleDbType.Double);
      cmd.Parameters.Add( ":inspektionsart", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":artvideoreferenz", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_knotenzulauf", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_knotenzulauftyp", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_knotenablauf", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_knotenablauftyp", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_herkunftprofilmasse", OracleDbType.Varchar2);
      // Profile height and width stored here are replaced during transfer by master data when the
      // pipe carries the matching correction attribute.
      cmd.Parameters.Add( ":gd_profilhoehe", OracleDbType.Int32);
      cmd.Parameters.Add( ":gd_profilbreite", OracleDbType.Int32);
      cmd.Parameters.Add( ":gd_profilart", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_herkunftmaterial", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_material", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_innenschutz", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_regeleinzelrohrlaenge", OracleDbType.Double);
      cmd.Parameters.Add( ":gd_artauskleidung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_kanalart", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_anschlussdaten_objektbez", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_anschlussdaten_kantentyp", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_anschlussdaten_entfernung", OracleDbType.Double);
      cmd.Parameters.Add( ":gd_anschlussdaten_anschlussart", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_anschlussdaten_fixierung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_anschlussdaten_kommentar", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bewertung_bewertungsverfahren", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bewertung_bewertungsdatum", OracleDbType.Date);
      cmd.Parameters.Add( ":bewertung_massgebender_schaden", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bewertung_massgebende_quantifi", OracleDbType.Double);
      cmd.Parameters.Add( ":bewertung_zahlvorlaeufig", OracleDbType.Int16);
      cmd.Parameters.Add( ":bewertung_zusatzpunkte", OracleDbType.Int16);
      cmd.Parameters.Add( ":bewertung_zahlendgueltig", OracleDbType.Int16);
      cmd.Parameters.Add( ":bewertung_klasseautomatisch", OracleDbType.Int16);
      cmd.Parameters.Add( ":bewertung_klassemanuell", OracleDbType.Int16);
      cmd.BindByName = true;
      #endregion
      #region Insert OptischeInspektionKnoten
      // ------------------------------------------------------------------------
      // Insert OptischeInspektionKnoten
      cmd = this._commands[InsertCommandArt.OptischeInspektionKnoten];
      // Fills the node inspection command, linked to the plant through
      // id_inspizierte_abwtech_anlag like the pipe row; the transfer statements in this class do
      // not read this table.
      cmd.Connection = this._verbindung;
      cmd.CommandText = @"
INSERT INTO t_si_imp_isy_knoten 
  ( id_guid, id_inspizierte_abwtech_anlag, bezugspunkt_vertikal, bezugspunkt_horizontal, artvideoreferenz, 
    gd_innenschutz, gd_artauskleidung,
    bewertung_bewertungsverfahren, bewertung_bewertungsdatum, bewertung_massgebender_schaden, bewertung_massgebende_quantifi,
    bewertung_zahlvorlaeufig, bewertung_zusatzpunkte, bewertung_zahlendgueltig, bewertung_klasseautomatisch, bewertung_klassemanuell ) 
VALUES 
  ( :id_guid, :id_inspizierte_abwtech_anlag, :bezugspunkt_vertikal, :bezugspunkt_horizontal, :artvideoreferenz, 
    :gd_innenschutz, :gd_artauskleidung,
    :bewertung_bewertungsverfahren, :bewertung_bewertungsdatum, :bewertung_massgebender_schaden, :bewertung_massgebende_quantifi,
    :bewertung_zahlvorlaeufig, :bewertung_zusatzpunkte, :bewertung_zahlendgueltig, :bewertung_klasseautomatisch, :bewertung_klassemanuell ) ";
      // Sixteen arguments; the last nine, the bewertung_ block, have the same names and types as
      // the last nine of the pipe command.
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":id_inspizierte_abwtech_anlag", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bezugspunkt_vertikal", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bezugspunkt_horizontal", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":artvideoreferenz", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_innenschutz", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":gd_artauskleidung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bewertung_bewertungsverfahren", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bewertung_bewertungsdatum", OracleDbType.Date);
      cmd.Parameters.Add( ":bewertung_massgebender_schaden", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bewertung_massgebende_quantifi", OracleDbType.Double);
      cmd.Parameters.Add( ":bewertung_zahlvorlaeufig", OracleDbType.Int16);
      cmd.Parameters.Add( ":bewertung_zusatzpunkte", OracleDbType.Int16);
      cmd.Parameters.Add( ":bewertung_zahlendgueltig", OracleDbType.Int16);
      cmd.Parameters.Add( ":bewertung_klasseautomatisch", OracleDbType.Int16);
      cmd.Parameters.Add( ":bewertung_klassemanuell", OracleDbType.Int16);
      cmd.BindByName = true;
      #endregion
      #region Insert Dichtheitspruefung
      // ------------------------------------------------------------------------
      // Insert Dichtheitspruefung
      cmd = this._commands[InsertCommandArt.Dichtheitspruefung];
      // Fills the leak test command, linked to the plant; its id_guid is what extra test objects
      // reference through id_dichtheitspruefung.
      cmd.Connection = this._verbindung;
      cmd.CommandText = @"
INSERT INTO t_si_imp_isy_dhpruef 
  ( id_guid, id_inspizierte_abwtech_anlag, pruefgrund, pruefvorschrift, pruefdatum, geraetefuehrer, pruefverfahren,
    pruefumfang, pruefergebnis, prueflaenge, deltap_zuldeltap, deltap_vorhdeltap, deltav_zulv, deltav_vorhv ) 
VALUES 
  ( :id_guid, :id_inspizierte_abwtech_anlag, :pruefgrund, :pruefvorschrift, :pruefdatum, :geraetefuehrer, :pruefverfahren,
    :pruefumfang, :pruefergebnis, :prueflaenge, :deltap_zuldeltap, :deltap_vorhdeltap, :deltav_zulv, :deltav_vorhv ) ";
      // Fourteen arguments; test length and the four delta values are Double, and the test date is
      // a Date.
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":id_inspizierte_abwtech_anlag", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":pruefgrund", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":pruefvorschrift", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":pruefdatum", OracleDbType.Date);
      cmd.Parameters.Add( ":geraetefuehrer", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":pruefverfahren", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":pruefumfang", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":pruefergebnis", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":prueflaenge", OracleDbType.Double);
      cmd.Parameters.Add( ":deltap_zuldeltap", OracleDbType.Double);
      cmd.Parameters.Add( ":deltap_vorhdeltap", OracleDbType.Double);
      cmd.Parameters.Add( ":deltav_zulv", OracleDbType.Double);
      cmd.Parameters.Add( ":deltav_vorhv", OracleDbType.Double);
      cmd.BindByName = true;
      #endregion
      #region Insert WeitereDichtheitspruefungsObjekte
      // ------------------------------------------------------------------------
      // Insert WeitereDichtheitspruefungsObjekte
      cmd = this._commands[InsertCommandArt.WeitereDichtheitspruefungsObjekte];
      // Fills the command for further objects of a leak test, the child rows of the previous kind.
      cmd.Connection = this._verbindung;
      cmd.CommandText = @"
INSERT INTO t_si_imp_isy_dhobjekte 
  ( id_guid, id_dichtheitspruefung, objektbezeichnung, typ ) 
VALUES 
  ( :id_guid, :id_dichtheitspruefung, :objektbezeichnung, :typ ) ";
      // Four arguments, all text: the row id, the parent test id, the object designation and its
      // type.
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":id_dichtheitspruefung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":objektbezeichnung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":typ", OracleDbType.Varchar2);
      cmd.BindByName = true;
      #endregion
      #region Insert InspektionsdatenZustandRohrleitung
      // ------------------------------------------------------------------------
      // Insert InspektionsdatenZustandRohrleitung
      cmd = this._commands[InsertCommandArt.InspektionsdatenZustandRohrleitung];
      // Fills the pipe condition command; id_optinspektion_rohrleitung links each row to its pipe
      // inspection, which the second transfer statement joins on.
      cmd.Connection = this._verbindung;
      // The transfer copies station, code, characterisations, quantifications, positions,
      // timecode, photo data and comment from this table, translating several fields through
      // referenzen.
      cmd.CommandText = @"
INSERT INTO t_si_imp_isy_zustand 
  ( id_guid, id_optinspektion_rohrleitung, station, timecode, frame, videozaehler, parameter, inspektionskode, charakterisierung1,
    charakterisierung2, verbindung, quantifizierung1numerisch, quantifizierung1text, quantifizierung2numerisch, quantifizierung2text,
    streckenschaden, streckenschadenlfdnr, positionvon, positionbis, grundabbruch, bezeichnungsanierung, bakzustandsanierung,
    balzustandsanierung, qzustandsanierung, verfahrensanierung, fotodatei, fotospeichermedium, fotonummer, kommentar, klass_dichtheit_skdvauto,
    klass_dichtheit_skdvmanu, klass_dichtheit_szdvauto, klass_dichtheit_szdeauto, klass_dichtheit_skdeauto, klass_standsich_sksvauto,
    klass_standsich_sksvmanu, klass_standsich_szsvauto, klass_standsich_szseauto, klass_standsich_skseauto, klass_betriebssich_skbvauto,
    klass_betriebssich_skbvmanu, klass_betriebssich_szbvauto, klass_betriebssich_szbeauto, klass_betriebssich_skbeauto, maxszeauto,
    maxskeauto, gruppe, bdbzustandleitung, bcamaterial, bdezulaufdrainage ) 
VALUES 
  ( :id_guid, :id_optinspektion_rohrleitung, :station, :timecode, :frame, :videozaehler, :parameter, :inspektionskode, :charakterisierung1,
    :charakterisierung2, :verbindung, :quantifizierung1numerisch, :quantifizierung1text, :quantifizierung2numerisch, :quantifizierung2text,
    :streckenschaden, :streckenschadenlfdnr, :positionvon, :positionbis, :grundabbruch, :bezeichnungsanierung, :bakzustandsanierung,
    :balzustandsanierung, :qzustandsanierung, :verfahrensanierung, :fotodatei, :fotospeichermedium, :fotonummer, :kommentar, :klass_dichtheit_skdvauto,
    :klass_dichtheit_skdvmanu, :klass_dichtheit_szdvauto, :klass_dichtheit_szdeauto, :klass_dichtheit_skdeauto, :klass_standsich_sksvauto,
    :klass_standsich_sksvmanu, :klass_standsich_szsvauto, :klass_standsich_szseauto, :klass_standsich_skseauto, :klass_betriebssich_skbvauto,
    :klass_betriebssich_skbvmanu, :klass_betriebssich_szbvauto, :klass_betriebssich_szbeauto, :klass_betriebssich_skbeauto, :maxszeauto,
    :maxskeauto, :gruppe, :bdbzustandleitung, :bcamaterial, :bdezulaufdrainage ) ";
      // Fifty arguments in this Add order, the longest list; a value placed one position off would
      // land in a column of a different type.
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":id_optinspektion_rohrleitung", OracleDbType.Varchar2);
      // Station is Double and is compared with hz001_station in the transfer's duplicate check, so
      // the stored value must equal the stored target station exactly.
      cmd.Parameters.Add( ":station", OracleDbType.Double);
      // Timecode is stored as a number; the transfer casts it to text for hz008_videozaehlerstand
      // and compares it back through TO_NUMBER.
      cmd.Parameters.Add( ":timecode", OracleDbType.Int32);
      cmd.Parameters.Add( ":frame", OracleDbType.Int64);
      cmd.Parameters.Add( ":videozaehler", OracleDbType.Int32);
      cmd.Parameters.Add( ":parameter", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":inspektionskode", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":charakterisierung1", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":charakterisierung2", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":verbindung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":quantifizierung1numerisch", OracleDbType.Double);
      cmd.Parameters.Add( ":quantifizierung1text", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":quantifizierung2numerisch", OracleDbType.Double);
      cmd.Parameters.Add( ":quantifizierung2text", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":streckenschaden", OracleDbType.Varchar2);
      // The running number is Int16 here and becomes text in the target through TO_CHAR.
      cmd.Parameters.Add( ":streckenschadenlfdnr", OracleDbType.Int16);
      cmd.Parameters.Add( ":positionvon", OracleDbType.Int16);
      cmd.Parameters.Add( ":positionbis", OracleDbType.Int16);
      cmd.Parameters.Add( ":grundabbruch", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bezeichnungsanierung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bakzustandsanierung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":balzustandsanierung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":qzustandsanierung", OracleDbType.Int16);
      cmd.Parameters.Add( ":verfahrensanierung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":fotodatei", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":fotospeichermedium", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":fotonummer", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":kommentar", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":klass_dichtheit_skdvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_dichtheit_skdvmanu", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_dichtheit_szdvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_dichtheit_szdeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_dichtheit_skdeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_standsich_sksvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_standsich_sksvmanu", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_standsich_szsvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_standsich_szseauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_standsich_skseauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_betriebssich_skbvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_betriebssich_skbvmanu", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_betriebssich_szbvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_betriebssich_szbeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_betriebssich_skbeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":maxszeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":maxskeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":gruppe", OracleDbType.Int16);
      cmd.Parameters.Add( ":bdbzustandleitung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bcamaterial", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":bdezulaufdrainage", OracleDbType.Varchar2);
      // Name binding again lets the fifty placeholders appear in any order within the text.
      cmd.BindByName = true;
      #endregion
      #region Insert InspektionsdatenZustandKnoten
      // ------------------------------------------------------------------------
      // Insert InspektionsdatenZustandKnoten
      cmd = this._commands[InsertCommandArt.InspektionsdatenZustandKnoten];
      // Fills the node condition command, keyed by id_optinspektion_knoten; it has index_,
      // vertikale_lage and schachtbereich instead of station, d-prefixed renovation columns, and
      // no grundabbruch.
      cmd.Connection = this._verbindung;
      cmd.CommandText = @"
INSERT INTO t_si_imp_isy_zustand_knoten 
  ( id_guid, id_optinspektion_knoten, index_, vertikale_lage, timecode, frame, videozaehler, parameter, inspektionskode, charakterisierung1,
    charakterisierung2, verbindung, quantifizierung1numerisch, quantifizierung1text, quantifizierung2numerisch, quantifizierung2text,
    streckenschaden, streckenschadenlfdnr, schachtbereich, positionvon, positionbis, bezeichnungsanierung, dakzustandsanierung,
    dalzustandsanierung, qzustandsanierung, verfahrensanierung, fotodatei, fotospeichermedium, fotonummer, kommentar, klass_dichtheit_skdvauto,
    klass_dichtheit_skdvmanu, klass_dichtheit_szdvauto, klass_dichtheit_szdeauto, klass_dichtheit_skdeauto, klass_standsich_sksvauto,
    klass_standsich_sksvmanu, klass_standsich_szsvauto, klass_standsich_szseauto, klass_standsich_skseauto, klass_betriebssich_skbvauto,
    klass_betriebssich_skbvmanu, klass_betriebssich_szbvauto, klass_betriebssich_szbeauto, klass_betriebssich_skbeauto, maxszeauto,
    maxskeauto, gruppe, ddezulaufdrainage ) 
VALUES 
  ( :id_guid, :id_optinspektion_knoten, :index_, :vertikale_lage, :timecode, :frame, :videozaehler, :parameter, :inspektionskode, :charakterisierung1,
    :charakterisierung2, :verbindung, :quantifizierung1numerisch, :quantifizierung1text, :quantifizierung2numerisch, :quantifizierung2text,
    :streckenschaden, :streckenschadenlfdnr, :schachtbereich, :positionvon, :positionbis, :bezeichnungsanierung, :dakzustandsanierung,
    :dalzustandsanierung, :qzustandsanierung, :verfahrensanierung, :fotodatei, :fotospeichermedium, :fotonummer, :kommentar, :klass_dichtheit_skdvauto,
    :klass_dichtheit_skdvmanu, :klass_dichtheit_szdvauto, :klass_dichtheit_szdeauto, :klass_dichtheit_skdeauto, :klass_standsich_sksvauto,
    :klass_standsich_sksvmanu, :klass_standsich_szsvauto, :klass_standsich_szseauto, :klass_standsich_skseauto, :klass_betriebssich_skbvauto,
    :klass_betriebssich_skbvmanu, :klass_betriebssich_szbvauto, :klass_betriebssich_szbeauto, :klass_betriebssich_skbeauto, :maxszeauto,
    :maxskeauto, :gruppe, :ddezulaufdrainage ) ";
      // Forty-nine arguments in this Add order; the classification block matches the pipe
      // condition command name for name and type for type.
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":id_optinspektion_knoten", OracleDbType.Varchar2);
      // index_ is an Int32 position value used in place of the Double station of pipe conditions.
      cmd.Parameters.Add( ":index_", OracleDbType.Int32);
      cmd.Parameters.Add( ":vertikale_lage", OracleDbType.Double);
      cmd.Parameters.Add( ":timecode", OracleDbType.Int32);
      cmd.Parameters.Add( ":frame", OracleDbType.Int64);
      cmd.Parameters.Add( ":videozaehler", OracleDbType.Int32);
      cmd.Parameters.Add( ":parameter", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":inspektionskode", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":charakterisierung1", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":charakterisierung2", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":verbindung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":quantifizierung1numerisch", OracleDbType.Double);
      cmd.Parameters.Add( ":quantifizierung1text", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":quantifizierung2numerisch", OracleDbType.Double);
      cmd.Parameters.Add( ":quantifizierung2text", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":streckenschaden", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":streckenschadenlfdnr", OracleDbType.Int16);
      cmd.Parameters.Add( ":schachtbereich", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":positionvon", OracleDbType.Int16);
      cmd.Parameters.Add( ":positionbis", OracleDbType.Int16);
      cmd.Parameters.Add( ":bezeichnungsanierung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":dakzustandsanierung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":dalzustandsanierung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":qzustandsanierung", OracleDbType.Int16);
      cmd.Parameters.Add( ":verfahrensanierung", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":fotodatei", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":fotospeichermedium", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":fotonummer", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":kommentar", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":klass_dichtheit_skdvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_dichtheit_skdvmanu", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_dichtheit_szdvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_dichtheit_szdeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_dichtheit_skdeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_standsich_sksvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_standsich_sksvmanu", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_standsich_szsvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_standsich_szseauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_standsich_skseauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_betriebssich_skbvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_betriebssich_skbvmanu", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_betriebssich_szbvauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_betriebssich_szbeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":klass_betriebssich_skbeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":maxszeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":maxskeauto", OracleDbType.Int16);
      cmd.Parameters.Add( ":gruppe", OracleDbType.Int16);
      cmd.Parameters.Add( ":ddezulaufdrainage", OracleDbType.Varchar2);
      cmd.BindByName = true;
      #endregion
      #region Insert Film
      // Insert Film
      cmd = this._commands[InsertCommandArt.Film];
      // Fills the film command, tied to an order through id_auftrag; frame rate, start and end are
      // Int32.
      cmd.Connection = this._verbindung;
      cmd.CommandText = @"
INSERT INTO t_si_imp_isy_filme 
  ( id_guid, id_auftrag, filmname, filmpfad, filmpfad_ist_absolut, videoablagereferenz, frame_fps, frame_start, frame_ende ) 
VALUES 
  ( :id_guid, :id_auftrag, :filmname, :filmpfad, :filmpfad_ist_absolut, :videoablagereferenz, :frame_fps, :frame_start, :frame_ende )  ";
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":id_auftrag", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":filmname", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":filmpfad", OracleDbType.Varchar2);
      // The absolute-path indicator is passed as a 16-bit integer, not as a boolean type.
      cmd.Parameters.Add( ":filmpfad_ist_absolut", OracleDbType.Int16);
      cmd.Parameters.Add( ":videoablagereferenz", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":frame_fps", OracleDbType.Int32);
      cmd.Parameters.Add( ":frame_start", OracleDbType.Int32);
      cmd.Parameters.Add( ":frame_ende", OracleDbType.Int32);
      cmd.BindByName = true;
      #endregion
      #region Insert FilmObjekte
      // Insert FilmObjekte
      cmd = this._commands[InsertCommandArt.FilmObjekte];
      // Fills the link command that pairs a film with an inspected plant; three text arguments:
      // row id, film id and plant id.
      cmd.Connection = this._verbindung;
      cmd.CommandText = @"
INSERT INTO t_si_imp_isy_filme_filmobjekte 
  ( id_guid, id_film, id_inspizierte_abwtech_anlag ) 
VALUES 
  ( :id_guid, :id_film, :id_inspizierte_abwtech_anlag )  ";
      cmd.Parameters.Add( ":id_guid", OracleDbType.Varchar2);  // 1
      cmd.Parameters.Add( ":id_film", OracleDbType.Varchar2);
      cmd.Parameters.Add( ":id_inspizierte_abwtech_anlag", OracleDbType.Varchar2);
      // Last kind configured; from here on every kind in the list above has a ready command that
      // callers fill through GibInsertParametersatz and ErzeugeImportdatensatz.
      cmd.BindByName = true;
      #endregion
      #endregion
    }
    #endregion
  }
}
