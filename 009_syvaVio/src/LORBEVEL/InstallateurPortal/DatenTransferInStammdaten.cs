/*
 * Copies one grid registration from the installer-portal raw tables into the master-data tables of
 * an Oracle schema, and uses a named global mutex to keep concurrent runs apart.
 * UebertrageRohdatenInStammdaten opens two sessions with the same connection string. The main
 * session holds a transaction with a savepoint for all transfer statements. The second session
 * runs without a transaction, so its log rows and its placeholder feed-in row outlive a rollback.
 * Consumer registrations are merged into one of three device tables, while feeder registrations
 * update a feed-in row and re-insert its storage, generator and PV module rows. Results come back
 * through AusStatus, LetzteEinspeisungsId and IdAusInstallateurportal.
 */
namespace syvaVio.LORBEVEL.InstallateurPortal
{
    // Standardektionen
    using System;
    using System.Collections.Generic;
    // Für ADOModell
    using System.Data;
    using System.Data.Common;
    // Für die Rohdatenübertragung
    using Oracle.ManagedDataAccess.Client;
    using System.Threading;

    /// <summary>
    /// Überträgt die Rohdaten aus dem Installateurportal in die Stammdaten in CARLA Auskunft.
    /// 
    /// Voraussetzungen sind ein schon aufgesetzter DB-Benutzer und Standardwerte in den Stammdaten
    /// </summary>
    public class DatenTransferInStammdaten : IDisposable
    {
        /*
         * SQLs zum Insert der Rohdaten:
         */
        private const string sqlIstAnlageZuUebernehmen = @"
SELECT
  state,
  gridregistrationtype, 
  powergenerationsource
FROM
  t_installateurportal_gridregistration neu
WHERE
      id_guid = :id_guid
  AND datum_uebernahme_in_stammdaten IS NULL
  AND NOT EXISTS (  /* Diese Anlage wurde mit einer höheren Version schon einmal übernommen */
                  SELECT
                    1
                  FROM
                    t_installateurportal_gridregistration
                  WHERE
                        datum_uebernahme_in_stammdaten IS NOT NULL
                    AND neu.id = id
                    AND neu.version < version
                 ) ";

        /// <summary>
        /// Inserts a placeholder feed-in row whose einspeisungs_id is one more than the largest
        /// leading digit run among existing ids, where ids without leading digits count as 0.
        /// Example: existing ids '17', '23A' and 'X5' read as 17, 23 and 0, so the new row gets 24.
        /// The row carries only the generated id_guid, which is later used to read the new number
        /// back and to fill the row through sqlUpdateAnlage.
        /// </summary>
        private const string sqlDummyDatensatzEinfuegen = @"
INSERT INTO t_strom_einspeisungen_komplett
  (einspeisungs_id, id_guid)
SELECT
  MAX(TO_NUMBER(COALESCE(REGEXP_SUBSTR(einspeisungs_id, '^\d+'), '0'))) + 1, 
  :id_guid
FROM
  t_strom_einspeisungen_komplett ";

        /// <summary>
        /// Fills the feed-in row named by :einspeisungs_id in one multi-column update from the
        /// portal views and the registration row. The subquery keeps only Feeder and PlugInProducer
        /// registrations that are not yet transferred, and it must return at most one row,
        /// otherwise Oracle raises an error. adress_zusatzinfo is built only when the address has
        /// no lorbevel_adress_id, for example '12345 Musterdorf; Hauptweg 7a; Flurstück 88'. NULL
        /// parts drop out because Oracle concatenation treats NULL as empty. em_regelung70 becomes
        /// '1' for feedInReduction70, '0' for noReduction and NULL for anything else.
        /// </summary>
        private const string sqlUpdateAnlage = @"
UPDATE
  t_strom_einspeisungen_komplett
SET
  (
    id_gridregistration,
    id_installateurportal,
    energieart,
    lorbevel_adress_id,
    adress_zusatzinfo,
    plz,
    gebaeudetyp,
    gebaeudenutzung,
    anzahl_wohnungen,
    kunde_firma,
    kunde_anrede,
    kunde_vorname,
    kunde_nachname,
    kunde_kontakt_email,
    kunde_kontakt_mobilfunk,
    kunde_kontakt_festnetz,
    kunde_plz,
    kunde_gemeinde,
    kunde_strasse,
    kunde_hausnummer_mit_zusatz,
    messkonzept,
    speicherkonzept,
    mastr_nummer,
    datum_inbetriebnahme,
    status_aus_installateurportal,
    em_regelung70,
    fre_lorbevel_nr,
    bemerkung,
    herkunft,
    entstehungsdatum_datensatz
  ) = 
  (
    SELECT
      ao.id_gridregistration, 
      gr.id AS id_installateurportal,
      ao.energieart, 
      ao.lorbevel_adress_id,
      CASE
        WHEN ao.lorbevel_adress_id IS NULL
        THEN ao.plz || ' ' || ao.gemeinde || '; ' || ao.strasse || CASE
                                                                     WHEN ao.hausnummer IS NOT NULL
                                                                     THEN ' ' || ao.hausnummer || ao.hausnummerzusatz
                                                                   END || CASE 
                                                                            WHEN ao.flurstuecksnummer IS NOT NULL
                                                                            THEN '; Flurstück ' || ao.flurstuecksnummer
                                                                          END
      END AS adress_zusatzinfo,
      ao.plz, 
      ao.gebaeudetyp, 
      ao.gebaeudenutzung, 
      ao.anzahl_wohnungen,
      ku.kunde_firma, 
      ku.kunde_anrede, 
      ku.kunde_vorname, 
      ku.kunde_nachname, 
      ku.kunde_kontakt_email, 
      ku.kunde_kontakt_mobilfunk, 
      ku.kunde_kontakt_festnetz, 
      TRIM(ku.kunde_plz) AS kunde_plz, 
      ku.kunde_gemeinde, 
      ku.kunde_strasse, 
      TRIM(ku.kunde_hausnummer || ku.kunde_hausnummerzusatz) AS kunde_hausnummer_mit_zusatz,
      mc.name AS messkonzept, 
      sc.name AS speicherkonzept, 
      gr.mastrnumber AS mastr_nummer,
      gr.placeinservice AS datum_inbetriebnahme,
      gr.state AS status_aus_installateurportal,
      CASE
        WHEN gr.feedinmanagementinfo = 'feedInReduction70'
        THEN '1'
        WHEN gr.feedinmanagementinfo = 'noReduction'
        THEN '0'
      END AS em_regelung70,
      CASE
        WHEN gr.feedinmanagementinfo = 'electronicRippleControlReceiverWithProgramming'
        THEN 'Rundsteuerempfänger gewünscht, Nummer bitte nachtragen'
      END AS fre_lorbevel_nr,
      gr.kommentar AS bemerkung,
      'automatische Übernahme aus dem Installateursportal' AS herkunft,
      SYSDATE AS entstehungsdatum_datensatz
    FROM
      v_installateurportal_anschlussobjekt ao JOIN v_installateurportal_kunde ku
                                              ON   ao.id_gridregistration = ku.id_gridregistration
                                              JOIN t_installateurportal_gridregistration gr
                                              ON   ao.id_gridregistration = gr.id_guid
                                              LEFT JOIN t_installateurportal_meteringconcept mc
                                              ON        gr.id_meteringconcept = mc.id_guid
                                              LEFT JOIN t_installateurportal_document dc
                                              ON        mc.id_imagedocument = dc.id_guid
                                              LEFT JOIN t_installateurportal_meteringconcept sc
                                              ON        gr.id_storageconcept = sc.id_guid
                                              LEFT JOIN t_installateurportal_document dcs
                                              ON        sc.id_imagedocument = dcs.id_guid
    WHERE
          ao.gridregistrationtype IN ('Feeder', 'PlugInProducer')
      AND ao.datum_uebernahme_in_stammdaten IS NULL 
      AND ao.id_gridregistration = :id_gridregistration
  )
WHERE
  einspeisungs_id = :einspeisungs_id ";

        /// <summary>
        ///  // DELETE Stammdatenstrukturen wegen DELETE-Trigger
        /// </summary>
        private const string sqlDeleteAnlageAbhaengigkeiten = @"
BEGIN

  DELETE FROM 
    t_strom_einspeisungen_erzeugungseinheiten
  WHERE
    id_anlage = (
                  SELECT
                    id_guid
                  FROM
                    t_strom_einspeisungen_komplett
                  WHERE
                    einspeisungs_id = :einspeisungs_id
                ) ;

  DELETE FROM 
    t_strom_einspeisungen_pvmodule
  WHERE
    id_anlage = (
                  SELECT
                    id_guid
                  FROM
                    t_strom_einspeisungen_komplett
                  WHERE
                    einspeisungs_id = :einspeisungs_id
                ) ;

  DELETE FROM 
    t_strom_einspeisungen_anlagen_speicher
  WHERE
    id_anlage = (
                  SELECT
                    id_guid
                  FROM
                    t_strom_einspeisungen_komplett
                  WHERE
                    einspeisungs_id = :einspeisungs_id
                ) ;

END; ";


        /// <summary>
        /// Reads einspeisungs_id back for a given id_guid; it runs right after the placeholder
        /// insert to learn the number the database computed there.
        /// </summary>
        private const string sqlGibEinspeisungsIdZuGuid = @"
SELECT
  einspeisungs_id
FROM
  t_strom_einspeisungen_komplett
WHERE
  id_guid = :id_guid ";

        /// <summary>
        /// Maps the registration guid to the numeric portal id. All versions of a registration
        /// share this id, which the eligibility query and the feed-in lookup rely on.
        /// </summary>
        private const string sqlGibInstallateurportalIdZuGuid = @"
SELECT
  id
FROM
  t_installateurportal_gridregistration
WHERE
  id_guid = :id_guid ";

        /// <summary>
        /// Finds an existing feed-in row by numeric portal id. A hit means an earlier version of
        /// this registration was already transferred, so its einspeisungs_id and id_guid are reused
        /// instead of inserting a placeholder.
        /// </summary>
        private const string sqlGibEinspeisungsIdZuInstallateurportalId = @"
SELECT
  einspeisungs_id, 
  id_guid
FROM
  t_strom_einspeisungen_komplett
WHERE
  id_installateurportal = :id ";

        /// <summary>
        /// Lists the registration's storage rows whose transfer date is still NULL, so rows stamped
        /// by sqlSpeicherUebernommenMarkieren in an earlier run are skipped.
        /// </summary>
        private const string sqlAbfrageSpeicher = @"
SELECT
  id_guid
FROM
  t_installateurportal_storage
WHERE
      datum_uebernahme_in_stammdaten IS NULL 
  AND id_gridregistration = :id_gridregistration ";

        /// <summary>
        /// Copies one portal storage row into the master storage table under the freshly generated
        /// :id_guid_neu. TREAT(jsontext AS JSON) lets Oracle dot notation read maStRNumberStorage
        /// from the registration's JSON text. The LEFT JOIN to the feed-in table supplies
        /// lorbevel_adress_id, so this must run after sqlUpdateAnlage has set id_gridregistration
        /// on that row. A storage row that already has a transfer date yields no row and inserts
        /// nothing.
        /// </summary>
        private const string sqlInsertSpeicher = @"
INSERT INTO t_strom_einspeisungen_speicher
( 
  id_guid, id_storage, anzahl, hersteller, speicherkapazitaet_nutzbar, ac_gekoppelt, dc_gekoppelt, mastr_nummer,
  wechselstrom, drehstrom, netzersatzbetrieb, allpolige_trennung_inselbetrieb, na_schutz_vorhanden, lorbevel_adress_id
)
WITH json AS 
(
  SELECT
    TREAT (jsontext AS JSON) AS js, 
    id_guid
  FROM
    t_installateurportal_gridregistration
)

SELECT
  :id_guid_neu,
  st.id_guid, 
  st.anzahl,
  st.manufacturer, 
  st.usablecapacity,
  st.accoupling, 
  st.dccoupling,
  json.js.gridRegistration.maStRNumberStorage AS maStRNumberStorage,
  st.alternatingcurrent,
  st.rotarycurrent,
  st.networkreplaceservice, 
  st.disconnectionbyisolatedoperation, 
  st.networkanddeviceprotection,
  ek.lorbevel_adress_id
FROM
  t_installateurportal_storage st LEFT JOIN t_strom_einspeisungen_komplett ek
                                  ON        st.id_gridregistration = ek.id_gridregistration
                                  LEFT JOIN json
                                  ON        st.id_gridregistration = json.id_guid
WHERE
      st.datum_uebernahme_in_stammdaten IS NULL 
  AND st.id_gridregistration = :id_gridregistration
  AND st.id_guid = :id_guid ";

