/*
 * Turns a batch of JSON grid-registration documents into Oracle insert statements and runs them
 * all in one transaction. SchreibeGridRegistrationNachOracle first deserializes every JSON string
 * into a Rootobject, then opens a connection and walks each registration's object graph. For the
 * registration and each nested object it finds, it asks GibDbCommand for a parameterized INSERT;
 * GibDbCommand picks the SQL text and binds one parameter per column from the object's properties.
 * The collected commands then run in list order, followed by a single commit. The outcome is
 * reported as text in AusStatus rather than as an exception, and the guids of the registrations
 * are collected for the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text.Json;
using System.Xml.Serialization;
using Oracle.ManagedDataAccess.Client;

namespace syvaVio.LORBEVEL.InstallateurPortal
{
  /// <summary>
  /// Holds the connection and every command it creates until Dispose, so callers should wrap an
  /// instance in a using block. One instance handles the strings given to the constructor. The
  /// class needs no further setup, because the factory, host and service name all have defaults.
  /// </summary>
  public class InstallateurPortalDatenbankSchreiber : IDisposable
  {
    /// <summary>
    /// Named placeholders (":name") are bound by name in the GridRegistration branch of
    /// GibDbCommand, so the column order here does not have to match the order in which parameters
    /// are added. The id_* columns store the Id_guid of the related objects that are inserted after
    /// this row into their own tables. The jsontext column receives the complete original JSON
    /// string.
    /// </summary>
    const string sqlGridRegistration =
      @"
INSERT INTO t_installateurportal_gridregistration
(
  jsontext, deviceno, kommentar, companylocationreference, connectionfuseamplitude, id_connectionobject, 
  id_connectionobjectadditionalinfo, consumptionover30kw, contractedconnectionpower, id_customer, feedinmanagementinfo, 
  feedingplanttype, gridregistrationtype, hasdifferentinvoicecontact, hasinstalleddevices, hasstorage, 
  id, id_invoicecontact, iseegextention, id_meteringconcept, powergenerationsource, mastrnumber, 
  shortdescription, state, statemodifieddate, id_storageconcept, id_technician, placeinservice, version, 
  id_guid
)
VALUES
(
  :jsontext, :deviceno, :kommentar, :companylocationreference, :connectionfuseamplitude, :id_connectionobject, 
  :id_connectionobjectadditionalinfo, :consumptionover30kw, :contractedconnectionpower, :id_customer, :feedinmanagementinfo, 
  :feedingplanttype, :gridregistrationtype, :hasdifferentinvoicecontact, :hasinstalleddevices, :hasstorage, 
  :id, :id_invoicecontact, :iseegextention, :id_meteringconcept, :powergenerationsource, :mastrnumber, 
  :shortdescription, :state, :statemodifieddate, :id_storageconcept, :id_technician, :placeinservice, :version, 
  :id_guid
) ";

    /// <summary>
    /// Each activity row points back to its registration through id_gridregistration, which
    /// receives the registration's Id_guid.
    /// </summary>
    const string sqlActivity =
      @"
INSERT INTO t_installateurportal_activity
(
  createdby, createddate, description, id, lastmodifiedby,
  modifieddate, state, typ, id_gridregistration, id_guid
)
VALUES
(
  :createdby, :createddate, :description, :id, :lastmodifiedby,
  :modifieddate, :state, :typ, :id_gridregistration, :id_guid
) ";

    /// <summary>
    /// This table has no parent column. The registration row refers to it instead, by storing this
    /// row's Id_guid in id_connectionobject.
    /// </summary>
    const string sqlConnectionObject =
      @"
INSERT INTO t_installateurportal_connectionobject
(
  city, connectionyear, corridornumber, country, developmentareaname,
  district, gasconnectionstate, gaspartialpayment, gaspressure, gisaddresspoint,
  gishouseconnectionpoint, gisid, gisrequestedline, latitude, longitude,
  orgunitcode, orgunitdesc, saplocationid, street, streetno,
  streetnoaddition, zipcode, id_guid
)
VALUES
(
  :city, :connectionyear, :corridornumber, :country, :developmentareaname,
  :district, :gasconnectionstate, :gaspartialpayment, :gaspressure, :gisaddresspoint,
  :gishouseconnectionpoint, :gisid, :gisrequestedline, :latitude, :longitude,
  :orgunitcode, :orgunitdesc, :saplocationid, :street, :streetno,
  :streetnoaddition, :zipcode, :id_guid
) ";

    /// <summary>
    /// Like the connection object, this row is referenced from the registration by
    /// id_connectionobjectadditionalinfo. It has no back pointer of its own.
    /// </summary>
    const string sqlConnectionObjectAdditionalInfo =
      @"
INSERT INTO t_installateurportal_connectionobjectadditionalinfo
(
  buildingtype, isnewbuilding, numberofflats, numberofotherusers,
  numberofusers, objectusage, id_guid
)
VALUES
(
  :buildingtype, :isnewbuilding, :numberofflats, :numberofotherusers,
  :numberofusers, :objectusage, :id_guid
) ";

    /// <summary>
    /// Consumer rows are children of a registration through id_gridregistration. Boolean properties
    /// land in these columns as the strings "1"/"0", not as a native boolean.
    /// </summary>
    const string sqlConsumer =
      @"
INSERT INTO t_installateurportal_consumer
(
  accurrent, chargedeviceavailable, chargingpointsnumber, chargingrangefrom, chargingrateto,
  chargingstationinterface, consumptionpower, anzahl, devicetype, devicetypename,
  extractionpowermax, feedpowermax, heatpumptype, heatsource, heatingpower,
  hotwatersupplypowerusage, hotwatersupplytype, id, interruptiblechargingsystem, location,
  manufacturer, manufacturerdeclaration, maxconsumptionpower, maxstartingcurrent, operationalmode,
  performancepower, power, powerdin, roomheatingsupplypowerusage, roomheatingtype,
  siteplanavailable, switchingtime, id_gridregistration, id_guid
)
VALUES
(
  :accurrent, :chargedeviceavailable, :chargingpointsnumber, :chargingrangefrom, :chargingrateto,
  :chargingstationinterface, :consumptionpower, :anzahl, :devicetype, :devicetypename,
  :extractionpowermax, :feedpowermax, :heatpumptype, :heatsource, :heatingpower,
  :hotwatersupplypowerusage, :hotwatersupplytype, :id, :interruptiblechargingsystem, :location,
  :manufacturer, :manufacturerdeclaration, :maxconsumptionpower, :maxstartingcurrent, :operationalmode,
  :performancepower, :power, :powerdin, :roomheatingsupplypowerusage, :roomheatingtype,
  :siteplanavailable, :switchingtime, :id_gridregistration, :id_guid
) ";

    /// <summary>
    /// Contact rows carry only their own id_guid. Other rows refer to them by storing that guid in
    /// their own id_* columns, for example id_contactdata in the business-partner and user tables.
    /// </summary>
    const string sqlContactData =
      @"
INSERT INTO t_installateurportal_contactdata
(
  city, company, companyaddition, contacttype, country,
  department, firstname, lastname, latitude, longitude,
  mail, mobile, nostreetavailable, phone, salutation,
  street, streetno, streetnoaddition, zipcode, id_guid
)
VALUES
(
  :city, :company, :companyaddition, :contacttype, :country,
  :department, :firstname, :lastname, :latitude, :longitude,
  :mail, :mobile, :nostreetavailable, :phone, :salutation,
  :street, :streetno, :streetnoaddition, :zipcode, :id_guid
) ";

    /// <summary>
    /// Existing feeders are children of a registration through id_gridregistration.
    /// </summary>
    const string sqlExistingFeeder =
      @"
INSERT INTO t_installateurportal_existingfeeder
(
  id, power, powergenerationsource,
  id_gridregistration, id_guid
)
VALUES
(
  :id, :power, :powergenerationsource,
  :id_gridregistration, :id_guid
) ";

    /// <summary>
    /// A metering concept is referenced from the registration by id_meteringconcept. It can itself
    /// point at an image document through id_imagedocument.
    /// </summary>
    const string sqlMeteringConcept =
      @"
INSERT INTO t_installateurportal_meteringconcept
(
  description, id, id_imagedocument, iscommercialaccountingforwarding, isfullfeedin,
  isfullfeedout, name, typ, id_guid
)
VALUES
(
  :description, :id, :id_imagedocument, :iscommercialaccountingforwarding, :isfullfeedin,
  :isfullfeedout, :name, :typ, :id_guid
) ";

    /// <summary>
    /// Document rows may have a NULL id_gridregistration. The Document branch writes NULL whenever
    /// it receives no parent guid, which is how the image documents of the metering and storage
    /// concepts are inserted.
    /// </summary>
    const string sqlDocument =
      @"
INSERT INTO t_installateurportal_document
(
  cokdocid, displayname, extention, filename, id,
  tag, url, id_gridregistration, id_guid
)
VALUES
(
  :cokdocid, :displayname, :extention, :filename, :id,
  :tag, :url, :id_gridregistration, :id_guid
) ";

    /// <summary>
    /// Producer rows are children of a registration through id_gridregistration.
    /// </summary>
    const string sqlProducer =
      @"
INSERT INTO t_installateurportal_producer
(
  acactivepowermax, acapparentpowermax, anzahl, devicetypename, id,
  manufacturer, phases, connectedphases, id_gridregistration, id_guid
)
VALUES
(
  :acactivepowermax, :acapparentpowermax, :anzahl, :devicetypename, :id,
  :manufacturer, :phases, :connectedphases, :id_gridregistration, :id_guid
) ";

    /// <summary>
    /// PV module rows are children of a registration through id_gridregistration.
    /// </summary>
    const string sqlPvModule =
      @"
INSERT INTO t_installateurportal_pvmodule
(
  anzahl, id, manufacturer, modulepowerwatt,
  typ, id_gridregistration, id_guid
)
VALUES
(
  :anzahl, :id, :manufacturer, :modulepowerwatt,
  :typ, :id_gridregistration, :id_guid
) ";

    /// <summary>
    /// Storage rows are children of a registration through id_gridregistration. Their many yes/no
    /// properties are stored as "1"/"0" strings.
    /// </summary>
    const string sqlStorage =
      @"
INSERT INTO t_installateurportal_storage
(
  accoupling, alternatingcurrent, anzahl, dccoupling, devicetypename,
  disconnectionbyisolatedoperation, id, manufacturer, networkanddeviceprotection, networkreplaceservice,
  phases, rotarycurrent, usablecapacity, id_gridregistration, id_guid
)
VALUES
(
  :accoupling, :alternatingcurrent, :anzahl, :dccoupling, :devicetypename,
  :disconnectionbyisolatedoperation, :id, :manufacturer, :networkanddeviceprotection, :networkreplaceservice,
  :phases, :rotarycurrent, :usablecapacity, :id_gridregistration, :id_guid
) ";

    /// <summary>
    /// A business-partner row links to its contact row through id_contactdata.
    /// </summary>
    const string sqlBusinessPartnerExt =
      @"
INSERT INTO t_installateurportal_businesspartnerext
(
  id_contactdata, externalid,
  id, id_guid
)
VALUES
(
  :id_contactdata, :externalid,
  :id, :id_guid
) ";

    /// <summary>
    /// A user row links to both a business-partner row and a contact row through their guids.
    /// </summary>
    const string sqlUserExt =
      @"
INSERT INTO t_installateurportal_userext
(
  id_businesspartner, id_contactdata, mail,
  id, id_guid
)
VALUES
(
  :id_businesspartner, :id_contactdata, :mail,
  :id, :id_guid
) ";

    #region -------------------- private Attribute --------------------
    /// <summary>
    /// The provider factory used to build the connection and the connection-string builder. When it
    /// is still null on the first write, the Oracle managed provider is looked up by its invariant
    /// name.
    /// </summary>
    private DbProviderFactory _factory;
    /// <summary>
    /// This field is set inside the using block of SchreibeGridRegistrationNachOracle, and
    /// GibDbCommand reads it to create commands. Outside that block it refers to a connection that
    /// has already been disposed.
    /// </summary>
    private DbConnection _connection;
    /// <summary>
    /// Every command created during a write is kept here so that Dispose can release it later. The
    /// list is replaced with a new one at the start of each write.
    /// </summary>
    private List<DbCommand> _commands;
    /// <summary>
    /// Holds the registration currently being turned into commands. The GridRegistration branch of
    /// GibDbCommand reads JsonText and DeviceNo from it, so it must be assigned before that call.
    /// </summary>
    private Rootobject _rootobject;
    /// <summary>
    /// Deserialized registrations, created lazily. New objects are appended to whatever the list
    /// already contains.
    /// </summary>
    private List<Rootobject> _gridRegistrations;
    /// <summary>
    /// Guards Dispose so that a second call does nothing.
    /// </summary>
    private bool _disposed;
    #endregion


    /// <summary>
    /// The raw JSON documents, one registration per string. The constructor sets this property, but
    /// it can be replaced before writing.
    /// </summary>
    public IEnumerable<string> JsonStrings { get; set; }
    /// <summary>
    /// Allows another DbProviderFactory to be injected. GibDbCommand casts every command to
    /// OracleCommand, so the factory must produce Oracle connections.
    /// </summary>
    public DbProviderFactory Factory { get { return _factory; } set { _factory = value; } }
    /// <summary>
    /// "ok" after a successful commit, otherwise a German error text that ends with the exception
    /// message. It keeps its initial value when an exception escapes uncaught, for example from
    /// Open.
    /// </summary>
    public string AusStatus { get; private set; }
    /// <summary>
    /// The service name is inserted into the SERVICE_NAME part of the connect descriptor built in
    /// SchreibeGridRegistrationNachOracle.
    /// </summary>
    public string OracleServiceName { get { return _oracleServiceName; } set { _oracleServiceName = value; } }
    private string _oracleServiceName = "cyraria";
    /// <summary>
    /// The host is inserted into the HOST part of the connect descriptor. The port is fixed at
    /// 1521.
    /// </summary>
    public string OracleHost { get { return _oracleHost; } set { _oracleHost = value; } }
    private string _oracleHost = "orahost.example";

    /// <summary>
    /// Gibt die Ids der erzeugten GridRegistrations zurück
    /// </summary>
    public List<string> ErzeugteGridRegistrationGuids { get; private set; }

    #region Konstruktoren
    #endregion

    #region conctructor dispose cleanup
    /// <summary>
    /// Releases every command and the connection. It is meant to be called once the write has
    /// finished or failed.
    /// </summary>
    public void Dispose()
    {
      // Passing true marks this as an explicit call, so managed objects may be released.
      Dispose(true);
      // Unterdrückt den Garbage Collector
      GC.SuppressFinalize(this);
    }


    // Dispose-Methode mit Disposing-Flag
    protected virtual void Dispose(bool disposing)
    {
      // The flag makes repeated calls harmless. The second call finds _disposed set and returns at
      // once.
      if (!_disposed)
      {
        // Nur Managed Resources im Disposing-Fall freigeben
        if (disposing)
        {
          // Verwalteten Speicher und alle Ressourcen freigeben
          if (_commands != null)
          {
            // Commands are disposed before the connection that created them.
            foreach (var fb in _commands)
            {
              // The null-conditional call tolerates null entries in the list.
              fb?.Dispose();
            }
          }
          // The connection has usually been disposed already by the using block in the write
          // method. Disposing a DbConnection a second time is allowed.
          _connection?.Dispose();
        }
        // The flag is set even when disposing is false, so a later explicit call skips all the
        // work.
        _disposed = true;
      }

    }
    #endregion

    #region public Methoden
    /// <summary>
    /// Initialisiert eine neue Instanz der Klasse InstallateurPortalDatenbankSchreiber
    /// </summary>
    /// <param name="jsonStrings">Json-Strings für den Datenbankschreiber</param>
    public InstallateurPortalDatenbankSchreiber(IEnumerable<string> jsonStrings)
    {
      // The sequence is stored without being read. ErzeugeGridRegistrationObjekte enumerates it
      // again later.
      JsonStrings = jsonStrings;
      // This value is what callers see if the write never reaches one of the places that set a
      // status.
      AusStatus = "Unbekannter Fehler";
      // Count() enumerates the sequence here, before writing, only to preset the list capacity. A
      // null argument already throws an ArgumentNullException at this point.
      ErzeugteGridRegistrationGuids = new List<string>(jsonStrings.Count());
    }

    /// <summary>
    /// Schreibt die Objektdaten in die Oracle-Datenbank
    /// Die JsonStrings müssen dafür vorher angegeben werden.
    /// </summary>
    public void SchreibeGridRegistrationNachOracle()
    {
      // Erzeuge die Objekte aus json-Strings
      try
      {
        // Any exception from deserialization or from the input checks is turned into a status
        // text. The method then returns before a connection is opened.
        ErzeugeGridRegistrationObjekte();
      }
      catch (Exception ex)
      {
        // For example, when every string is empty, AusStatus becomes this prefix followed by "Alle
        // Json-Strings sind leer".
        AusStatus = "Fehler beim Erzeugen der Objekte aus json: " + ex.Message;
        return;
      }
      // DB-Connection aufbauen
      if (_factory == null)
      {
        // The provider is found through its invariant name. That name has to be registered with
        // DbProviderFactories in the running application, or this call throws and the exception
        // leaves the method.
        _factory = DbProviderFactories.GetFactory("Oracle.ManagedDataAccess.Client");
      }
      // The builder comes from the same factory, so its keywords follow the provider's
      // connection-string syntax.
      DbConnectionStringBuilder connectionStringBuilder = _factory.CreateConnectionStringBuilder();
      // The full connect descriptor is written inline from _oracleHost and _oracleServiceName, so
      // no tnsnames entry is needed. For example, with host H and service S this yields HOST=H,
      // PORT=1521 and SERVICE_NAME=S.
      connectionStringBuilder.Add("Data Source", "(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=" + _oracleHost + ")(PORT=1521))(CONNECT_DATA=(SERVICE_NAME=" + _oracleServiceName + ")))");
      // The builder quotes and joins each key/value pair into the final ConnectionString that is
      // read at the Open step.
      connectionStringBuilder.Add("User Id", "PORTAL_WRITER");
      connectionStringBuilder.Add("Password", "<DB_PASSWORD>");

      // DB-Connection verwenden
      _commands = new List<DbCommand>();
      // The new connection is assigned to the local variable and to the field at the same time.
      // The using block disposes it on every exit, including the early returns after a failed
      // insert or commit.
      using (DbConnection connection = _connection = _factory.CreateConnection())
      {
        // The connection string has to be in place before Open, because Open uses it to reach the
        // database.
        _connection.ConnectionString = connectionStringBuilder.ConnectionString;
        // Opening here, before any command is built, means a network or login failure is thrown
        // out of the method rather than reported in AusStatus.
        _connection.Open();
        // All inserts share this one local transaction, so the whole batch of registrations either
        // becomes visible together or not at all.
        using (DbTransaction transaction = _connection.BeginTransaction())
        {

          // Sql-Commands in Liste aufbauen
          foreach (Rootobject gridRegistration in _gridRegistrations)
          {
            // Füge die guid der gridregistration zur Rückgabe hinzu
            ErzeugteGridRegistrationGuids.Add(gridRegistration.GridRegistration.Id_guid);
            // Sql für GridRegistration
            _rootobject = gridRegistration;
            // Each registration's own row is queued first, ahead of its related rows. Its parent
            // argument is null because a registration has no parent.
            _commands.Add(GibDbCommand(gridRegistration.GridRegistration, null));

            // Sql für Activities
            if (gridRegistration.GridRegistration.Activities?.Count > 0)
            {
              // The `?.Count > 0` test treats a null list like an empty one. For a null list the
              // lifted comparison `null > 0` is false, so nothing is queued.
              foreach (Activity activity in gridRegistration.GridRegistration.Activities)
              {
                // The registration guid is passed as the parent, and the Activity branch binds it
                // to id_gridregistration.
                _commands.Add(GibDbCommand(activity, gridRegistration.GridRegistration.Id_guid));
              }
            }
            // Sql für ConnectionObject
            if (gridRegistration.GridRegistration.ConnectionObject != null)
            {
              // No parent guid is passed. The registration row already stores this object's guid
              // in id_connectionobject.
              _commands.Add(GibDbCommand(gridRegistration.GridRegistration.ConnectionObject, null));
            }
            // Sql für ConnectionObjectAdditionalInfo
            if (gridRegistration.GridRegistration.ConnectionObjectAdditionalInfo != null)
            {
              // The guid is passed along, but the ConnectionObjectAdditionalInfo branch binds no
              // parent column, so only this object's own guid and data are written.
              _commands.Add(GibDbCommand(gridRegistration.GridRegistration.ConnectionObjectAdditionalInfo, gridRegistration.GridRegistration.Id_guid));
            }

            // Sql für Consumers
            if (gridRegistration.GridRegistration.Consumers?.Count > 0)
            {
              foreach (Consumer consumer in gridRegistration.GridRegistration.Consumers)
              {
                // One insert is queued per consumer, each carrying the registration guid as its
                // parent.
                _commands.Add(GibDbCommand(consumer, gridRegistration.GridRegistration.Id_guid));
              }
            }
            // Sql für Customer
            if (gridRegistration.GridRegistration.Customer != null)
            {
              // The customer object is handed to GibDbCommand, whose type checks choose its table.
              // The registration row holds the link through id_customer.
              _commands.Add(GibDbCommand(gridRegistration.GridRegistration.Customer, null));
            }
            // Sql für ExistingFeeders
            if (gridRegistration.GridRegistration.ExistingFeeders?.Count > 0)
            {
              foreach (ExistingFeeder existingFeeder in gridRegistration.GridRegistration.ExistingFeeders)
              {
                // Existing feeders are queued one by one with the registration guid as their
                // parent.
                _commands.Add(GibDbCommand(existingFeeder, gridRegistration.GridRegistration.Id_guid));
              }
            }
            // Sql für InvoiceContact
            if (gridRegistration.GridRegistration.InvoiceContact != null)
            {
              // The invoice contact is inserted on its own. The registration refers to it through
              // id_invoicecontact.
              _commands.Add(GibDbCommand(gridRegistration.GridRegistration.InvoiceContact, null));
            }
            // Sql für Metering Concept 
            if (gridRegistration.GridRegistration.MeteringConcept != null)
            {
              // The metering concept row is queued before its image document. The concept stores
              // the document's guid in id_imagedocument.
              _commands.Add(GibDbCommand(gridRegistration.GridRegistration.MeteringConcept, null));
              if (gridRegistration.GridRegistration.MeteringConcept.ImageDocument != null)
              {
                // A null parent is passed. For this reason the Document branch writes NULL into
                // id_gridregistration for image documents.
                _commands.Add(GibDbCommand(gridRegistration.GridRegistration.MeteringConcept.ImageDocument, null));
              }
            }
            // Sql für Producers
            if (gridRegistration.GridRegistration.Producers?.Count > 0)
            {
              foreach (Producer producer in gridRegistration.GridRegistration.Producers)
              {
                // One producer insert is queued per element, each linked to the registration guid.
                _commands.Add(GibDbCommand(producer, gridRegistration.GridRegistration.Id_guid));
              }
            }
            // Sql für PvModles
            if (gridRegistration.GridRegistration.PvModules?.Count > 0)
            {
              foreach (PVModule pVModule in gridRegistration.GridRegistration.PvModules)
              {
                // One PV module insert is queued per element, each linked to the registration
                // guid.
                _commands.Add(GibDbCommand(pVModule, gridRegistration.GridRegistration.Id_guid));
              }
            }
            // Sql für Storage Concept
            if (gridRegistration.GridRegistration.StorageConcept != null)
            {
              // The storage concept and its optional image document are queued in the same way as
              // the metering concept.
              _commands.Add(GibDbCommand(gridRegistration.GridRegistration.StorageConcept, null));
              if (gridRegistration.GridRegistration.StorageConcept.ImageDocument != null)
              {
                // This call also passes a null parent, so the document row's id_gridregistration
                // becomes NULL.
                _commands.Add(GibDbCommand(gridRegistration.GridRegistration.StorageConcept.ImageDocument, null));
              }
            }
            // Sql für Storages
            if (gridRegistration.GridRegistration.Storages?.Count > 0)
            {
              foreach (Storage storage in gridRegistration.GridRegistration.Storages)
              {
                // One storage insert is queued per element, each linked to the registration guid.
                _commands.Add(GibDbCommand(storage, gridRegistration.GridRegistration.Id_guid));
              }
            }
            // Sql für Technician 
            if (gridRegistration.GridRegistration.Technician != null)
            {
              // The technician's row is queued first. Its nested contact data and business partner
              // follow, each only when present.
              _commands.Add(GibDbCommand(gridRegistration.GridRegistration.Technician, null));
              // Sql für ContactData Technician
              if (gridRegistration.GridRegistration.Technician.ContactData != null)
              {
                // The technician guid is handed over as the parent, but the contact-data SQL has
                // no parent column. Only the contact's own guid is written for it.
                _commands.Add(GibDbCommand(gridRegistration.GridRegistration.Technician.ContactData, gridRegistration.GridRegistration.Technician.Id_guid));
              }
              if (gridRegistration.GridRegistration.Technician.BusinessPartner != null)
              {
                // The business partner is queued after the technician. Its own contact data
                // follows directly.
                _commands.Add(GibDbCommand(gridRegistration.GridRegistration.Technician.BusinessPartner, null));
                if (gridRegistration.GridRegistration.Technician.BusinessPartner.ContactData != null)
                {
                  // This contact row is the one the business-partner row refers to through
                  // id_contactdata.
                  _commands.Add(GibDbCommand(gridRegistration.GridRegistration.Technician.BusinessPartner.ContactData, null));
                }
              }
            }
            // Sql für Uploads (Documents)
            if (gridRegistration.GridRegistration.Uploads?.Count > 0)
            {
              // Each uploaded document is inserted with the registration guid in
              // id_gridregistration, unlike the image documents queued above.
              foreach (Document document in gridRegistration.GridRegistration.Uploads)
              {
                _commands.Add(GibDbCommand(document, gridRegistration.GridRegistration.Id_guid));
              }
            }
          }
          // commands absetzen
          foreach (var dbCommand in _commands)
          {
            // Commands run strictly in list order, and each registration's commands are grouped
            // together, in the order in which they were added.
            try
            {
              // ODP.NET runs commands on a connection inside the local transaction started above,
              // so no per-command Transaction assignment appears here.
              dbCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
              // The first failing insert stops the loop. The rollback undoes every insert already
              // executed in this batch, including those of earlier registrations, and later
              // commands are never run.
              transaction?.Rollback();
              // The message gives no sign of which command failed. Only the provider's exception
              // text is appended.
              AusStatus = "Fehler beim Schreiben in die Datenbank: " + ex.Message;
              return;
            }
          }
          try
          {
            // The commit is reached only after every queued command has succeeded. AusStatus
            // becomes "ok" only when the commit itself returns normally.
            transaction.Commit();
            AusStatus = "ok";
          }
          catch (Exception ex)
          {
            // A failed commit is reported like an insert failure. The transaction is disposed when
            // the using block exits.
            AusStatus = "Fehler beim Bestätigen der Transaktion: " + ex.Message;
            return;
          }


        }

      }

    }
    #endregion

    #region private Methoden

    /// <summary>
    /// Fills _gridRegistrations from JsonStrings and keeps each original string on its object for
    /// the jsontext column. Errors are raised as exceptions, which the caller converts into
    /// AusStatus.
    /// </summary>
    private void ErzeugeGridRegistrationObjekte()
    {
      // A null sequence is rejected with an explicit message before any deserialization starts.
      if (JsonStrings == null) { throw new Exception("Keine Json-Strings übergeben"); }
      // All() returns true for an empty sequence, so an empty input also throws here. A mix of
      // empty and non-empty strings passes this check, and an empty string then fails inside
      // Deserialize.
      if (JsonStrings.All(js => string.IsNullOrEmpty(js))) { throw new Exception("Alle Json-Strings sind leer"); }

      // The list is created only once. A second call on the same instance appends to the
      // registrations that are already there.
      if (_gridRegistrations == null)
      {
        _gridRegistrations = new List<Rootobject>();
      }
      foreach (string json in JsonStrings)
      {
        // The camel-case policy maps JSON names onto the C# properties, so a property DeviceNo
        // reads the key "deviceNo". Matching stays case-sensitive, so a key "DeviceNo" would be
        // ignored. The JSON literal "null" yields null, and the next line then throws.
        var rootobject = JsonSerializer.Deserialize<LORBEVEL.InstallateurPortal.Rootobject>(json, new JsonSerializerOptions() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase });
        // The untouched input text is stored so that the GridRegistration branch can write it into
        // the CLOB column.
        rootobject.JsonText = json;
        _gridRegistrations.Add(rootobject);
      }


    }


    /// <summary>
    /// Builds one unexecuted INSERT for a single object: it checks the object's runtime type, picks
    /// the matching SQL constant and binds every placeholder. idMutterObjekt is bound to
    /// id_gridregistration in the child branches. The conventions are the same throughout: null or
    /// empty strings become DBNull, nullable numbers become DBNull when they have no value, and
    /// nullable booleans become "1", "0" or DBNull.
    /// </summary>
    DbCommand GibDbCommand(GridRegistrationBase jsonObjekt, string idMutterObjekt)
    {
      // The command comes from the open shared connection, so this method only works while
      // SchreibeGridRegistrationNachOracle is inside its using block. The cast requires an Oracle
      // provider.
      OracleCommand command = (OracleCommand)_connection.CreateCommand();
      // ODP.NET binds by position unless told otherwise. Name binding is what lets each branch add
      // parameters in an order that differs from the SQL column list, as with id_guid, which is
      // added first but listed last.
      command.BindByName = true;
      // Each branch is selected by the runtime type. The first matching `is` test wins, so the
      // order of these tests matters if one of these types derives from another.
      if (jsonObjekt is GridRegistration)
      {
        GridRegistration gridRegistration = jsonObjekt as GridRegistration;
        // The registration branch is the only one that reads the shared _rootobject field, because
        // JsonText and DeviceNo live on the root object and not on the GridRegistration itself.
        command.CommandText = sqlGridRegistration;
        OracleParameter param;
        param = new OracleParameter();
        // The guid is bound without a null check, so a missing guid is written as whatever value
        // the provider binds for null.
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = gridRegistration.Id_guid;
        command.Parameters.Add(param);

        param = new OracleParameter();
        // This name differs from the ":jsontext" in the SQL only in case. Name binding is expected
        // to match it against that placeholder.
        param.ParameterName = ":jsonText";
        param.OracleDbType = OracleDbType.Clob;
        // The CLOB type lets the full JSON text exceed the size limit of a VARCHAR2 bind.
        param.Value = _rootobject.JsonText;
        command.Parameters.Add(param);

        param = new OracleParameter();
        param.ParameterName = ":deviceNo";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = _rootobject.DeviceNo;
        command.Parameters.Add(param);

        param = new OracleParameter();
        param.ParameterName = ":kommentar";
        param.OracleDbType = OracleDbType.Varchar2;
        // IsNullOrEmpty maps both null and "" to NULL, so an empty comment and a missing comment
        // look the same in the table.
        if (!string.IsNullOrEmpty(gridRegistration.Kommentar))
        {
          param.Value = gridRegistration.Kommentar;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

        param = new OracleParameter();
        param.ParameterName = ":companyLocationReference";
        param.OracleDbType = OracleDbType.Int32;
        // The null-conditional chain covers two cases at once. A missing CompanyLocation and a
        // CompanyLocation whose Id has no value both give NULL, and `.Value` unwraps the nullable
        // only after that check.
        if (gridRegistration.CompanyLocation?.Id != null)
        {
          param.Value = gridRegistration.CompanyLocation.Id.Value;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":connectionFuseAmplitude";
        param.OracleDbType = OracleDbType.Double;
        // Nullable doubles are bound as they are when they have a value. For example, 63.0 stays
        // 63.0, and an absent value becomes NULL.
        if (gridRegistration.ConnectionFuseAmplitude != null)
        {
          param.Value = gridRegistration.ConnectionFuseAmplitude;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_connectionObject";
        param.OracleDbType = OracleDbType.Varchar2;

        // The link column receives the guid of the related object when it is present. That
        // object's own row is queued separately by the caller.
        if (gridRegistration.ConnectionObject != null)
        {
          param.Value = gridRegistration.ConnectionObject.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

        param = new OracleParameter();
        param.ParameterName = ":id_connectionObjectAdditionalInfo";
        param.OracleDbType = OracleDbType.Varchar2;
        if (gridRegistration.ConnectionObjectAdditionalInfo != null)
        {
          param.Value = gridRegistration.ConnectionObjectAdditionalInfo.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":consumptionOver30kw";
        param.OracleDbType = OracleDbType.Varchar2;
        // A nullable bool becomes a one-character string: true gives "1", false gives "0" and null
        // gives NULL, so three states survive in the text column.
        if (gridRegistration.ConsumptionOver30kw != null)
        {
          param.Value = gridRegistration.ConsumptionOver30kw == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":contractedConnectionPower";
        param.OracleDbType = OracleDbType.Double;
        if (gridRegistration.ContractedConnectionPower != null)
        {
          param.Value = gridRegistration.ContractedConnectionPower;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_customer";
        param.OracleDbType = OracleDbType.Varchar2;
        // The customer's guid is written even though the customer row is inserted later in the
        // same transaction.
        if (gridRegistration.Customer != null)
        {
          param.Value = gridRegistration.Customer.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":feedInManagementInfo";
        param.OracleDbType = OracleDbType.Varchar2;
        // Free-text enumerations such as this one are written unchanged whenever they are not
        // empty.
        if (!string.IsNullOrEmpty(gridRegistration.FeedInManagementInfo))
        {
          param.Value = gridRegistration.FeedInManagementInfo;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":feedingPlantType";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(gridRegistration.FeedingPlantType))
        {
          param.Value = gridRegistration.FeedingPlantType;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":gridRegistrationType";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(gridRegistration.GridRegistrationType))
        {
          param.Value = gridRegistration.GridRegistrationType;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":hasDifferentInvoiceContact";
        param.OracleDbType = OracleDbType.Varchar2;
        if (gridRegistration.HasDifferentInvoiceContact != null)
        {
          param.Value = gridRegistration.HasDifferentInvoiceContact == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":hasInstalledDevices";
        param.OracleDbType = OracleDbType.Varchar2;
        if (gridRegistration.HasInstalledDevices != null)
        {
          param.Value = gridRegistration.HasInstalledDevices == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":hasStorage";
        param.OracleDbType = OracleDbType.Varchar2;
        if (gridRegistration.HasStorage != null)
        {
          param.Value = gridRegistration.HasStorage == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        // Unlike most fields, the numeric id is bound without a null check.
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        param.Value = gridRegistration.Id;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_invoiceContact";
        param.OracleDbType = OracleDbType.Varchar2;
        if (gridRegistration.InvoiceContact != null)
        {
          param.Value = gridRegistration.InvoiceContact.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":isEEGExtention";
        param.OracleDbType = OracleDbType.Varchar2;
        // This yes/no flag follows the same "1"/"0"/NULL mapping as the other nullable booleans.
        if (gridRegistration.IsEEGExtention != null)
        {
          param.Value = gridRegistration.IsEEGExtention == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_meteringConcept";
        param.OracleDbType = OracleDbType.Varchar2;
        // The metering concept's guid is written here, and its own row follows later in the list.
        if (gridRegistration.MeteringConcept != null)
        {
          param.Value = gridRegistration.MeteringConcept.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":powerGenerationSource";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(gridRegistration.PowerGenerationSource))
        {
          param.Value = gridRegistration.PowerGenerationSource;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        // The parameter name is already all lowercase and matches the SQL placeholder exactly.
        param.ParameterName = ":mastrnumber";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(gridRegistration.MaStRNumber))
        {
          param.Value = gridRegistration.MaStRNumber;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":shortDescription";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(gridRegistration.ShortDescription))
        {
          param.Value = gridRegistration.ShortDescription;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":state";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(gridRegistration.State))
        {
          param.Value = gridRegistration.State;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        // A nullable date is bound with its full time part. Only placeInService below is
        // truncated.
        param.ParameterName = ":stateModifiedDate";
        param.OracleDbType = OracleDbType.Date;
        if (gridRegistration.StateModifiedDate != null)
        {
          param.Value = gridRegistration.StateModifiedDate;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_storageConcept";
        param.OracleDbType = OracleDbType.Varchar2;
        if (gridRegistration.StorageConcept != null)
        {
          param.Value = gridRegistration.StorageConcept.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_technician";
        param.OracleDbType = OracleDbType.Varchar2;
        // The technician's guid links this registration to the technician row queued after it.
        if (gridRegistration.Technician != null)
        {
          param.Value = gridRegistration.Technician.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":placeInService";
        param.OracleDbType = OracleDbType.Date;
        // PlaceInServiceDatum is optional, and so is its container. Either one missing gives NULL.
        if (gridRegistration.PlaceInService?.PlaceInServiceDatum != null)
        {
          // `.Date` drops the time of day. For example, a value at 14:30 is stored at 00:00 of the
          // same day.
          param.Value = gridRegistration.PlaceInService.PlaceInServiceDatum.Value.Date;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":version";
        param.OracleDbType = OracleDbType.Int32;
        // The version is bound without a null check, like the id above.
        param.Value = gridRegistration.Version;
        command.Parameters.Add(param);
      }
      else if (jsonObjekt is Activity)
      {
        Activity activity = jsonObjekt as Activity;
        // The activity branch links its row to the registration by binding the parent guid passed
        // by the caller.
        command.CommandText = sqlActivity;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = activity.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_gridregistration";
        param.OracleDbType = OracleDbType.Varchar2;
        // The parent guid is passed through as given. The only caller passes the registration's
        // Id_guid here.
        param.Value = idMutterObjekt;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":createdBy";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(activity.CreatedBy))
        {
          param.Value = activity.CreatedBy;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":createdDate";
        param.OracleDbType = OracleDbType.Date;
        // A missing creation date is written as NULL. Otherwise the full date and time are kept.
        if (activity.CreatedDate != null)
        {
          param.Value = activity.CreatedDate;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":description";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(activity.Description))
        {
          param.Value = activity.Description;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        // The id is nullable here, so an activity without an id is still inserted, with NULL in
        // that column.
        if (activity.Id != null)
        {
          param.Value = activity.Id.Value;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":lastModifiedBy";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(activity.LastModifiedBy))
        {
          param.Value = activity.LastModifiedBy;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":modifiedDate";
        param.OracleDbType = OracleDbType.Date;
        // The modification date uses the same null-or-value rule as the creation date.
        if (activity.ModifiedDate != null)
        {
          param.Value = activity.ModifiedDate;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":state";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(activity.State))
        {
          param.Value = activity.State;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        // The property and placeholder named typ are written unchanged when they are not empty.
        param.ParameterName = ":typ";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(activity.Typ))
        {
          param.Value = activity.Typ;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }

      else if (jsonObjekt is ConnectionObject)
      {
        ConnectionObject connectionObject = jsonObjekt as ConnectionObject;
        // This is the only branch that trims address fields before binding them: City, Street,
        // StreetNo, StreetNoAddition and ZipCode.
        command.CommandText = sqlConnectionObject;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = connectionObject.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":city";
        param.OracleDbType = OracleDbType.Varchar2;
        // Emptiness is tested before trimming, so a value of only spaces passes the test and trims
        // to "". Oracle treats an empty VARCHAR2 value as NULL, so the result is still NULL.
        if (!string.IsNullOrEmpty(connectionObject.City))
        {
          // For example, "  Musterstadt " is stored as "Musterstadt". Leading and trailing
          // whitespace is removed, and inner spaces stay.
          param.Value = connectionObject.City.Trim();
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":connectionYear";
        // The connection year is bound as text, so any string from the JSON is accepted unchanged.
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.ConnectionYear))
        {
          param.Value = connectionObject.ConnectionYear;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":corridorNumber";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.CorridorNumber))
        {
          param.Value = connectionObject.CorridorNumber;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":country";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.Country))
        {
          param.Value = connectionObject.Country;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":developmentAreaName";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.DevelopmentAreaName))
        {
          param.Value = connectionObject.DevelopmentAreaName;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":district";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.District))
        {
          param.Value = connectionObject.District;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":gasConnectionState";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.GasConnectionState))
        {
          param.Value = connectionObject.GasConnectionState;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":gasPartialPayment";
        // The partial payment is numeric and follows the nullable-double rule.
        param.OracleDbType = OracleDbType.Double;
        if (connectionObject.GasPartialPayment != null)
        {
          param.Value = connectionObject.GasPartialPayment;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":gasPressure";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.GasPressure))
        {
          param.Value = connectionObject.GasPressure;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":gisAddressPoint";
        param.OracleDbType = OracleDbType.Varchar2;
        // The GIS fields are plain strings, bound unchanged whenever they are not empty.
        if (!string.IsNullOrEmpty(connectionObject.GisAddressPoint))
        {
          param.Value = connectionObject.GisAddressPoint;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":gisHouseConnectionPoint";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.GisHouseConnectionPoint))
        {
          param.Value = connectionObject.GisHouseConnectionPoint;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":gisId";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.GisId))
        {
          param.Value = connectionObject.GisId;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":gisRequestedLine";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.GisRequestedLine))
        {
          param.Value = connectionObject.GisRequestedLine;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":latitude";
        // Coordinates are optional doubles. A missing latitude or longitude becomes NULL
        // independently of the other.
        param.OracleDbType = OracleDbType.Double;
        if (connectionObject.Latitude != null)
        {
          param.Value = connectionObject.Latitude;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":longitude";
        param.OracleDbType = OracleDbType.Double;
        if (connectionObject.Longitude != null)
        {
          param.Value = connectionObject.Longitude;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":orgUnitCode";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.OrgUnitCode))
        {
          param.Value = connectionObject.OrgUnitCode;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":orgUnitDesc";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.OrgUnitDesc))
        {
          param.Value = connectionObject.OrgUnitDesc;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":sapLocationId";
        param.OracleDbType = OracleDbType.Varchar2;
        // The location id is copied as text without any format check.
        if (!string.IsNullOrEmpty(connectionObject.SapLocationId))
        {
          param.Value = connectionObject.SapLocationId;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":street";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.Street))
        {
          param.Value = connectionObject.Street.Trim();
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":streetNo";
        param.OracleDbType = OracleDbType.Varchar2;
        // Trimming the house number keeps values such as " 12a " consistent as "12a".
        if (!string.IsNullOrEmpty(connectionObject.StreetNo))
        {
          param.Value = connectionObject.StreetNo.Trim();
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":streetNoAddition";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(connectionObject.StreetNoAddition))
        {
          param.Value = connectionObject.StreetNoAddition.Trim();
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":zipCode";
        param.OracleDbType = OracleDbType.Varchar2;
        // The zip code is trimmed like the other address parts, so " 12345" and "12345" are stored
        // the same way.
        if (!string.IsNullOrEmpty(connectionObject.ZipCode))
        {
          param.Value = connectionObject.ZipCode.Trim();
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is ConnectionObjectAdditionalInfo)
      {
        ConnectionObjectAdditionalInfo objectAdditionalInfo = jsonObjekt as ConnectionObjectAdditionalInfo;
        // The additional-info branch has no parent column. Only its own guid identifies the row.
        command.CommandText = sqlConnectionObjectAdditionalInfo;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = objectAdditionalInfo.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":buildingType";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(objectAdditionalInfo.BuildingType))
        {
          param.Value = objectAdditionalInfo.BuildingType;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":isNewBuilding";
        param.OracleDbType = OracleDbType.Varchar2;
        // IsNewBuilding follows the "1"/"0"/NULL mapping for nullable booleans.
        if (objectAdditionalInfo.IsNewBuilding != null)
        {
          param.Value = objectAdditionalInfo.IsNewBuilding == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":numberOfFlats";
        param.OracleDbType = OracleDbType.Int32;
        // The count fields are bound as Int32 when present. For example, 6 flats are stored as 6,
        // and a missing count becomes NULL.
        if (objectAdditionalInfo.NumberOfFlats != null)
        {
          param.Value = objectAdditionalInfo.NumberOfFlats;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":numberOfUsers";
        param.OracleDbType = OracleDbType.Int32;
        if (objectAdditionalInfo.NumberOfUsers != null)
        {
          param.Value = objectAdditionalInfo.NumberOfUsers;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":numberOfOtherUsers";
        param.OracleDbType = OracleDbType.Int32;
        if (objectAdditionalInfo.NumberOfOtherUsers != null)
        {
          param.Value = objectAdditionalInfo.NumberOfOtherUsers;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":objectUsage";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(objectAdditionalInfo.ObjectUsage))
        {
          param.Value = objectAdditionalInfo.ObjectUsage;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is Consumer)
      {
        Consumer consumer = jsonObjekt as Consumer;
        // The consumer branch binds over thirty columns. Each is independent, and only the parent
        // guid is supplied by the caller.
        command.CommandText = sqlConsumer;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = consumer.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_gridregistration";
        param.OracleDbType = OracleDbType.Varchar2;
        // The parent guid is bound without a check. The caller passes the registration guid for
        // every consumer.
        param.Value = idMutterObjekt;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":acCurrent";
        param.OracleDbType = OracleDbType.Varchar2;
        // The AC current is a string in this model and is stored as text, not as a number.
        if (!string.IsNullOrEmpty(consumer.AcCurrent))
        {
          param.Value = consumer.AcCurrent;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":chargeDeviceAvailable";
        param.OracleDbType = OracleDbType.Varchar2;
        // Charge-device availability uses the three-state string mapping: true is "1", false is
        // "0" and null is NULL.
        if (consumer.ChargeDeviceAvailable != null)
        {
          param.Value = consumer.ChargeDeviceAvailable == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":chargingPointsNumber";
        param.OracleDbType = OracleDbType.Int32;
        // The number of charging points is an optional integer.
        if (consumer.ChargingPointsNumber != null)
        {
          param.Value = consumer.ChargingPointsNumber;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":chargingRangeFrom";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.ChargingRangeFrom != null)
        {
          param.Value = consumer.ChargingRangeFrom;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":chargingRateTo";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.ChargingRateTo != null)
        {
          param.Value = consumer.ChargingRateTo;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":chargingStationinterface";
        param.OracleDbType = OracleDbType.Varchar2;
        if (consumer.ChargingStationinterface != null)
        {
          param.Value = consumer.ChargingStationinterface == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":consumptionPower";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.ConsumptionPower != null)
        {
          param.Value = consumer.ConsumptionPower;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":anzahl";
        param.OracleDbType = OracleDbType.Int32;
        // The count field named anzahl is an optional integer, bound as Int32.
        if (consumer.Anzahl != null)
        {
          param.Value = consumer.Anzahl;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":deviceType";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(consumer.DeviceType))
        {
          param.Value = consumer.DeviceType;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":deviceTypeName";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(consumer.DeviceTypeName))
        {
          param.Value = consumer.DeviceTypeName;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":extractionPowerMax";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.ExtractionPowerMax != null)
        {
          param.Value = consumer.ExtractionPowerMax;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":feedPowerMax";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.FeedPowerMax != null)
        {
          param.Value = consumer.FeedPowerMax;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":heatPumpType";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(consumer.HeatPumpType))
        {
          param.Value = consumer.HeatPumpType;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":heatSource";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(consumer.HeatSource))
        {
          param.Value = consumer.HeatSource;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":heatingPower";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.HeatingPower != null)
        {
          param.Value = consumer.HeatingPower;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":hotWaterSupplyPowerUsage";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.HotWaterSupplyPowerUsage != null)
        {
          param.Value = consumer.HotWaterSupplyPowerUsage;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":hotWaterSupplyType";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(consumer.HotWaterSupplyType))
        {
          param.Value = consumer.HotWaterSupplyType;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        // The id may be absent, and consumers without one are still inserted.
        if (consumer.Id != null)
        {
          param.Value = consumer.Id;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":interruptibleChargingSystem";
        param.OracleDbType = OracleDbType.Varchar2;
        if (consumer.InterruptibleChargingSystem != null)
        {
          param.Value = consumer.InterruptibleChargingSystem == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":location";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(consumer.Location))
        {
          param.Value = consumer.Location;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":manufacturer";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(consumer.Manufacturer))
        {
          param.Value = consumer.Manufacturer;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":manufacturerDeclaration";
        param.OracleDbType = OracleDbType.Varchar2;
        // The manufacturer declaration is a nullable bool and is stored as "1"/"0"/NULL like the
        // other flags.
        if (consumer.ManufacturerDeclaration != null)
        {
          param.Value = consumer.ManufacturerDeclaration == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":maxConsumptionPower";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.MaxConsumptionPower != null)
        {
          param.Value = consumer.MaxConsumptionPower;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":maxStartingCurrent";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.MaxStartingCurrent != null)
        {
          param.Value = consumer.MaxStartingCurrent;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":operationalMode";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(consumer.OperationalMode))
        {
          param.Value = consumer.OperationalMode;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":performancePower";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.PerformancePower != null)
        {
          param.Value = consumer.PerformancePower;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":power";
        param.OracleDbType = OracleDbType.Varchar2;
        // Power is a string here while powerDIN below is numeric, so the two columns take
        // different kinds of values.
        if (!string.IsNullOrEmpty(consumer.Power))
        {
          param.Value = consumer.Power;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":powerDIN";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.PowerDIN != null)
        {
          param.Value = consumer.PowerDIN;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":roomHeatingSupplyPowerUsage";
        param.OracleDbType = OracleDbType.Double;
        if (consumer.RoomHeatingSupplyPowerUsage != null)
        {
          param.Value = consumer.RoomHeatingSupplyPowerUsage;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":roomHeatingType";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(consumer.RoomHeatingType))
        {
          param.Value = consumer.RoomHeatingType;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":sitePlanAvailable";
        param.OracleDbType = OracleDbType.Varchar2;
        // Site-plan availability uses the same three-state mapping.
        if (consumer.SitePlanAvailable != null)
        {
          param.Value = consumer.SitePlanAvailable == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":switchingTime";
        param.OracleDbType = OracleDbType.Varchar2;
        // The switching time is stored as free text without parsing.
        if (!string.IsNullOrEmpty(consumer.SwitchingTime))
        {
          param.Value = consumer.SwitchingTime;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is ContactData)
      {
        ContactData contactData = jsonObjekt as ContactData;
        // Unlike ConnectionObject, this branch trims only the zip code. All other fields are
        // written exactly as received.
        command.CommandText = sqlContactData;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = contactData.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":city";
        param.OracleDbType = OracleDbType.Varchar2;
        // A city with surrounding spaces is kept with those spaces here, unlike in the
        // connection-object branch.
        if (!string.IsNullOrEmpty(contactData.City))
        {
          param.Value = contactData.City;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":company";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.Company))
        {
          param.Value = contactData.Company;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":companyAddition";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.CompanyAddition))
        {
          param.Value = contactData.CompanyAddition;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":contactType";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.ContactType))
        {
          param.Value = contactData.ContactType;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":country";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.Country))
        {
          param.Value = contactData.Country;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":department";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.Department))
        {
          param.Value = contactData.Department;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":firstName";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.FirstName))
        {
          param.Value = contactData.FirstName;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":lastName";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.LastName))
        {
          param.Value = contactData.LastName;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":latitude";
        param.OracleDbType = OracleDbType.Double;
        // The contact's coordinates are optional doubles, mapped in the same way as on the
        // connection object.
        if (contactData.Latitude != null)
        {
          param.Value = contactData.Latitude;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":longitude";
        param.OracleDbType = OracleDbType.Double;
        if (contactData.Longitude != null)
        {
          param.Value = contactData.Longitude;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":mail";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.Mail))
        {
          param.Value = contactData.Mail;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":mobile";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.Mobile))
        {
          param.Value = contactData.Mobile;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":noStreetAvailable";
        param.OracleDbType = OracleDbType.Varchar2;
        // A missing NoStreetAvailable becomes NULL rather than "0", so "not stated" and "no" stay
        // distinguishable.
        if (contactData.NoStreetAvailable != null)
        {
          param.Value = contactData.NoStreetAvailable == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":phone";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.Phone))
        {
          param.Value = contactData.Phone;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":salutation";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.Salutation))
        {
          param.Value = contactData.Salutation;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":street";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.Street))
        {
          param.Value = contactData.Street;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":streetNo";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.StreetNo))
        {
          param.Value = contactData.StreetNo;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":streetNoAddition";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.StreetNoAddition))
        {
          param.Value = contactData.StreetNoAddition;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":zipCode";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(contactData.ZipCode))
        {
          // Only the zip code is trimmed. For example, "12345 " becomes "12345".
          param.Value = contactData.ZipCode.Trim();
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is ExistingFeeder)
      {
        ExistingFeeder existingFeeder = jsonObjekt as ExistingFeeder;
        // Feeders need the parent guid and little more, so only three data columns are bound.
        command.CommandText = sqlExistingFeeder;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = existingFeeder.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_gridregistration";
        param.OracleDbType = OracleDbType.Varchar2;
        // The registration guid from the caller is written as the parent link.
        param.Value = idMutterObjekt;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        if (existingFeeder.Id != null)
        {
          param.Value = existingFeeder.Id;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":power";
        param.OracleDbType = OracleDbType.Varchar2;
        // The feeder's power is text in this model, so units or ranges in the string are stored
        // unchanged.
        if (!string.IsNullOrEmpty(existingFeeder.Power))
        {
          param.Value = existingFeeder.Power;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":powerGenerationSource";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(existingFeeder.PowerGenerationSource))
        {
          param.Value = existingFeeder.PowerGenerationSource;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is MeteringConcept)
      {
        MeteringConcept meteringConcept = jsonObjekt as MeteringConcept;
        // The metering-concept branch binds the link to its image document as well as its own
        // columns.
        command.CommandText = sqlMeteringConcept;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = meteringConcept.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":description";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(meteringConcept.Description))
        {
          param.Value = meteringConcept.Description;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        if (meteringConcept.Id != null)
        {
          param.Value = meteringConcept.Id;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_imageDocument";
        param.OracleDbType = OracleDbType.Varchar2;
        // When an image document exists, its guid is stored here. The caller queues the document
        // row right after this one.
        if (meteringConcept.ImageDocument != null)
        {
          param.Value = meteringConcept.ImageDocument.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":isCommercialAccountingForwarding";
        param.OracleDbType = OracleDbType.Varchar2;
        // The three forwarding and feed flags each use the "1"/"0"/NULL mapping.
        if (meteringConcept.IsCommercialAccountingForwarding != null)
        {
          param.Value = meteringConcept.IsCommercialAccountingForwarding == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":isFullFeedIn";
        param.OracleDbType = OracleDbType.Varchar2;
        if (meteringConcept.IsFullFeedIn != null)
        {
          param.Value = meteringConcept.IsFullFeedIn == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":isFullFeedOut";
        param.OracleDbType = OracleDbType.Varchar2;
        if (meteringConcept.IsFullFeedOut != null)
        {
          param.Value = meteringConcept.IsFullFeedOut == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":name";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(meteringConcept.Name))
        {
          param.Value = meteringConcept.Name;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":typ";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(meteringConcept.Typ))
        {
          param.Value = meteringConcept.Typ;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is Document)
      {
        Document document = jsonObjekt as Document;
        // This branch serves both uploads and concept images. The two cases differ only in whether
        // a parent guid is supplied.
        command.CommandText = sqlDocument;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = document.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_gridregistration";
        param.OracleDbType = OracleDbType.Varchar2;
        // This is the only branch that checks the parent guid. A null or empty guid becomes NULL,
        // which is how documents without a registration are written.
        if (!string.IsNullOrEmpty(idMutterObjekt))
        {
          param.Value = idMutterObjekt;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

        param = new OracleParameter();
        param.ParameterName = ":cokDocId";
        param.OracleDbType = OracleDbType.Varchar2;
        // The external document id is stored as text when it is present.
        if (!string.IsNullOrEmpty(document.CokDocId))
        {
          param.Value = document.CokDocId;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":displayName";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(document.DisplayName))
        {
          param.Value = document.DisplayName;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        // The column and the property are both named extention, and the value is stored unchanged.
        param.ParameterName = ":extention";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(document.Extention))
        {
          param.Value = document.Extention;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":fileName";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(document.FileName))
        {
          param.Value = document.FileName;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        // The id is nullable, so documents without one still get a row.
        if (document.Id != null)
        {
          param.Value = document.Id;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

        param = new OracleParameter();
        param.ParameterName = ":tag";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(document.Tag))
        {
          param.Value = document.Tag;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":url";
        param.OracleDbType = OracleDbType.Varchar2;
        // The URL is stored as given. Nothing here resolves or checks it.
        if (!string.IsNullOrEmpty(document.Url))
        {
          param.Value = document.Url;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is Producer)
      {
        Producer producer = jsonObjekt as Producer;
        // The producer branch links each producer to its registration and binds its power and
        // phase data.
        command.CommandText = sqlProducer;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = producer.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_gridregistration";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = idMutterObjekt;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":acActivePowerMax";
        param.OracleDbType = OracleDbType.Double;
        // Both maximum power values are optional doubles, bound independently.
        if (producer.AcActivePowerMax != null)
        {
          param.Value = producer.AcActivePowerMax;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":acApparentPowerMax";
        param.OracleDbType = OracleDbType.Double;
        if (producer.AcApparentPowerMax != null)
        {
          param.Value = producer.AcApparentPowerMax;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":anzahl";
        param.OracleDbType = OracleDbType.Int32;
        if (producer.Anzahl != null)
        {
          param.Value = producer.Anzahl;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":deviceTypeName";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(producer.DeviceTypeName))
        {
          param.Value = producer.DeviceTypeName;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        if (producer.Id != null)
        {
          param.Value = producer.Id;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":manufacturer";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(producer.Manufacturer))
        {
          param.Value = producer.Manufacturer;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":phases";
        param.OracleDbType = OracleDbType.Varchar2;
        // Phases and connected phases are strings. For example, "3" stays the text "3".
        if (!string.IsNullOrEmpty(producer.Phases))
        {
          param.Value = producer.Phases;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":connectedphases";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(producer.ConnectedPhases))
        {
          param.Value = producer.ConnectedPhases;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is PVModule)
      {
        PVModule pVModule = jsonObjekt as PVModule;
        // The PV-module branch binds five data columns and the parent guid.
        command.CommandText = sqlPvModule;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = pVModule.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_gridregistration";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = idMutterObjekt;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":anzahl";
        param.OracleDbType = OracleDbType.Int32;
        // The module count is an optional integer.
        if (pVModule.Anzahl != null)
        {
          param.Value = pVModule.Anzahl;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        if (pVModule.Id != null)
        {
          param.Value = pVModule.Id;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":manufacturer";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(pVModule.Manufacturer))
        {
          param.Value = pVModule.Manufacturer;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":modulePowerWatt";
        param.OracleDbType = OracleDbType.Double;
        // Module power is an optional double. A value of 400 is stored as 400.0.
        if (pVModule.ModulePowerWatt != null)
        {
          param.Value = pVModule.ModulePowerWatt;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":typ";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(pVModule.Typ))
        {
          param.Value = pVModule.Typ;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is Storage)
      {
        Storage storage = jsonObjekt as Storage;
        // The storage branch binds the largest group of yes/no flags, each stored as "1"/"0"/NULL.
        command.CommandText = sqlStorage;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = storage.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_gridregistration";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = idMutterObjekt;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":acCoupling";
        param.OracleDbType = OracleDbType.Varchar2;
        // AC coupling and DC coupling are bound independently, so both or neither may be "1".
        if (storage.AcCoupling != null)
        {
          param.Value = storage.AcCoupling == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":alternatingCurrent";
        param.OracleDbType = OracleDbType.Varchar2;
        if (storage.AlternatingCurrent != null)
        {
          param.Value = storage.AlternatingCurrent == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":anzahl";
        param.OracleDbType = OracleDbType.Int32;
        // The storage count is an optional integer.
        if (storage.Anzahl != null)
        {
          param.Value = storage.Anzahl;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":dcCoupling";
        param.OracleDbType = OracleDbType.Varchar2;
        if (storage.DcCoupling != null)
        {
          param.Value = storage.DcCoupling == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":deviceTypeName";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(storage.DeviceTypeName))
        {
          param.Value = storage.DeviceTypeName;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":disconnectionByIsolatedOperation";
        param.OracleDbType = OracleDbType.Varchar2;
        if (storage.DisconnectionByIsolatedOperation != null)
        {
          param.Value = storage.DisconnectionByIsolatedOperation == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        if (storage.Id != null)
        {
          param.Value = storage.Id;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":manufacturer";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(storage.Manufacturer))
        {
          param.Value = storage.Manufacturer;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":networkAndDeviceProtection";
        param.OracleDbType = OracleDbType.Varchar2;
        if (storage.NetworkAndDeviceProtection != null)
        {
          param.Value = storage.NetworkAndDeviceProtection == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":networkReplaceService";
        param.OracleDbType = OracleDbType.Varchar2;
        if (storage.NetworkReplaceService != null)
        {
          param.Value = storage.NetworkReplaceService == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":phases";
        param.OracleDbType = OracleDbType.Varchar2;
        if (!string.IsNullOrEmpty(storage.Phases))
        {
          param.Value = storage.Phases;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":rotaryCurrent";
        param.OracleDbType = OracleDbType.Varchar2;
        if (storage.RotaryCurrent != null)
        {
          param.Value = storage.RotaryCurrent == true ? "1" : "0";
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":usableCapacity";
        param.OracleDbType = OracleDbType.Double;
        // The usable capacity is an optional double. Its unit is not stated or converted here.
        if (storage.UsableCapacity != null)
        {
          param.Value = storage.UsableCapacity;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is BusinessPartnerExt)
      {
        BusinessPartnerExt businessPartnerExt = jsonObjekt as BusinessPartnerExt;
        // The business-partner branch writes its own id, an optional external id and a link to its
        // contact row.
        command.CommandText = sqlBusinessPartnerExt;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = businessPartnerExt.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_contactData";
        param.OracleDbType = OracleDbType.Varchar2;
        // The contact link is NULL when no ContactData object is attached. Otherwise it holds that
        // object's guid.
        if (businessPartnerExt.ContactData != null)
        {
          param.Value = businessPartnerExt.ContactData.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":externalId";
        param.OracleDbType = OracleDbType.Varchar2;
        // The external id is text and is written only when it is not empty.
        if (!string.IsNullOrEmpty(businessPartnerExt.ExternalId))
        {
          param.Value = businessPartnerExt.ExternalId;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        if (businessPartnerExt.Id != null)
        {
          param.Value = businessPartnerExt.Id;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      else if (jsonObjekt is UserExt)
      {
        UserExt userExt = jsonObjekt as UserExt;
        // The user branch links to a business partner and to a contact row, each by guid and each
        // optional.
        command.CommandText = sqlUserExt;
        OracleParameter param;
        param = new OracleParameter();
        param.ParameterName = ":id_guid";
        param.OracleDbType = OracleDbType.Varchar2;
        param.Value = userExt.Id_guid;
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_businessPartner";
        param.OracleDbType = OracleDbType.Varchar2;
        // A missing business partner becomes NULL. Otherwise the partner's guid is stored.
        if (userExt.BusinessPartner != null)
        {
          param.Value = userExt.BusinessPartner.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id_contactData";
        param.OracleDbType = OracleDbType.Varchar2;
        if (userExt.ContactData != null)
        {
          param.Value = userExt.ContactData.Id_guid;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":mail";
        param.OracleDbType = OracleDbType.Varchar2;
        // The mail address is stored as given, with no trimming or validation.
        if (!string.IsNullOrEmpty(userExt.Mail))
        {
          param.Value = userExt.Mail;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);
        param = new OracleParameter();
        param.ParameterName = ":id";
        param.OracleDbType = OracleDbType.Int32;
        if (userExt.Id != null)
        {
          param.Value = userExt.Id;
        }
        else
        {
          param.Value = DBNull.Value;
        }
        command.Parameters.Add(param);

      }
      // The command is returned without being executed. The caller adds it to _commands, where it
      // is executed later and finally disposed by Dispose.
      return command;
    }
    #endregion







  }
}