        /// <summary>
        /// Links the feed-in row, through its id_guid as id_anlage, to one newly inserted storage
        /// row; it runs once per storage in the loop of the transfer method.
        /// </summary>
        private const string sqlInsertAnlagenSpeicher = @"
INSERT INTO t_strom_einspeisungen_anlagen_speicher
( id_anlage, id_speicher )
VALUES
  (:id_anlage, :id_speicher) ";

        /// <summary>
        /// Copies every producer row of the registration in one statement. anzahl_phasen takes the
        /// first digit run of phases, so '3-phasig' gives 3. The AC active power is spread over the
        /// connected phases. With acactivepowermax 10, 'L1' puts 10 on L1, 'L1L3' puts 5 on L1 and
        /// on L3, and 'L1L2L3' puts 3.33 on each phase. A phase not named, or any other spelling
        /// such as 'L2L1', leaves that column NULL.
        /// </summary>
        private const string sqlInsertErzeugungseinheiten = @"
INSERT INTO t_strom_einspeisungen_erzeugungseinheiten
( 
  id_anlage, id_producer, anzahl, hersteller, typ, anzahl_phasen, 
  angeschlossene_phasen, ac_wirkleistung_max, ac_scheinleistung_max, mastr_nummer, 
  leistung_installiert_l1, leistung_installiert_l2, leistung_installiert_l3
)
WITH json AS 
(
  SELECT
    TREAT (jsontext AS JSON) AS js, 
    id_guid
  FROM
    t_installateurportal_gridregistration
)

SELECT
  :id_anlage, 
  pr.id_guid, 
  pr.anzahl, 
  pr.manufacturer, 
  pr.devicetypename, 
  TO_NUMBER(REGEXP_SUBSTR(pr.phases, '\d+')) AS anzahl_phasen, 
  pr.connectedphases, 
  pr.acactivepowermax, 
  pr.acapparentpowermax,
  json.js.gridRegistration.maStRNumberProducer AS maStRNumberProducer,
  CASE pr.connectedphases
    WHEN 'L1'
    THEN pr.acactivepowermax
    WHEN 'L1L2'
    THEN ROUND(pr.acactivepowermax / 2, 2)
    WHEN 'L1L3'
    THEN ROUND(pr.acactivepowermax / 2, 2)
    WHEN 'L1L2L3'
    THEN ROUND(pr.acactivepowermax / 3, 2)
  END AS leistung_installiert_l1,
  CASE pr.connectedphases
    WHEN 'L2'
    THEN pr.acactivepowermax
    WHEN 'L1L2'
    THEN ROUND(pr.acactivepowermax / 2, 2)
    WHEN 'L2L3'
    THEN ROUND(pr.acactivepowermax / 2, 2)
    WHEN 'L1L2L3'
    THEN ROUND(pr.acactivepowermax / 3, 2)
  END AS leistung_installiert_l2,
  CASE pr.connectedphases
    WHEN 'L3'
    THEN pr.acactivepowermax
    WHEN 'L1L3'
    THEN ROUND(pr.acactivepowermax / 2, 2)
    WHEN 'L2L3'
    THEN ROUND(pr.acactivepowermax / 2, 2)
    WHEN 'L1L2L3'
    THEN ROUND(pr.acactivepowermax / 3, 2)
  END AS leistung_installiert_l3
FROM
  t_installateurportal_producer pr LEFT JOIN json
                                   ON        pr.id_gridregistration = json.id_guid
WHERE
  pr.id_gridregistration = :id_gridregistration ";

        /// <summary>
        /// Copies all PV module rows of the registration onto the feed-in row. There is no transfer
        /// date here, so only the earlier delete of the old child rows keeps a repeated transfer
        /// from adding the same modules twice.
        /// </summary>
        private const string sqlInsertPvAnlagen = @"
INSERT INTO t_strom_einspeisungen_pvmodule
( 
  id_anlage, id_pvmodule, anzahl, 
  typ, einzelleistung_modul_watt
)
SELECT
  :id_anlage, 
  id_guid, 
  anzahl, 
  typ, 
  modulepowerwatt
FROM
  t_installateurportal_pvmodule
WHERE
  id_gridregistration = :id_gridregistration ";

        /// <summary>
        /// Stamps one storage row with SYSDATE, after which sqlAbfrageSpeicher and
        /// sqlInsertSpeicher no longer select it.
        /// </summary>
        private const string sqlSpeicherUebernommenMarkieren = @"
UPDATE 
  t_installateurportal_storage
SET
  datum_uebernahme_in_stammdaten = SYSDATE
WHERE
  id_guid = :id_guid ";

        /// <summary>
        /// Stamps the registration with SYSDATE. After that, sqlIstAnlageZuUebernehmen and the
        /// device MERGE sources no longer select it, because they filter on this column being NULL.
        /// </summary>
        private const string sqlNetzanmeldungUebernommenMarkieren = @"
UPDATE 
  t_installateurportal_gridregistration
SET
  datum_uebernahme_in_stammdaten = sysdate
WHERE
  id_guid = :id_guid ";

        /// <summary>
        /// Log row with the status text, the registration guid and the guid used as anlage. It runs
        /// on the second session and is therefore committed regardless of what happens to the main
        /// transaction.
        /// </summary>
        private const string sqlProtokoll = @"
INSERT INTO t_installateurportal_uebernahmeprotokoll
  (status, id_gridregistration, id_anlage)
VALUES
  (:status, :id_gridregistration, :id_anlage) ";

        /*
         * Mutex zum Synchronisieren von Transaktionen: Entweder wird dieses 
         * Programm ohnehin immer nur als einzelner Prozess laufen (und der Mutex 
         * ist grundsätzlich nicht notwendig), oder man muss das ResultSet zwischen-
         * speichern.
         */
        private Mutex _mutex;

        /*
         * 
         * Datenbankzugriff
         * 
         */
        private DbProviderFactory _factory;

        /// <summary>
        /// Provider factory that creates the main connection; when it is left null, the transfer
        /// looks up the Oracle managed provider by invariant name. The created connection is cast
        /// to OracleConnection, so any factory set here must produce Oracle connections.
        /// </summary>
        public DbProviderFactory Factory
        {
            get { return _factory; }
            set { _factory = value; }
        }

        /// <summary>
        /// Value placed into SERVICE_NAME of the connect descriptor. It is read at each transfer
        /// call, so a change applies to the next call.
        /// </summary>
        private string _oracleServiceName = "stammdb";

        public string OracleServiceName
        {
            get { return _oracleServiceName; }
            set { _oracleServiceName = value; }
        }

        /// <summary>
        /// Value placed into HOST of the connect descriptor; the port is fixed at 1521 in the
        /// descriptor itself.
        /// </summary>
        private string _oracleHost = "oradb.example";

        public string OracleHost
        {
            get { return _oracleHost; }
            set { _oracleHost = value; }
        }

        /// <summary>
        /// Zugriff auf die Connection der DB
        /// </summary>
        private DbConnection _connection;


        /// <summary>
        /// Gibt an, welche EinspeisungsId zuletzt bearbeitet wurde.
        /// 
        /// Zum Beispiel für Rückmeldung im Webservice "Installateursportal"
        /// bzw. bei dem Protokoll.
        /// </summary>
        public string LetzteEinspeisungsId { get; private set; }

        /// <summary>
        /// Gibt an, welche Id der Netzanmeldung im Installateurportal zuletzt bearbeitet wurde.
        /// </summary>
        public int IdAusInstallateurportal { get; private set; }

        /// <summary>
        /// Zugriff auf die Connection der DB alias DB-Protokoll-Ausgabe-Connection
        /// </summary>
        private OracleCommand _protokollCommand;

        /// <summary>
        /// Gibt an, welche Message für welche Anschlussnutzung ausgegeben werden soll.
        /// 
        /// Im Falle von Erfolg wird ok zurückgegeben
        /// </summary>
        public string AusStatus { get; private set; } = "Unbekannter Fehler";

        /// <summary>
        /// Setzt die Rohdaten, die vorher manuell mit INSERT gesetzt worden sein müssen
        /// in die Strukturen in den Stammdaten und befüllt dann die bereits vorhandenen 
        /// Rohdatenstrukturen so, dass bei Verfügbarkeit der Rohdatenstrukturen neue Werte
        /// von Nutzeroberflächen abgefragt werden können.
        /// </summary>
        public void UebertrageRohdatenInStammdaten(string idGridregistration)
        {
            // Runs the whole transfer for one registration guid. The steps go in order: look up
            // the portal id, check eligibility, dispatch on the type, then either merge a consumer
            // device or take the feed-in path. The feed-in path finds or creates the feed-in row,
            // clears its children, updates it, inserts storage, producers and PV modules, and
            // marks the registration. Results come out through AusStatus, LetzteEinspeisungsId and
            // IdAusInstallateurportal, and the inner finally writes a log row once the inner try
            // is reached.
            if (string.IsNullOrEmpty(idGridregistration))
            {
                AusStatus = "'idGridregistration' wurde nicht übergeben!";
                // An empty string throws the same exception as null. Nothing is logged here
                // because no connection or mutex exists yet.
                throw new ArgumentNullException("idGridregistration", "idGridregistration darf nicht leer sein!");
            }

            // Starts out assuming ownership. It becomes false when creating the mutex fails or the
            // wait times out, and the release at the end is then skipped.
            bool mutexUebernommen = true;

            try
            {
                // With initiallyOwned true, the process that creates the named mutex owns it at
                // once, and the out flag reports whether this happened. The Global prefix makes
                // the name shared by all sessions on the machine.
                _mutex = new Mutex(true, "Global\\Installateurportal.DatentransferInStammdaten", out bool uebernommen);
                if (!uebernommen)
                {
                    // If the other holder does not release within 5000 ms, the transfer still
                    // proceeds without the mutex; WaitOne returns false and only the final release
                    // is skipped.
                    mutexUebernommen = _mutex.WaitOne(5000);        // Warte 5 Sekunden, dann traue dem anderen Prozess nicht mehr
                }
            }
            catch
            {
                // Any exception while creating or waiting for the mutex is swallowed, and
                // processing continues without ownership.
                mutexUebernommen = false;
            }

            try
            {
                if (_factory == null)
                {
                    // Looks up the provider by its invariant name, which requires it to be
                    // registered with DbProviderFactories.
                    _factory = DbProviderFactories.GetFactory("Oracle.ManagedDataAccess.Client");
                }
                DbConnectionStringBuilder builder = _factory.CreateConnectionStringBuilder();
                // Builds an Oracle connect descriptor for TCP port 1521 from OracleHost and
                // OracleServiceName, so both properties must be set before the call when their
                // defaults do not fit.
                builder.Add("Data Source", "(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=" + _oracleHost + ")(PORT=1521))(CONNECT_DATA=(SERVICE_NAME=" + _oracleServiceName + ")))");
                builder.Add("User Id", "stammdaten_user");
                builder.Add("Password", "<password>");

                _connection = _factory.CreateConnection();

                // Clone yields a second OracleConnection. Both connections receive the connection
                // string explicitly and are opened as two independent sessions. Statements on the
                // second session run outside any transaction and are committed as they execute,
                // which is what lets log rows and the placeholder insert survive a rollback on
                // _connection.
                using (OracleConnection bkConnection = ((OracleConnection)_connection).Clone() as OracleConnection)
                {
                    _connection.ConnectionString = builder.ConnectionString;
                    _connection.Open();

                    bkConnection.ConnectionString = builder.ConnectionString;
                    bkConnection.Open();

                    /*
                     * Protokollausgabe zu Protokolleinträgen.
                     * Das kommt bewusst ohne Transaktionstoken aus, man will ja auch Fehler 
                     * in Transaktionen bekommen, die nachher ein Rollback ausführen!
                     */
                    _protokollCommand = bkConnection.CreateCommand();
                    // The log command is kept in a field so that the finally block and the commit
                    // handler below can both reuse it; only its status value changes between uses.
                    _protokollCommand.CommandText = sqlProtokoll;
                    _protokollCommand.BindByName = true;
                    // All three log values are bound as strings; id_anlage receives the
                    // 32-character guid.
                    string[] paramsProtokoll =
                    {
                        "status", "id_gridregistration", "id_anlage"
                    };
                    foreach (string param in paramsProtokoll)
                    {
                        _protokollCommand.Parameters.Add(new OracleParameter(param, OracleDbType.Varchar2));
                    }

                    // The statements run on _connection from here on belong to this transaction.
                    // It is committed after a consumer merge or at the end of the feed-in path,
                    // and on errors it is rolled back either fully or to the savepoint.
                    using (OracleTransaction transactionStart = _connection.BeginTransaction() as OracleTransaction)
                    {
                        // All commands are created up front and disposed together when this block
                        // ends. Only the placeholder command lives on the second session; all
                        // others run inside the transaction.
                        using (OracleCommand bkCommandDummyMitId = bkConnection.CreateCommand())
                        using (OracleCommand commandUpdateAnlage = (OracleCommand)_connection.CreateCommand())
                        using (OracleCommand command = (OracleCommand)_connection.CreateCommand())
                        using (OracleCommand commandGibInstallateurportalIdZuGuid = (OracleCommand)_connection.CreateCommand())
                        using(OracleCommand command2 = (OracleCommand)_connection.CreateCommand())
                        using (OracleCommand command3 = (OracleCommand)_connection.CreateCommand())
                        {
                            /* Transaktionstoken auf Dummy-Datensatz für RelatedKeyHandling anlegen */
                            string guid = Guid.NewGuid().ToString().Replace("-", string.Empty);

                            /* Dummy-Datensatz einfügen, wenn für die Aktualisierung ein Schlüssel fehlt */
                            bkCommandDummyMitId.BindByName = true;
                            bkCommandDummyMitId.CommandText = sqlDummyDatensatzEinfuegen;
                            // The guid, 32 hex characters without hyphens, identifies the
                            // placeholder row if one is inserted. The log's id_anlage keeps this
                            // value even when an existing feed-in row's id_guid is reused later.
                            bkCommandDummyMitId.Parameters.Add("id_guid", guid);
                            /*
                             * Dummy-Datensatz in Stammdaten anlegen (ID vom alten Dummy aufhängen)
                             */
                            LetzteEinspeisungsId = string.Empty;    // Für Protokollierung: Leeren
                            // Starts as 'ok', and every early exit below overwrites it, so it
                            // stays 'ok' only when a consumer merge or the feed-in path completes.
                            AusStatus = "ok";            // Für Protokollierung ok
                            string savepointName = "sp_" + guid;
                            // The savepoint is named after the guid. The general catch rolls back
                            // to it, which undoes every statement of this attempt on _connection
                            // but leaves the transaction open for the commit further down.
                            transactionStart.Save(savepointName);

                            // The registration and anlage values of the log are fixed now; the
                            // status is filled in the finally block or by a catch.
                            _protokollCommand.Parameters["id_gridregistration"].Value = idGridregistration;
                            _protokollCommand.Parameters["id_anlage"].Value = guid;
                            // Set to true only after the placeholder insert on the second session
                            // has run. In that case the catch must delete the row itself, because
                            // the savepoint rollback does not reach the other session.
                            bool weitermachenNachInsert = false;
                            // Marks that a catch has already stored status plus stack trace, so
                            // the finally block does not overwrite it with the plain status.
                            bool statusGesetzt = false;
                            try
                            {
                                commandGibInstallateurportalIdZuGuid.BindByName = true;
                                commandGibInstallateurportalIdZuGuid.CommandText = sqlGibInstallateurportalIdZuGuid;
                                commandGibInstallateurportalIdZuGuid.Parameters.Add("id_guid",OracleDbType.Varchar2);
                                commandGibInstallateurportalIdZuGuid.Parameters["id_guid"].Value = idGridregistration;

                                // A missing row ends the attempt with only a status. The finally
                                // still writes the log, and the return skips the commit below.
                                using (OracleDataReader dataReader = commandGibInstallateurportalIdZuGuid.ExecuteReader())
                                {
                                    if (dataReader.HasRows)
                                    {
                                        dataReader.Read();
                                        // The numeric id is shared by all versions of the
                                        // registration and is used further down to find a feed-in
                                        // row transferred earlier; GetInt32 needs it to fit the
                                        // Int32 range.
                                        IdAusInstallateurportal = dataReader.GetInt32(dataReader.GetOrdinal("id"));
                                    }
                                    else
                                    {
                                        AusStatus = "Anlage nicht übernommen - konnte ID aus Installateurportal nicht ermitteln";
                                        return;
                                    }
                                }

                                #region Ermittle Einspeisungsart der Anlage                                
                                // Checken, ob Anlage je  als Einhaus-/Zweihausstruktur hinterlegt ist
                                using (OracleCommand commandIstAnlageZuUebernehmen = (OracleCommand)_connection.CreateCommand())
                                {
                                    commandIstAnlageZuUebernehmen.BindByName = true;
                                    // Returns the registration only if it has no transfer date and
                                    // no other row with the same numeric id and a higher version
                                    // has been transferred. Example: with version 3 of id 42
                                    // already transferred, a pending version 2 of id 42 yields no
                                    // row and is not taken over, while a pending version 4 is
                                    // taken over.
                                    commandIstAnlageZuUebernehmen.CommandText = sqlIstAnlageZuUebernehmen;
                                    commandIstAnlageZuUebernehmen.Parameters.Add("id_guid", OracleDbType.Varchar2);
                                    commandIstAnlageZuUebernehmen.Parameters["id_guid"].Value = idGridregistration;

                                    using (OracleDataReader dataReader = commandIstAnlageZuUebernehmen.ExecuteReader())
                                    {
                                        // DataReader sollte Datensätze haben
                                        if (!dataReader.HasRows)
                                        {
                                            // One message covers all three reasons the query can
                                            // come back empty.
                                            AusStatus = @"
GridRegistration nicht vorhanden, wurde bereits übernommen oder ist kleinere Version als bereits vorhanden. Wird nicht übernommen.".TrimStart();
                                            return;
                                        }

                                        dataReader.Read();

                                        // Dann ist der Status relevant
                                        string status = dataReader.GetString(dataReader.GetOrdinal("state"));
                                        // TryParse is called without ignoreCase, so the state text
                                        // must match a member name exactly. A numeric text such as
                                        // '3' is also accepted and mapped by value. A NULL state
                                        // makes GetString throw, and the general catch handles
                                        // that.
                                        if (!Enum.TryParse(status, out InstallateurportalStatus instStatus))
                                        {
                                            // The unparsed text goes into the status so the log
                                            // shows the value that failed.
                                            AusStatus = "Konnte Status \"" + status + "\" aus Installateurportal nicht wandeln. Wird nicht übernommen.";
                                            return;
                                        }

                                        // Status = None ist uninteressant, den brauchen wir nicht in Stammdaten übertragen
                                        if (instStatus == InstallateurportalStatus.None)
                                        {
                                            // A registration in state None is logged and skipped,
                                            // and no master data is written.
                                            AusStatus = "Status \"" + status + "\" wird nicht übernommen.";
                                            return;
                                        }

                                        // Und dann die Gridregistration-Type:
                                        string gridRegistrationTypeStr = dataReader.GetString(dataReader.GetOrdinal("gridregistrationtype"));
                                        // Consumer types are tried first. The texts EHeating,
                                        // Charger and Misc match the gridregistrationtype filters
                                        // of the three MERGE statements and the table suffixes
                                        // used for reading back.
                                        if (Enum.TryParse(gridRegistrationTypeStr, out Verbrauchsgeraet verbrauchsgeraet))
                                        {
                                            // Fehlerbehandlung hier, weil kein Rollback und Bearbeitung hier ganz abbrechen
                                            try
                                            {
                                                // Hier Verbrauchergeräte behandeln.
                                                UebernimmVerbrauchsgeraet(idGridregistration, verbrauchsgeraet);
                                                // The consumer path commits the whole transaction
                                                // itself before the output values are read. The
                                                // commit block at the end of the method is never
                                                // reached on this path.
                                                transactionStart.Commit();

                                                // und die Ausgabeparameter "lebensfähig" machen (wie unten: LetzteEinspeisungsid)
                                                SetzeAusgabeparameterBeiVerbrauchsgeraet(idGridregistration, verbrauchsgeraet);
                                            }
                                            catch(Exception ex)
                                            {
                                                // Any failure of the merge or of the read-back ends
                                                // here. The entire transaction is rolled back, not
                                                // just to the savepoint, and the status with stack
                                                // trace is logged by the finally block.
                                                AusStatus = $@"
Fehler bei der Übernahme von Verbrauchsgerät mit Id {IdAusInstallateurportal}: {ex.Message}".TrimStart();
                                                _protokollCommand.Parameters["status"].Value = AusStatus + "\n" + ex.StackTrace;
                                                statusGesetzt = true;
                                                transactionStart?.Rollback();
                                            }

                                            // The return happens inside the try, so the finally
                                            // block still writes the log row.
                                            return;

                                        }

                                        // Past this point the type text must name an Einspeiser
                                        // member; any other text is logged and skipped.
                                        if (!Enum.TryParse(gridRegistrationTypeStr, out Einspeiser einspeiserArt))
                                        {
                                            AusStatus = "Einspeisertyp \"" + gridRegistrationTypeStr + "\" unbekannt. Wird nicht übernommen.";
                                            return;
                                        }

                                        EnergiequellenArt energiequellenArt = EnergiequellenArt.None;
                                        // A NULL source leaves energiequellenArt at None. An
                                        // unparseable text also ends as None, because TryParse
                                        // sets the default value on failure.
                                        if (!dataReader.IsDBNull(dataReader.GetOrdinal("powergenerationsource")))   // Nicht bei den Einhäusern, aber sonst
                                        {
                                            Enum.TryParse(dataReader.GetString(dataReader.GetOrdinal("powergenerationsource")), out energiequellenArt);
                                        }

                                        // Only Feeder needs a known energy source; PlugInProducer
                                        // passes with None.
                                        if (einspeiserArt == Einspeiser.Feeder && energiequellenArt == EnergiequellenArt.None)
                                        {
                                            AusStatus = $@"
GridRegistrationType = {einspeiserArt} aber PowerGenerationSource ist unbekannt. Wird nicht übernommen.".TrimStart();
                                            return;
                                        }
                                    }
                                }
                                #endregion

                                #region GUID ermitteln oder anlegen
                                // Checken, ob Anlage schon als Einhaus-/Zweihausstruktur hinterlegt ist
                                command2.BindByName = true;
                                command2.CommandText = sqlGibEinspeisungsIdZuInstallateurportalId;
                                command2.Parameters.Add("id", OracleDbType.Int32);
                                command2.Parameters["id"].Value = IdAusInstallateurportal;

                                // Stays null when no feed-in row exists yet, which sends the flow
                                // into the placeholder branch below.
                                string einspeisungsId = null;
                                // If several feed-in rows share the portal id, only the first one
                                // read is used.
                                using (OracleDataReader dataReader = command2.ExecuteReader() as OracleDataReader)
                                {
                                    if (dataReader.HasRows)
                                    {
                                        dataReader.Read();
                                        einspeisungsId = dataReader.GetString(dataReader.GetOrdinal("einspeisungs_id"));
                                        // Reusing the stored id_guid makes the update, the child
                                        // inserts and the storage links attach to the existing
                                        // feed-in row instead of to the new guid.
                                        guid = dataReader.GetString(dataReader.GetOrdinal("id_guid"));
                                    }
                                }

                                // Wenn noch nicht im Stammdatenschema vorhanden, dann die Datensätze dafür bereitstellen
                                if (string.IsNullOrEmpty(einspeisungsId))
                                {
                                    /* 
                                     * Dummy-Datensatz in Stammdaten anlegen (ID vom alten Dummy aufhängen)
                                     */
                                    bkCommandDummyMitId.ExecuteNonQuery();  // COMMIT folgt gleich
                                    weitermachenNachInsert = true;     // Wenn dieser Insert bereits gemacht wurde, dann wieder wegwerfen bei der Exception
                                    // command3 runs on _connection yet can see the placeholder
                                    // row, because the second session has already committed it.
                                    // Example: if the insert computed 24, LetzteEinspeisungsId
                                    // becomes '24'.
                                    command3.BindByName = true;
                                    command3.CommandText = sqlGibEinspeisungsIdZuGuid;
                                    command3.Parameters.Add("id_guid", OracleDbType.Varchar2);
                                    command3.Parameters["id_guid"].Value = guid;

                                    LetzteEinspeisungsId = command3.ExecuteScalar().ToString();
                                }
                                else
                                {
                                    // For a feed-in row that already exists, its generator, PV
                                    // module and storage-link rows are deleted inside the
                                    // transaction before being re-inserted below, so a repeated
                                    // transfer replaces them. The storage rows themselves stay,
                                    // and a savepoint rollback brings the deleted rows back.
                                    using (OracleCommand bkCommandDeleteAnlageAbhaengigkeiten = (OracleCommand)_connection.CreateCommand())
                                    {
                                        // The block deletes from three child tables, each keyed by
                                        // the id_guid of the feed-in row found through
                                        // :einspeisungs_id. Binding by name lets one parameter
                                        // fill all three occurrences.
                                        bkCommandDeleteAnlageAbhaengigkeiten.CommandText = sqlDeleteAnlageAbhaengigkeiten;
                                        bkCommandDeleteAnlageAbhaengigkeiten.BindByName = true;
                                        bkCommandDeleteAnlageAbhaengigkeiten.Parameters.Add("einspeisungs_id", einspeisungsId);
                                        bkCommandDeleteAnlageAbhaengigkeiten.ExecuteNonQuery();
                                    }

                                    // The existing id becomes the reported id. No placeholder is
                                    // inserted on this branch, so weitermachenNachInsert stays
                                    // false.
                                    LetzteEinspeisungsId = einspeisungsId;
                                }
                                #endregion

                                #region Extrahiere Daten aus Installateurportal-Rohdaten und übertrage in Stammdaten
                                // Erheblich angenehmer, auf JSON-Datentypen zugreifen zu können. :D

                                // Anlage übernehmen in Stammdaten
                                // Wichtige Update- bzw. Insert-Parameter
                                commandUpdateAnlage.BindByName = true;
                                // Only :id_gridregistration and :einspeisungs_id occur in the
                                // statement text; the values are bound by name.
                                commandUpdateAnlage.CommandText = sqlUpdateAnlage;
                                commandUpdateAnlage.Parameters.Add("id_gridregistration", OracleDbType.Varchar2);
                                commandUpdateAnlage.Parameters.Add("id_guid", OracleDbType.Varchar2);
                                commandUpdateAnlage.Parameters.Add("einspeisungs_id", OracleDbType.Varchar2);
                                commandUpdateAnlage.Parameters["id_gridregistration"].Value = idGridregistration;
                                commandUpdateAnlage.Parameters["id_guid"].Value = guid;
                                commandUpdateAnlage.Parameters["einspeisungs_id"].Value = LetzteEinspeisungsId;

                                // The count covers the rows matched by einspeisungs_id in the
                                // outer WHERE. The subquery's filters decide the column values,
                                // not whether the row is counted.
                                if (commandUpdateAnlage.ExecuteNonQuery() == 0)
                                {
                                    // Returns before any child rows are written; the finally
                                    // writes the log, and the commit below is skipped.
                                    AusStatus = "Nichts zu schreiben";
                                    // Protokoll wird sowieso immer über "finally" geschrieben.
                                    return;
                                }

                                /*
                                 * Speicher in die Stammdaten übertragen und dabei Keys nach Installateurportal und Anlage behalten.
                                 * 
                                 * Immer dann, wenn der Speicher bei einer erfolgreichen Übernahme hier in die Stammdaten
                                 * übertragen wurde, markiert man ihn als in die Stammdaten übernommen, damit man das Kennzeichen
                                 * später verwenden kann, um nicht schon in die Stammdaten übernommene Rohdatensätze zu prüfen.
                                 */
                                List<string> idGuidsSpeichertabelle = GibUnmigrierteSpeicher(command, idGridregistration);
                                // The storage ids are collected into a list first, so the reader
                                // is closed before the loop issues inserts and updates on the same
                                // connection. An empty list simply skips the loop.
                                using (OracleCommand commandInsert = (OracleCommand)_connection.CreateCommand())
                                using (OracleCommand commandInsertAnlagenStorages = (OracleCommand)_connection.CreateCommand())
                                using (OracleCommand commandMarkiereSpeicherUebernommen = (OracleCommand)_connection.CreateCommand())
                                {
                                    /* Zuerst die 3 SQL-Anweisungen vorbereiten */
                                    commandInsert.BindByName = true;
                                    // The three commands are prepared once, and only their
                                    // per-storage parameter values change inside the loop.
                                    commandInsert.CommandText = sqlInsertSpeicher;
                                    commandInsert.Parameters.Add("id_guid_neu", OracleDbType.Varchar2);
                                    // The registration guid is the same for every storage, so it
                                    // is bound only once here.
                                    commandInsert.Parameters.Add("id_gridregistration", idGridregistration);
                                    commandInsert.Parameters.Add("id_guid", OracleDbType.Varchar2);

                                    commandInsertAnlagenStorages.BindByName = true;
                                    commandInsertAnlagenStorages.CommandText = sqlInsertAnlagenSpeicher;
                                    // id_anlage is the feed-in row's id_guid, whether reused or
                                    // newly generated above.
                                    commandInsertAnlagenStorages.Parameters.Add("id_anlage", guid);
                                    commandInsertAnlagenStorages.Parameters.Add("id_speicher", OracleDbType.Varchar2);

                                    commandMarkiereSpeicherUebernommen.BindByName = true;
                                    commandMarkiereSpeicherUebernommen.CommandText = sqlSpeicherUebernommenMarkieren;
                                    commandMarkiereSpeicherUebernommen.Parameters.Add("id_guid", OracleDbType.Varchar2);

                                    /* Nun die SQLs in einer Schleife parametrisieren und ausführen */
                                    foreach (string idStorage in idGuidsSpeichertabelle)
                                    {
                                        // Each storage gets its own new guid as master-data key,
                                        // and the link row below receives the same value so the
                                        // two refer to each other.
                                        string guidSpeicher = Guid.NewGuid().ToString().Replace("-", string.Empty);

                                        commandInsert.Parameters["id_guid_neu"].Value = guidSpeicher;
                                        commandInsert.Parameters["id_guid"].Value = idStorage;
                                        // Insert, link and mark run in this order for each
                                        // storage. Marking first would make sqlInsertSpeicher find
                                        // no row, because of its transfer-date filter.
                                        commandInsert.ExecuteNonQuery();

                                        commandInsertAnlagenStorages.Parameters["id_speicher"].Value = guidSpeicher;
                                        commandInsertAnlagenStorages.ExecuteNonQuery();

                                        commandMarkiereSpeicherUebernommen.Parameters["id_guid"].Value = idStorage;
                                        // Stamps the portal storage row, so a later run or a later
                                        // version of this registration does not copy it again.
                                        commandMarkiereSpeicherUebernommen.ExecuteNonQuery();
                                    }
                                }

                                /* Energieerzeuger */
                                using (OracleCommand commandInsertEnergieerzeuger = (OracleCommand)_connection.CreateCommand())
                                {
                                    /* Zuerst die SQL-Anweisung vorbereiten */
                                    commandInsertEnergieerzeuger.BindByName = true;
                                    commandInsertEnergieerzeuger.CommandText = sqlInsertErzeugungseinheiten;
                                    commandInsertEnergieerzeuger.Parameters.Add("id_anlage", guid);
                                    commandInsertEnergieerzeuger.Parameters.Add("id_gridregistration", idGridregistration);
                                    // One statement copies all producers of the registration; with
                                    // zero producers it inserts nothing and raises no error.
                                    commandInsertEnergieerzeuger.ExecuteNonQuery();
                                }

                                /* Module */
                                using (OracleCommand commandInsertPvanlagen = (OracleCommand)_connection.CreateCommand())
                                {
                                    /* Zuerst die SQL-Anweisung vorbereiten */
                                    commandInsertPvanlagen.BindByName = true;
                                    commandInsertPvanlagen.CommandText = sqlInsertPvAnlagen;
                                    commandInsertPvanlagen.Parameters.Add("id_anlage", guid);
                                    commandInsertPvanlagen.Parameters.Add("id_gridregistration", idGridregistration);
                                    // Same for PV modules: all rows of the registration are copied
                                    // in one statement, and zero rows are allowed.
                                    commandInsertPvanlagen.ExecuteNonQuery();
                                }


                                /* Netzanmeldung markieren */
                                using (OracleCommand commandMarkiereNetzanmeldungUebernommen = (OracleCommand)_connection.CreateCommand())
                                {
                                    commandMarkiereNetzanmeldungUebernommen.BindByName = true;
                                    commandMarkiereNetzanmeldungUebernommen.CommandText = sqlNetzanmeldungUebernommenMarkieren;
                                    commandMarkiereNetzanmeldungUebernommen.Parameters.Add("id_guid", OracleDbType.Varchar2);
                                    commandMarkiereNetzanmeldungUebernommen.Parameters["id_guid"].Value = idGridregistration;
                                    // The registration is marked last. A failure in any earlier
                                    // step is undone by the savepoint rollback, which leaves the
                                    // registration unmarked and eligible for another attempt.
                                    commandMarkiereNetzanmeldungUebernommen.ExecuteNonQuery();
                                }
                                #endregion
                            }
                            catch (Exception ex)
                            {
                                // Rollback hinsichtlich Netzanmeldung und "Anlage exists in LORBEVEL DB."
                                transactionStart?.Rollback(savepointName);

                                // The status keeps only the message; the log receives the message
                                // plus the stack trace.
                                AusStatus = "Fehler beim Übertragen in die Stammdaten: " + ex.Message;
                                _protokollCommand.Parameters["status"].Value = AusStatus + "\n" + ex.StackTrace;
                                statusGesetzt = true;

                                /*
                                 * Insert-Statement auf der inneren Connection verhindert einen Rollback 
                                 * des Dummy-Inserts auf der äußeren Connection!
                                 */
                                if (!weitermachenNachInsert)
                                    return;

                                // Dummy-Datensatz in den Stammdaten wieder löschen
                                bkCommandDummyMitId.CommandText = @"
DELETE FROM
  t_strom_einspeisungen_komplett
WHERE
  id_guid = :id_guid ";

                                // The command text is swapped to a delete while the id_guid
                                // parameter still holds the placeholder's guid, which is never
                                // replaced on this branch. The delete runs on the second session
                                // and is committed at once.
                                bkCommandDummyMitId.ExecuteNonQuery();
                            }
                            finally
                            {
                                /*
                                 * Nur hierhin verschieben, wenn die Verbräuche an anderer 
                                 * Stelle auch schon behandelt worden.
                                 */
                                if (!statusGesetzt)
                                    _protokollCommand.Parameters["status"].Value = AusStatus;
                                // Runs on every exit from the try, including the early returns and
                                // the consumer path, so the attempt leaves a log row. A failing
                                // commit below adds a second one.
                                _protokollCommand.ExecuteNonQuery();
                            }


                            // Probleme beim Commit kommen von der Datenbank, wir können diese Fehler 
                            // zurückgeben, ein Crash wäre an der Stelle nutzlos.
                            try
                            {
                                // After a savepoint rollback, this commit persists nothing from
                                // the attempt; after a completed feed-in path, it persists the
                                // update, the child rows and the marks. Only
                                // InvalidOperationException is caught here, and other exceptions
                                // leave the method through the outer finally.
                                transactionStart?.Commit();
                            }
                            catch (InvalidOperationException ex)
                            {
                                // The commit failure gets its own log row with status and stack
                                // trace, separate from the row already written by the finally
                                // block.
                                AusStatus = "Fehler beim Bestätigen der Transaktion: " + ex.Message;
                                _protokollCommand.Parameters["status"].Value = AusStatus + "\n" + ex.StackTrace;
                                _protokollCommand.ExecuteNonQuery();
                            }
                        }


                    }
                }



            }
            finally
            {
                // Disposing the main connection ends its session, and the second connection was
                // already disposed by its using block. The mutex is released only when this call
                // owns it, since releasing an unowned mutex throws.
                _connection?.Dispose();

                // Wenn der vorherige Aufruf dieses Objektes crashte, dann
                // warte, aber gib nicht auf, wenn trotzdem der Mutex übernommen
                // wurde.
                if (mutexUebernommen)
                    _mutex?.ReleaseMutex();
            }
        }

        /// <summary>
        /// Übernimmt Daten Stammdaten bei Verbrauchsgeräten
        /// </summary>
        /// <param name="idGridregistration"></param>
        /// <param name="verbrauchsgeraet"></param>
        private void UebernimmVerbrauchsgeraet(string idGridregistration, Verbrauchsgeraet verbrauchsgeraet)
        {
            // Upserts one consumer device into the master table for its type through a MERGE keyed
            // on the numeric portal id, then stamps the registration as transferred. Both
            // statements run on _connection, and the caller commits or rolls back afterwards. In
            // the heat-pump source, rn = 1 keeps a single row when several consumer rows join. A
            // new row gets id = largest existing id (0 when empty) + rownum, so 41 becomes 42; an
            // update keeps the stored id. An owner house number of '12b' is split into 12 and 'b'.
            string sqlWaermepumpe = @"
MERGE INTO 
  t_strom_verbrauchsgeraete_waermepumpen ziel
USING 
  (
    SELECT
      id_installateurportal, anzahl, leistung_in_kw, hersteller, 
      typ, art, heizleistung_in_kw, leistungszahl, leistungsangabe_din8900, 
      leistungsaufnahme_in_kw, art_heizungsnutzung_warmwasserversorgung, 
      warmwasserversorgung_in_kw, art_heizungsnutzung_raumheizung, 
      raumheizung_in_kw, anlaufstrom_max_in_a, leistungsaufnahme_max_in_kw, 
      betriebsweise, waermequelle, schaltzeiten, vertragliche_grenzleistung_in_kw, 
      stromstaerke_hausanschlusssicherung_in_a, status_aus_installateurportal, 
      uebernahmedatum_aus_installateurportal, anschlussobjekt_gemeinde, 
      anschlussobjekt_strasse, anschlussobjekt_hausnummer, anschlussobjekt_hausnummerzusatz, anschlussobjekt_zusatzinfo,
      eigentuemer_anrede, eigentuemer_firma, eigentuemer_vorname, 
      eigentuemer_nachname, eigentuemer_postleitzahl, eigentuemer_gemeinde, 
      eigentuemer_strasse, TO_NUMBER(REGEXP_SUBSTR(eigentuemer_hausnummer, '^\d+')) AS eigentuemer_hausnummer, 
      REGEXP_REPLACE(eigentuemer_hausnummer, '(^\d+)(\D+)?', '\2') AS eigentuemer_hausnummerzusatz, 
      eigentuemer_telefon, eigentuemer_email_adresse, bemerkung, 
      herkunft, id_gridregistration, id
    FROM
      (
        WITH maxid AS
        (
          SELECT
            COALESCE(MAX(id), 0) AS max_id
          FROM
            t_strom_verbrauchsgeraete_waermepumpen
        )

        SELECT
          gr.id AS id_installateurportal,
          cs.anzahl,
          to_number(cs.power) AS leistung_in_kw,
          cs.manufacturer AS hersteller,
          cs.devicetypename AS typ,
          cs.heatpumptype AS art,
          cs.heatingpower AS heizleistung_in_kw,
          cs.performancepower AS leistungszahl,
          cs.powerdin AS leistungsangabe_din8900,
          cs.consumptionpower AS leistungsaufnahme_in_kw,
          cs.hotwatersupplytype AS art_heizungsnutzung_warmwasserversorgung,
          cs.hotwatersupplypowerusage AS warmwasserversorgung_in_kw,
          cs.roomheatingtype AS art_heizungsnutzung_raumheizung,
          cs.roomheatingsupplypowerusage AS raumheizung_in_kw,
          cs.maxconsumptionpower AS anlaufstrom_max_in_a, /* offensichtlich sind diese und die nächste Spalte verwechselt */
          cs.maxstartingcurrent AS leistungsaufnahme_max_in_kw,
          cs.operationalmode AS betriebsweise,
          cs.heatsource AS waermequelle,
          NULLIF(cs.switchingtime, '0') AS schaltzeiten,
          gr.contractedconnectionpower AS vertragliche_grenzleistung_in_kw,
          gr.connectionfuseamplitude AS stromstaerke_hausanschlusssicherung_in_a,
          TRIM(gr.kommentar || CASE
                                 WHEN gr.shortdescription IS NOT NULL
                                 THEN CASE
                                        WHEN gr.kommentar IS NOT NULL
                                        THEN CHR(13)
                                      END || gr.shortdescription
                               END) AS bemerkung,
          'automatische Übernahme aus dem Installateursportal' AS herkunft,
          gr.state AS status_aus_installateurportal,
          gr.uebernahmedatum AS uebernahmedatum_aus_installateurportal,
          co.gemeinde AS anschlussobjekt_gemeinde,
          co.strasse AS anschlussobjekt_strasse,
          co.hausnummer AS anschlussobjekt_hausnummer, 
          co.hausnummerzusatz AS anschlussobjekt_hausnummerzusatz,
          CASE
            WHEN co.lorbevel_adress_id IS NULL
            THEN co.plz || ' ' || co.gemeinde || '; ' || co.strasse || CASE
                                                                         WHEN co.hausnummer IS NOT NULL
                                                                         THEN ' ' || co.hausnummer || co.hausnummerzusatz
                                                                       END || CASE 
                                                                                WHEN co.flurstuecksnummer IS NOT NULL
                                                                                THEN '; Flurstück ' || co.flurstuecksnummer
                                                                              END
          END AS anschlussobjekt_zusatzinfo,
          ku.kunde_anrede AS eigentuemer_anrede,
          ku.kunde_firma AS eigentuemer_firma,
          ku.kunde_vorname AS eigentuemer_vorname,
          ku.kunde_nachname AS eigentuemer_nachname,
          ku.kunde_plz AS eigentuemer_postleitzahl,
          ku.kunde_gemeinde AS eigentuemer_gemeinde,
          ku.kunde_strasse AS eigentuemer_strasse,
          ku.kunde_hausnummer AS eigentuemer_hausnummer,
          ku.kunde_kontakt_festnetz AS eigentuemer_telefon,
          ku.kunde_kontakt_email AS eigentuemer_email_adresse,
          gr.id_guid AS id_gridregistration,
          (
            SELECT
              max_id
            FROM
              maxid
          ) + rownum AS id,
          ROW_NUMBER() OVER(PARTITION BY gr.id ORDER BY gr.uebernahmedatum DESC) AS rn
        FROM
          t_installateurportal_gridregistration gr LEFT JOIN t_installateurportal_consumer cs
                                                   ON        gr.id_guid = cs.id_gridregistration
                                                   JOIN v_installateurportal_anschlussobjekt co
                                                   ON   gr.id_guid = co.id_gridregistration
                                                   LEFT JOIN v_installateurportal_kunde ku
                                                   ON        gr.id_guid = ku.id_gridregistration
        WHERE
              gr.id_guid = :id_gridregistration
          AND gr.gridregistrationtype = 'EHeating'
          AND gr.datum_uebernahme_in_stammdaten IS NULL
       )
    WHERE
      rn = 1
  ) quelle
ON (ziel.id_installateurportal = quelle.id_installateurportal)
WHEN MATCHED 
THEN UPDATE SET
  ziel.anzahl = quelle.anzahl,
  ziel.leistung_in_kw = quelle.leistung_in_kw,
  ziel.hersteller = quelle.hersteller,
  ziel.typ = quelle.typ,
  ziel.art = quelle.art,
  ziel.heizleistung_in_kw = quelle.heizleistung_in_kw,
  ziel.leistungszahl = quelle.leistungszahl,
  ziel.leistungsangabe_din8900 = quelle.leistungsangabe_din8900,
  ziel.leistungsaufnahme_in_kw = quelle.leistungsaufnahme_in_kw,
  ziel.art_heizungsnutzung_warmwasserversorgung = quelle.art_heizungsnutzung_warmwasserversorgung,
  ziel.warmwasserversorgung_in_kw = quelle.warmwasserversorgung_in_kw,
  ziel.art_heizungsnutzung_raumheizung = quelle.art_heizungsnutzung_raumheizung,
  ziel.raumheizung_in_kw = quelle.raumheizung_in_kw,
  ziel.anlaufstrom_max_in_a = quelle.anlaufstrom_max_in_a,
  ziel.leistungsaufnahme_max_in_kw = quelle.leistungsaufnahme_max_in_kw,
  ziel.betriebsweise = quelle.betriebsweise,
  ziel.waermequelle = quelle.waermequelle,
  ziel.schaltzeiten = quelle.schaltzeiten,
  ziel.vertragliche_grenzleistung_in_kw = quelle.vertragliche_grenzleistung_in_kw,
  ziel.stromstaerke_hausanschlusssicherung_in_a = quelle.stromstaerke_hausanschlusssicherung_in_a,
  ziel.status_aus_installateurportal = quelle.status_aus_installateurportal,
  ziel.uebernahmedatum_aus_installateurportal = quelle.uebernahmedatum_aus_installateurportal,
  ziel.anschlussobjekt_gemeinde = quelle.anschlussobjekt_gemeinde,
  ziel.anschlussobjekt_strasse = quelle.anschlussobjekt_strasse,
  ziel.anschlussobjekt_hausnummer = quelle.anschlussobjekt_hausnummer,
  ziel.anschlussobjekt_hausnummerzusatz = quelle.anschlussobjekt_hausnummerzusatz,
  ziel.anschlussobjekt_zusatzinfo = quelle.anschlussobjekt_zusatzinfo,
  ziel.eigentuemer_anrede = quelle.eigentuemer_anrede,
  ziel.eigentuemer_firma = quelle.eigentuemer_firma,
  ziel.eigentuemer_vorname = quelle.eigentuemer_vorname,
  ziel.eigentuemer_nachname = quelle.eigentuemer_nachname,
  ziel.eigentuemer_postleitzahl = quelle.eigentuemer_postleitzahl,
  ziel.eigentuemer_gemeinde = quelle.eigentuemer_gemeinde,
  ziel.eigentuemer_strasse = quelle.eigentuemer_strasse,
  ziel.eigentuemer_hausnummer = quelle.eigentuemer_hausnummer,
  ziel.eigentuemer_hausnummerzusatz = quelle.eigentuemer_hausnummerzusatz,
  ziel.eigentuemer_telefon = quelle.eigentuemer_telefon,
  ziel.eigentuemer_email_adresse = quelle.eigentuemer_email_adresse,
  ziel.bemerkung = quelle.bemerkung,
  ziel.herkunft = quelle.herkunft,
  ziel.id_gridregistration = quelle.id_gridregistration,
  /* Die Id wird beibehalten beim Update! 
  ziel.id = quelle.id */
  /* aber das Entstehungsdatum wird aktualisiert */
  ziel.entstehungsdatum_datensatz = SYSDATE
WHEN NOT MATCHED
THEN INSERT
  ( id_installateurportal, anzahl, leistung_in_kw,
    hersteller, typ, art, heizleistung_in_kw,
    leistungszahl, leistungsangabe_din8900, leistungsaufnahme_in_kw,
    art_heizungsnutzung_warmwasserversorgung, warmwasserversorgung_in_kw,
    art_heizungsnutzung_raumheizung, raumheizung_in_kw,
    anlaufstrom_max_in_a, leistungsaufnahme_max_in_kw,
    betriebsweise, waermequelle, schaltzeiten,
    vertragliche_grenzleistung_in_kw, stromstaerke_hausanschlusssicherung_in_a,
    status_aus_installateurportal, uebernahmedatum_aus_installateurportal,
    anschlussobjekt_gemeinde, anschlussobjekt_strasse,
    anschlussobjekt_hausnummer, anschlussobjekt_hausnummerzusatz, anschlussobjekt_zusatzinfo,
    eigentuemer_anrede, eigentuemer_firma, eigentuemer_vorname,
    eigentuemer_nachname, eigentuemer_postleitzahl,
    eigentuemer_gemeinde, eigentuemer_strasse,
    eigentuemer_hausnummer, eigentuemer_hausnummerzusatz,
    eigentuemer_telefon, eigentuemer_email_adresse,
    bemerkung, herkunft, id_gridregistration, id )
VALUES
  ( quelle.id_installateurportal, quelle.anzahl, quelle.leistung_in_kw,
    quelle.hersteller, quelle.typ, quelle.art, quelle.heizleistung_in_kw,
    quelle.leistungszahl, quelle.leistungsangabe_din8900, quelle.leistungsaufnahme_in_kw,
    quelle.art_heizungsnutzung_warmwasserversorgung, quelle.warmwasserversorgung_in_kw,
    quelle.art_heizungsnutzung_raumheizung, quelle.raumheizung_in_kw,
    quelle.anlaufstrom_max_in_a, quelle.leistungsaufnahme_max_in_kw,
    quelle.betriebsweise, quelle.waermequelle, quelle.schaltzeiten,
    quelle.vertragliche_grenzleistung_in_kw, quelle.stromstaerke_hausanschlusssicherung_in_a,
    quelle.status_aus_installateurportal, quelle.uebernahmedatum_aus_installateurportal,
    quelle.anschlussobjekt_gemeinde, quelle.anschlussobjekt_strasse,
    quelle.anschlussobjekt_hausnummer, quelle.anschlussobjekt_hausnummerzusatz, quelle.anschlussobjekt_zusatzinfo,
    quelle.eigentuemer_anrede, quelle.eigentuemer_firma, quelle.eigentuemer_vorname,
    quelle.eigentuemer_nachname, quelle.eigentuemer_postleitzahl,
    quelle.eigentuemer_gemeinde, quelle.eigentuemer_strasse,
    quelle.eigentuemer_hausnummer, quelle.eigentuemer_hausnummerzusatz,
    quelle.eigentuemer_telefon, quelle.eigentuemer_email_adresse,
    quelle.bemerkung, quelle.herkunft, quelle.id_gridregistration, quelle.id ) ";

            // Charging devices use the same shape, filtered on type Charger. Here the INSERT list
            // places id_installateurportal near the end, matched by quelle.id_installateurportal
            // at the same position. bemerkung joins comment and short description with a carriage
            // return, so 'A' and 'B' become 'A', CHR(13), 'B', and either part alone is kept
            // unchanged.
            string sqlLadeeinrichtung = @"
MERGE INTO 
  t_strom_verbrauchsgeraete_ladeeinrichtungen ziel
USING 
  (
    SELECT
      id_installateurportal, leistung_in_kw, hersteller, typ, anzahl, 
      art_des_standorts, lageplan_vorhanden, ladeeinrichtung_in_ueplan_dargestellt, 
      anzahl_ladepunkte_gesamt, herstellererklaerung_vorhanden, 
      netzentnahmeleistung_max_in_kva, netzeinspeiseleistung_max_in_kva, 
      regelbereich_ladeleistung_von_in_kva, regelbereich_ladeleistung_bis_in_kva, 
      als_unterbrechbare_einrichtung_moeglich, phase, 
      schnittstelle_netzbetreiber_vorhanden, bemerkung, herkunft, 
      status_aus_installateurportal, uebernahmedatum_aus_installateurportal, 
      anschlussobjekt_gemeinde, anschlussobjekt_strasse, anschlussobjekt_hausnummer, 
      anschlussobjekt_hausnummerzusatz, anschlussobjekt_zusatzinfo, eigentuemer_anrede, eigentuemer_firma, 
      eigentuemer_vorname, eigentuemer_nachname, eigentuemer_postleitzahl, 
      eigentuemer_gemeinde, eigentuemer_strasse, 
      TO_NUMBER(REGEXP_SUBSTR(eigentuemer_hausnummer, '^\d+')) AS eigentuemer_hausnummer, 
      REGEXP_REPLACE(eigentuemer_hausnummer, '(^\d+)(\D+)?', '\2') AS eigentuemer_hausnummerzusatz, 
      eigentuemer_telefon, eigentuemer_email_adresse, id_gridregistration, id
    FROM
      (
        WITH maxid AS
        (
          SELECT
            COALESCE(MAX(id), 0) AS max_id
          FROM
            t_strom_verbrauchsgeraete_ladeeinrichtungen
        )

        SELECT
          gr.id AS id_installateurportal,
          to_number(cs.power) AS leistung_in_kw,
          cs.manufacturer AS hersteller,
          cs.devicetypename AS typ,
          cs.anzahl,
          cs.location AS art_des_standorts,
          cs.siteplanavailable AS lageplan_vorhanden,
          cs.chargeDeviceAvailable AS ladeeinrichtung_in_ueplan_dargestellt,
          cs.chargingPointsNumber AS anzahl_ladepunkte_gesamt,
          cs.manufacturerDeclaration AS herstellererklaerung_vorhanden,
          cs.extractionPowerMax AS netzentnahmeleistung_max_in_kva,
          cs.feedPowerMax AS netzeinspeiseleistung_max_in_kva,
          cs.chargingRangeFrom AS regelbereich_ladeleistung_von_in_kva,
          cs.chargingRateTo AS regelbereich_ladeleistung_bis_in_kva,
          cs.interruptibleChargingSystem AS als_unterbrechbare_einrichtung_moeglich,
          cs.accurrent AS phase,
          cs.chargingStationInterface AS schnittstelle_netzbetreiber_vorhanden,
          TRIM(gr.kommentar || CASE
                                 WHEN gr.shortdescription IS NOT NULL
                                 THEN CASE
                                        WHEN gr.kommentar IS NOT NULL
                                        THEN CHR(13)
                                      END || gr.shortdescription
                               END) AS bemerkung,
          'automatische Übernahme aus dem Installateursportal' AS herkunft,
          gr.state AS status_aus_installateurportal,
          gr.uebernahmedatum AS uebernahmedatum_aus_installateurportal,
          co.gemeinde AS anschlussobjekt_gemeinde,
          co.strasse AS anschlussobjekt_strasse,
          co.hausnummer AS anschlussobjekt_hausnummer, 
          co.hausnummerzusatz AS anschlussobjekt_hausnummerzusatz,
          CASE
            WHEN co.lorbevel_adress_id IS NULL
            THEN co.plz || ' ' || co.gemeinde || '; ' || co.strasse || CASE
                                                                         WHEN co.hausnummer IS NOT NULL
                                                                         THEN ' ' || co.hausnummer || co.hausnummerzusatz
                                                                       END || CASE 
                                                                                WHEN co.flurstuecksnummer IS NOT NULL
                                                                                THEN '; Flurstück ' || co.flurstuecksnummer
                                                                              END
          END AS anschlussobjekt_zusatzinfo,
          ku.kunde_anrede AS eigentuemer_anrede,
          ku.kunde_firma AS eigentuemer_firma,
          ku.kunde_vorname AS eigentuemer_vorname,
          ku.kunde_nachname AS eigentuemer_nachname,
          ku.kunde_plz AS eigentuemer_postleitzahl,
          ku.kunde_gemeinde AS eigentuemer_gemeinde,
          ku.kunde_strasse AS eigentuemer_strasse,
          ku.kunde_hausnummer AS eigentuemer_hausnummer,
          ku.kunde_kontakt_festnetz AS eigentuemer_telefon,
          ku.kunde_kontakt_email AS eigentuemer_email_adresse,
          gr.id_guid AS id_gridregistration,
          (
            SELECT
              max_id
            FROM
              maxid
          ) + rownum AS id,
          ROW_NUMBER() OVER(PARTITION BY gr.id ORDER BY gr.uebernahmedatum DESC) AS rn
        FROM
          t_installateurportal_gridregistration gr LEFT JOIN t_installateurportal_consumer cs
                                                   ON        gr.id_guid = cs.id_gridregistration
                                                   JOIN v_installateurportal_anschlussobjekt co
                                                   ON   gr.id_guid = co.id_gridregistration
                                                   LEFT JOIN v_installateurportal_kunde ku
                                                   ON        gr.id_guid = ku.id_gridregistration
        WHERE
              gr.id_guid = :id_gridregistration
          AND gr.gridregistrationtype = 'Charger'
          AND gr.datum_uebernahme_in_stammdaten IS NULL
      )
    WHERE
      rn = 1
  ) quelle
ON (ziel.id_installateurportal = quelle.id_installateurportal)
WHEN MATCHED 
THEN UPDATE SET
  ziel.leistung_in_kw = quelle.leistung_in_kw,
  ziel.hersteller = quelle.hersteller,
  ziel.typ = quelle.typ,
  ziel.anzahl = quelle.anzahl,
  ziel.art_des_standorts = quelle.art_des_standorts,
  ziel.lageplan_vorhanden = quelle.lageplan_vorhanden,
  ziel.ladeeinrichtung_in_ueplan_dargestellt = quelle.ladeeinrichtung_in_ueplan_dargestellt,
  ziel.anzahl_ladepunkte_gesamt = quelle.anzahl_ladepunkte_gesamt,
  ziel.herstellererklaerung_vorhanden = quelle.herstellererklaerung_vorhanden,
  ziel.netzentnahmeleistung_max_in_kva = quelle.netzentnahmeleistung_max_in_kva,
  ziel.netzeinspeiseleistung_max_in_kva = quelle.netzeinspeiseleistung_max_in_kva,
  ziel.regelbereich_ladeleistung_von_in_kva = quelle.regelbereich_ladeleistung_von_in_kva,
  ziel.regelbereich_ladeleistung_bis_in_kva = quelle.regelbereich_ladeleistung_bis_in_kva,
  ziel.als_unterbrechbare_einrichtung_moeglich = quelle.als_unterbrechbare_einrichtung_moeglich,
  ziel.phase = quelle.phase,
  ziel.schnittstelle_netzbetreiber_vorhanden = quelle.schnittstelle_netzbetreiber_vorhanden,
  ziel.bemerkung = quelle.bemerkung,
  ziel.herkunft = quelle.herkunft,
  ziel.status_aus_installateurportal = quelle.status_aus_installateurportal,
  ziel.uebernahmedatum_aus_installateurportal = quelle.uebernahmedatum_aus_installateurportal,
  ziel.anschlussobjekt_gemeinde = quelle.anschlussobjekt_gemeinde,
  ziel.anschlussobjekt_strasse = quelle.anschlussobjekt_strasse,
  ziel.anschlussobjekt_hausnummer = quelle.anschlussobjekt_hausnummer,
  ziel.anschlussobjekt_hausnummerzusatz = quelle.anschlussobjekt_hausnummerzusatz,
  ziel.anschlussobjekt_zusatzinfo = quelle.anschlussobjekt_zusatzinfo,
  ziel.eigentuemer_anrede = quelle.eigentuemer_anrede,
  ziel.eigentuemer_firma = quelle.eigentuemer_firma,
  ziel.eigentuemer_vorname = quelle.eigentuemer_vorname,
  ziel.eigentuemer_nachname = quelle.eigentuemer_nachname,
  ziel.eigentuemer_postleitzahl = quelle.eigentuemer_postleitzahl,
  ziel.eigentuemer_gemeinde = quelle.eigentuemer_gemeinde,
  ziel.eigentuemer_strasse = quelle.eigentuemer_strasse,
  ziel.eigentuemer_hausnummer = quelle.eigentuemer_hausnummer,
  ziel.eigentuemer_hausnummerzusatz = quelle.eigentuemer_hausnummerzusatz,
  ziel.eigentuemer_telefon = quelle.eigentuemer_telefon,
  ziel.eigentuemer_email_adresse = quelle.eigentuemer_email_adresse,
  ziel.id_gridregistration = quelle.id_gridregistration,
  /* Die Id wird beibehalten beim Update! 
  ziel.id = quelle.id */
  /* aber das Entstehungsdatum wird aktualisiert */
  ziel.entstehungsdatum_datensatz = SYSDATE
WHEN NOT MATCHED
THEN INSERT
  ( leistung_in_kw, hersteller, typ, anzahl,
    art_des_standorts, lageplan_vorhanden,
    ladeeinrichtung_in_ueplan_dargestellt, anzahl_ladepunkte_gesamt,
    herstellererklaerung_vorhanden, netzentnahmeleistung_max_in_kva,
    netzeinspeiseleistung_max_in_kva, regelbereich_ladeleistung_von_in_kva,
    regelbereich_ladeleistung_bis_in_kva, als_unterbrechbare_einrichtung_moeglich,
    phase, schnittstelle_netzbetreiber_vorhanden, bemerkung,
    herkunft, status_aus_installateurportal,
    uebernahmedatum_aus_installateurportal, anschlussobjekt_gemeinde,
    anschlussobjekt_strasse, anschlussobjekt_hausnummer,
    anschlussobjekt_hausnummerzusatz, anschlussobjekt_zusatzinfo, eigentuemer_anrede,
    eigentuemer_firma, eigentuemer_vorname,
    eigentuemer_nachname, eigentuemer_postleitzahl,
    eigentuemer_gemeinde, eigentuemer_strasse,
    eigentuemer_hausnummer, eigentuemer_hausnummerzusatz,
    eigentuemer_telefon, eigentuemer_email_adresse,
    id_gridregistration, id_installateurportal, id )
VALUES
  ( quelle.leistung_in_kw, quelle.hersteller, quelle.typ, quelle.anzahl,
    quelle.art_des_standorts, quelle.lageplan_vorhanden,
    quelle.ladeeinrichtung_in_ueplan_dargestellt, quelle.anzahl_ladepunkte_gesamt,
    quelle.herstellererklaerung_vorhanden, quelle.netzentnahmeleistung_max_in_kva,
    quelle.netzeinspeiseleistung_max_in_kva, quelle.regelbereich_ladeleistung_von_in_kva,
    quelle.regelbereich_ladeleistung_bis_in_kva, quelle.als_unterbrechbare_einrichtung_moeglich,
    quelle.phase, quelle.schnittstelle_netzbetreiber_vorhanden, quelle.bemerkung,
    quelle.herkunft, quelle.status_aus_installateurportal,
    quelle.uebernahmedatum_aus_installateurportal, quelle.anschlussobjekt_gemeinde,
    quelle.anschlussobjekt_strasse, quelle.anschlussobjekt_hausnummer,
    quelle.anschlussobjekt_hausnummerzusatz, quelle.anschlussobjekt_zusatzinfo, quelle.eigentuemer_anrede,
    quelle.eigentuemer_firma, quelle.eigentuemer_vorname,
    quelle.eigentuemer_nachname, quelle.eigentuemer_postleitzahl,
    quelle.eigentuemer_gemeinde, quelle.eigentuemer_strasse,
    quelle.eigentuemer_hausnummer, quelle.eigentuemer_hausnummerzusatz,
    quelle.eigentuemer_telefon, quelle.eigentuemer_email_adresse,
    quelle.id_gridregistration, quelle.id_installateurportal, quelle.id ) ";


            // Devices of type Misc use the same shape with only the general columns: count, power,
            // maker, type, contracted power, fuse current, address and owner data. A house number
            // without leading digits, such as 'b12', leaves eigentuemer_hausnummer NULL and keeps
            // the whole text as the suffix, since the pattern only matches digits at the start.
            string sqlSonstigeGeraete = @"
MERGE INTO 
  t_strom_verbrauchsgeraete_sonstige_geraete ziel
USING 
  (
    SELECT
      id_installateurportal, anzahl, leistung_in_kw, hersteller, 
      typ, vertragliche_grenzleistung_in_kw, stromstaerke_hausanschlusssicherung_in_a, 
      status_aus_installateurportal, uebernahmedatum_aus_installateurportal, 
      anschlussobjekt_gemeinde, anschlussobjekt_strasse, anschlussobjekt_hausnummer, 
      anschlussobjekt_hausnummerzusatz, anschlussobjekt_zusatzinfo, eigentuemer_anrede, eigentuemer_firma, 
      eigentuemer_vorname, eigentuemer_nachname, eigentuemer_postleitzahl, 
      eigentuemer_gemeinde, eigentuemer_strasse, 
      TO_NUMBER(REGEXP_SUBSTR(eigentuemer_hausnummer, '^\d+')) AS eigentuemer_hausnummer, 
      REGEXP_REPLACE(eigentuemer_hausnummer, '(^\d+)(\D+)?', '\2') AS eigentuemer_hausnummerzusatz, 
      eigentuemer_telefon, eigentuemer_email_adresse, bemerkung, 
      herkunft, id_gridregistration, id
    FROM
      (
        WITH maxid AS
        (
          SELECT
            COALESCE(MAX(id), 0) AS max_id
          FROM
            t_strom_verbrauchsgeraete_sonstige_geraete
        )

        SELECT
          gr.id AS id_installateurportal,
          cs.anzahl,
          to_number(cs.power) AS leistung_in_kw,
          cs.manufacturer AS hersteller,
          cs.devicetypename AS typ,
          gr.contractedconnectionpower AS vertragliche_grenzleistung_in_kw,
          gr.connectionfuseamplitude AS stromstaerke_hausanschlusssicherung_in_a,
          TRIM(gr.kommentar || CASE
                                 WHEN gr.shortdescription IS NOT NULL
                                 THEN CASE
                                        WHEN gr.kommentar IS NOT NULL
                                        THEN CHR(13)
                                      END || gr.shortdescription
                               END) AS bemerkung,
          'automatische Übernahme aus dem Installateursportal' AS herkunft,
          gr.state AS status_aus_installateurportal,
          gr.uebernahmedatum AS uebernahmedatum_aus_installateurportal,
          co.gemeinde AS anschlussobjekt_gemeinde,
          co.strasse AS anschlussobjekt_strasse,
          co.hausnummer AS anschlussobjekt_hausnummer, 
          co.hausnummerzusatz AS anschlussobjekt_hausnummerzusatz,
          CASE
            WHEN co.lorbevel_adress_id IS NULL
            THEN co.plz || ' ' || co.gemeinde || '; ' || co.strasse || CASE
                                                                         WHEN co.hausnummer IS NOT NULL
                                                                         THEN ' ' || co.hausnummer || co.hausnummerzusatz
                                                                       END || CASE 
                                                                                WHEN co.flurstuecksnummer IS NOT NULL
                                                                                THEN '; Flurstück ' || co.flurstuecksnummer
                                                                              END
          END AS anschlussobjekt_zusatzinfo,
          ku.kunde_anrede AS eigentuemer_anrede,
          ku.kunde_firma AS eigentuemer_firma,
          ku.kunde_vorname AS eigentuemer_vorname,
          ku.kunde_nachname AS eigentuemer_nachname,
          ku.kunde_plz AS eigentuemer_postleitzahl,
          ku.kunde_gemeinde AS eigentuemer_gemeinde,
          ku.kunde_strasse AS eigentuemer_strasse,
          ku.kunde_hausnummer AS eigentuemer_hausnummer,
          ku.kunde_kontakt_festnetz AS eigentuemer_telefon,
          ku.kunde_kontakt_email AS eigentuemer_email_adresse,
          gr.id_guid AS id_gridregistration,
          (
            SELECT
              max_id
            FROM
              maxid
          ) + rownum AS id,
          ROW_NUMBER() OVER(PARTITION BY gr.id ORDER BY gr.uebernahmedatum DESC) AS rn
        FROM
          t_installateurportal_gridregistration gr LEFT JOIN t_installateurportal_consumer cs
                                                   ON        gr.id_guid = cs.id_gridregistration
                                                   JOIN v_installateurportal_anschlussobjekt co
                                                   ON   gr.id_guid = co.id_gridregistration
                                                   LEFT JOIN v_installateurportal_kunde ku
                                                   ON        gr.id_guid = ku.id_gridregistration
        WHERE
              gr.id_guid = :id_gridregistration
          AND gr.gridregistrationtype = 'Misc'
          AND gr.datum_uebernahme_in_stammdaten IS NULL
      )
    WHERE
      rn = 1
  ) quelle
ON (ziel.id_installateurportal = quelle.id_installateurportal)
WHEN MATCHED 
THEN UPDATE SET
  ziel.anzahl = quelle.anzahl,
  ziel.leistung_in_kw = quelle.leistung_in_kw,
  ziel.hersteller = quelle.hersteller,
  ziel.typ = quelle.typ,
  ziel.vertragliche_grenzleistung_in_kw = quelle.vertragliche_grenzleistung_in_kw,
  ziel.stromstaerke_hausanschlusssicherung_in_a = quelle.stromstaerke_hausanschlusssicherung_in_a,
  ziel.status_aus_installateurportal = quelle.status_aus_installateurportal,
  ziel.uebernahmedatum_aus_installateurportal = quelle.uebernahmedatum_aus_installateurportal,
  ziel.anschlussobjekt_gemeinde = quelle.anschlussobjekt_gemeinde,
  ziel.anschlussobjekt_strasse = quelle.anschlussobjekt_strasse,
  ziel.anschlussobjekt_hausnummer = quelle.anschlussobjekt_hausnummer,
  ziel.anschlussobjekt_hausnummerzusatz = quelle.anschlussobjekt_hausnummerzusatz,
  ziel.anschlussobjekt_zusatzinfo = quelle.anschlussobjekt_zusatzinfo,
  ziel.eigentuemer_anrede = quelle.eigentuemer_anrede,
  ziel.eigentuemer_firma = quelle.eigentuemer_firma,
  ziel.eigentuemer_vorname = quelle.eigentuemer_vorname,
  ziel.eigentuemer_nachname = quelle.eigentuemer_nachname,
  ziel.eigentuemer_postleitzahl = quelle.eigentuemer_postleitzahl,
  ziel.eigentuemer_gemeinde = quelle.eigentuemer_gemeinde,
  ziel.eigentuemer_strasse = quelle.eigentuemer_strasse,
  ziel.eigentuemer_hausnummer = quelle.eigentuemer_hausnummer,
  ziel.eigentuemer_hausnummerzusatz = quelle.eigentuemer_hausnummerzusatz,
  ziel.eigentuemer_telefon = quelle.eigentuemer_telefon,
  ziel.eigentuemer_email_adresse = quelle.eigentuemer_email_adresse,
  ziel.bemerkung = quelle.bemerkung,
  ziel.herkunft = quelle.herkunft,
  ziel.id_gridregistration = quelle.id_gridregistration,
  /* Die Id wird beibehalten beim Update! 
  ziel.id = quelle.id */
  /* aber das Entstehungsdatum wird aktualisiert */
  ziel.entstehungsdatum_datensatz = SYSDATE
WHEN NOT MATCHED
THEN INSERT
  ( id_installateurportal, anzahl, leistung_in_kw,
    hersteller, typ, vertragliche_grenzleistung_in_kw,
    stromstaerke_hausanschlusssicherung_in_a, status_aus_installateurportal,
    uebernahmedatum_aus_installateurportal, anschlussobjekt_gemeinde,
    anschlussobjekt_strasse, anschlussobjekt_hausnummer,
    anschlussobjekt_hausnummerzusatz, anschlussobjekt_zusatzinfo, eigentuemer_anrede,
    eigentuemer_firma, eigentuemer_vorname,
    eigentuemer_nachname, eigentuemer_postleitzahl,
    eigentuemer_gemeinde, eigentuemer_strasse,
    eigentuemer_hausnummer, eigentuemer_hausnummerzusatz,
    eigentuemer_telefon, eigentuemer_email_adresse,
    bemerkung, herkunft, id_gridregistration, id )
VALUES
  ( quelle.id_installateurportal, quelle.anzahl, quelle.leistung_in_kw,
    quelle.hersteller, quelle.typ, quelle.vertragliche_grenzleistung_in_kw,
    quelle.stromstaerke_hausanschlusssicherung_in_a, quelle.status_aus_installateurportal,
    quelle.uebernahmedatum_aus_installateurportal, quelle.anschlussobjekt_gemeinde,
    quelle.anschlussobjekt_strasse, quelle.anschlussobjekt_hausnummer,
    quelle.anschlussobjekt_hausnummerzusatz, quelle.anschlussobjekt_zusatzinfo, quelle.eigentuemer_anrede,
    quelle.eigentuemer_firma, quelle.eigentuemer_vorname,
    quelle.eigentuemer_nachname, quelle.eigentuemer_postleitzahl,
    quelle.eigentuemer_gemeinde, quelle.eigentuemer_strasse,
    quelle.eigentuemer_hausnummer, quelle.eigentuemer_hausnummerzusatz,
    quelle.eigentuemer_telefon, quelle.eigentuemer_email_adresse,
    quelle.bemerkung, quelle.herkunft, quelle.id_gridregistration, quelle.id ) ";


            /*
             * Stammdaten INSERT oder UPDATE
             */
            using (OracleCommand bkCommand = (OracleCommand)_connection.CreateCommand())
            using (OracleCommand command = (OracleCommand)_connection.CreateCommand())
            {
                // Zahlen mit "." als Dezimaltrennzeichen einfügen
                bkCommand.CommandText = "ALTER SESSION SET nls_numeric_characters = '.,' ";
                // Sets the session's decimal separator to '.' and group separator to ',', so
                // TO_NUMBER(cs.power) reads a text such as '3.5' as 3.5. The setting stays on the
                // session for every later statement on this connection.
                bkCommand.ExecuteNonQuery();

                // SQL-Master
                switch (verbrauchsgeraet)
                {
                    // Each case binds the registration guid once. The command binds by position,
                    // and each MERGE contains the placeholder exactly once.
                    case Verbrauchsgeraet.EHeating:
                        bkCommand.CommandText = sqlWaermepumpe;
                        bkCommand.Parameters.Add("id_gridregistration", idGridregistration);
                        break;
                    case Verbrauchsgeraet.Charger:
                        bkCommand.CommandText = sqlLadeeinrichtung;
                        bkCommand.Parameters.Add("id_gridregistration", idGridregistration);
                        break;
                    case Verbrauchsgeraet.Misc:
                        bkCommand.CommandText = sqlSonstigeGeraete;
                        bkCommand.Parameters.Add("id_gridregistration", idGridregistration);
                        break;
                }

                /*
                 * command mit INSERT oder UPDATE ausführen
                 */
                bkCommand.ExecuteNonQuery();

                /*
                 * command von oben verwenden, um den Netzanmeldestatus auf übernommen zu setzen.
                 */
                command.CommandText = sqlNetzanmeldungUebernommenMarkieren;
                // This command also binds by position, so the parameter's name, including the
                // colon, has no effect and its single value fills :id_guid.
                command.Parameters.Add(":id_guid", idGridregistration);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Setzt Ausgabeparameter aber für Verbrauchsgeräte
        /// </summary>
        /// <param name="idGridregistration"></param>
        /// <param name="verbrauchsgeraet"></param>
        private void SetzeAusgabeparameterBeiVerbrauchsgeraet(string idGridregistration, Verbrauchsgeraet verbrauchsgeraet)
        {
            // Reads back the master id and portal id of the device row just merged, so callers see
            // them in LetzteEinspeisungsId and IdAusInstallateurportal just as for feed-in rows.
            // Only the first row found is used. When no row matches, both properties keep their
            // earlier values, and LetzteEinspeisungsId stays empty.
            string selectOhneClausel = @"
SELECT
  id, 
  id_installateurportal
FROM
  t_strom_verbrauchsgeraete{0}
WHERE
  id_gridregistration = :id_gridregistration ";

            using (OracleCommand command = (OracleCommand)_connection.CreateCommand())
            {
                // The caller's commit leaves the connection open, so this reopen applies only when
                // the connection is closed.
                if(_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                }
                switch (verbrauchsgeraet)
                {
                    case Verbrauchsgeraet.EHeating:
                        // The suffix completes the table name, so '_waermepumpen' gives
                        // t_strom_verbrauchsgeraete_waermepumpen, the same table the heat-pump
                        // MERGE writes.
                        command.CommandText = string.Format(selectOhneClausel, "_waermepumpen");
                        break;
                    case Verbrauchsgeraet.Charger:
                        command.CommandText = string.Format(selectOhneClausel, "_ladeeinrichtungen");
                        break;
                    case Verbrauchsgeraet.Misc:
                        command.CommandText = string.Format(selectOhneClausel, "_sonstige_geraete");
                        break;
                }
                // BindByName is left false here, so the value binds by position to the one
                // placeholder.
                command.Parameters.Add("id_gridregistration", idGridregistration);
                using(OracleDataReader dlr = command.ExecuteReader())
                {
                    // GetInt32 needs both columns to hold integers within the Int32 range.
                    if(dlr.Read())
                    {
                        // Das müssen wir zurrttricksen. Noargh...
                        LetzteEinspeisungsId = dlr.GetInt32(0).ToString();
                        IdAusInstallateurportal = dlr.GetInt32(1);
                    }
                }
            }
        }

        /// <summary>
        /// Gibt das "übernommen-Kennzeichen" für Speicher zurück. 
        /// 
        /// Es wird kein -1 oder null zurückgegeben, sondern es werden "leere Datensätze" zurückgegeben.
        /// 
        /// Übernommen bezieht sich hierbei auf das "DatumInStammdatenUebernahmen"-Feld bei 
        /// den Speicherrohdaten. Wenn es NULL ist, dann wurde der Speicher noch nicht übernommmen.
        /// 
        /// Die Methode wird keine Datensätze zurückgeben, die schon einen Speicher mit dieser Id hat!
        /// </summary>
        /// <param name="command"></param>
        /// <param name="idGridRegistration"></param>
        /// <returns></returns>
        private List<string> GibUnmigrierteSpeicher(OracleCommand command, string idGridRegistration)
        {
            // Collects, in reader order, the guids of the registration's storage rows that have no
            // transfer date, and returns an empty list rather than null when there are none. The
            // passed command is reconfigured and receives a new parameter, so it must not already
            // carry one named id_gridregistration; the caller hands in a command used only here.
            List<string> idsFromDb = new List<string>();

            command.BindByName = true;
            command.CommandText = sqlAbfrageSpeicher;
            command.Parameters.Add("id_gridregistration", idGridRegistration);
            using (OracleDataReader dataReader = command.ExecuteReader() as OracleDataReader)
            {
                // Each row contributes its storage guid; GetString(0) expects id_guid to be
                // non-NULL.
                while (dataReader.Read())
                {
                    /*
                     * Nur rudimentäre Information abfragen. Was genau wird später in einem
                     * Update geprüft und ob dann ein Eintrag drin ist.
                     */
                    idsFromDb.Add(dataReader.GetString(0));
                }
            }

            return idsFromDb;
        }

        /// <summary>
        /// Releases the connection, the log command and the mutex handle. Later calls do nothing,
        /// because _disposed is set after the first run.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _connection?.Dispose();
                    _protokollCommand?.Dispose();
                    _mutex?.Dispose();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Set once the release has run, so a second Dispose call skips it.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Dispose some resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            // No finalizer is declared in this class, so SuppressFinalize matters only for a
            // derived class that adds one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Member names must match the portal's state text exactly, because TryParse is called
        /// without ignoreCase. Registrations in state None are skipped.
        /// </summary>
        private enum InstallateurportalStatus
        {
            None = 0,
            Approved = 1,
            PlacedInServiceConfirmation = 2,
            Completed = 3,
            Declined = 4
        }

        /// <summary>
        /// Enum zur Unterscheidung von Einhaus-/Zweihausstrukturen
        /// </summary>
        private enum Einspeiser
        {
            /// <summary>
            /// Feeder and PlugInProducer correspond to the gridregistrationtype values that
            /// sqlUpdateAnlage filters on, and only Feeder also needs a known energy source.
            /// </summary>
            None = 0,
            Feeder = 1,
            PlugInProducer = 2
        }

        /// <summary>
        /// Enum für Energieart aus der Anlage (wenig valide ausgefüllt im IP)
        /// </summary>
        private enum EnergiequellenArt
        {
            /// <summary>
            /// Any parsed value other than None passes the Feeder check; which member it is does
            /// not matter anywhere else in this class.
            /// </summary>
            None = 0,
            PhotoVoltaic =1,
            NaturalGas = 2,
            BioGas = 3
        }

        /// <summary>
        /// Enum für Verbrauchsgeräte
        /// </summary>
        private enum Verbrauchsgeraet
        {
            /// <summary>
            /// Each member other than None selects one MERGE statement and one table suffix. None
            /// has no case in either switch.
            /// </summary>
            None = 0,
            EHeating = 1,
            Charger = 2,
            Misc = 3
        }
    }
}
