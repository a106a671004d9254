/*
 * Data classes that mirror a grid-registration record as JSON and are read and written with
 * System.Text.Json. Rootobject wraps one GridRegistration together with a device number, and
 * GridRegistration nests contact, location, device, metering and document objects. Most of these
 * classes inherit GridRegistrationBase, so every instance gets its own random Guid that never
 * reaches the JSON. Value properties are mostly nullable, so a field absent from the JSON stays
 * null rather than taking a default. German-named properties are mapped to the JSON names
 * "comment", "count" and "type" by attributes.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace syvaVio.LORBEVEL.InstallateurPortal
{

    /// <summary>
    /// Base for the nested records: each object gets a fresh random Guid when it is constructed,
    /// including objects the serializer creates while reading JSON, so the value identifies an
    /// object only in memory.
    /// </summary>
    class GridRegistrationBase
    {
        /// <summary>
        /// Assigned in the field initializer, so it runs before any derived constructor and cannot
        /// be set from outside.
        /// </summary>
        private Guid idGuid = Guid.NewGuid();
        /// <summary>
        /// Kept out of serialization in both directions; the "N" format yields 32 hex digits
        /// without hyphens.
        /// </summary>
        [JsonIgnore]
        public string Id_guid { get { return idGuid.ToString("N"); }  }
    }

    /// <summary>
    /// Wrapper that pairs one registration with a device number.
    /// </summary>
    class Rootobject
    {
        /// <summary>
        /// A public field rather than a property, so System.Text.Json leaves it out unless the
        /// serializer options include fields.
        /// </summary>
        public string JsonText;
        public string DeviceNo { get; set; }
        public GridRegistration GridRegistration { get; set; }
    }

    /// <summary>
    /// Root of the registration data; the reference properties stay null when the JSON omits them,
    /// so readers must check before navigating into them.
    /// </summary>
    class GridRegistration : GridRegistrationBase
    {
        /// <summary>
        /// Lists stay null, not empty, when the JSON has no such array.
        /// </summary>
        public IList<Activity> Activities{ get; set; }
        /// <summary>
        /// The JSON key is "comment", not the property name.
        /// </summary>
        [JsonPropertyName("comment")]
        public string Kommentar { get; set; }
        public CompanyLocationReference CompanyLocation { get; set; }
        public double? ConnectionFuseAmplitude { get; set; }
        public ConnectionObject ConnectionObject { get; set; }
        public ConnectionObjectAdditionalInfo ConnectionObjectAdditionalInfo { get; set; }
        public IList<Consumer> Consumers { get; set; }
        public bool? ConsumptionOver30kw { get; set; }
        public double? ContractedConnectionPower { get; set; }
        public ContactData Customer { get; set; }
        public IList<ExistingFeeder> ExistingFeeders { get; set; }
        public string FeedInManagementInfo { get; set; }
        public string FeedingPlantType { get; set; }
        public string GridRegistrationType { get; set; }
        public bool? HasDifferentInvoiceContact { get; set; }
        public bool? HasInstalledDevices { get; set; }
        public bool? HasStorage { get; set; }
        /// <summary>
        /// Unlike most members this int is not nullable: it becomes 0 when the key is missing, and
        /// a JSON null here makes System.Text.Json throw.
        /// </summary>
        public int Id { get; set; }
        public ContactData InvoiceContact { get; set; }
        public bool? IsEEGExtention { get; set; }
        public MeteringConcept MeteringConcept { get; set; }
        public string PowerGenerationSource { get; set; }
        public IList<Producer> Producers { get; set; }
        public IList<PVModule> PvModules { get; set; }
        public string ShortDescription { get; set; }
        public string State { get; set; }
        public DateTime? StateModifiedDate { get; set; }
        /// <summary>
        /// Uses the same shape as MeteringConcept, so both concepts share Description, Name, type
        /// and an image document.
        /// </summary>
        public MeteringConcept StorageConcept { get; set; }
        public IList<Storage> Storages { get; set; }
        /// <summary>
        /// The technician is a full user object with its own contact data and business partner, not
        /// just an id.
        /// </summary>
        public UserExt Technician { get; set; }
        public IList<Document> Uploads { get; set; }
        public string MaStRNumber { get; set; }
        public PlaceInService PlaceInService { get; set; }
        /// <summary>
        /// Non-nullable like Id, so a missing version reads as 0.
        /// </summary>
        public int Version { get; set; }
    }

    /// <summary>
    /// One entry in the registration's activity list.
    /// </summary>
    class Activity : GridRegistrationBase
    {
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string Description { get; set; }
        public int? Id { get; set; }
        public string LastModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string State { get; set; }
        /// <summary>
        /// Written to and read from JSON as "type".
        /// </summary>
        [JsonPropertyName("type")]
        public string Typ { get; set; }
    }

    /// <summary>
    /// Does not inherit GridRegistrationBase, so it carries no Id_guid; it holds only an id.
    /// </summary>
    class CompanyLocationReference
    {
        public int? Id { get; set; }
    }

    /// <summary>
    /// Address and location of the connection point; ConnectionYear is text, while Latitude and
    /// Longitude are nullable numbers.
    /// </summary>
    class ConnectionObject : GridRegistrationBase
    {
        public string City { get; set; }
        public string ConnectionYear { get; set; }
        public string CorridorNumber { get; set; }
        public string Country { get; set; }
        public string DevelopmentAreaName { get; set; }
        public string District { get; set; }
        public string GasConnectionState { get; set; }
        public double? GasPartialPayment { get; set; }
        public string GasPressure { get; set; }
        public string GisAddressPoint { get; set; }
        public string GisHouseConnectionPoint { get; set; }
        public string GisId { get; set; }
        public string GisRequestedLine { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string OrgUnitCode { get; set; }
        public string OrgUnitDesc { get; set; }
        public string SapLocationId { get; set; }
        public string Street { get; set; }
        public string StreetNo { get; set; }
        public string StreetNoAddition { get; set; }
        public string ZipCode { get; set; }

    }

    class ConnectionObjectAdditionalInfo : GridRegistrationBase
    {
        public string BuildingType { get; set; }

        public bool? IsNewBuilding { get; set; }
        public int? NumberOfFlats { get; set; }
        public int? NumberOfOtherUsers { get; set; }
        public int? NumberOfUsers { get; set; }
        public string ObjectUsage { get; set; }
    }

    /// <summary>
    /// One consuming device; one class covers several device kinds, so most members apply only to
    /// some of them and stay null otherwise.
    /// </summary>
    class Consumer : GridRegistrationBase
    {
        public string AcCurrent { get; set; }
        public bool? ChargeDeviceAvailable { get; set; }
        public int? ChargingPointsNumber { get; set; }
        public double? ChargingRangeFrom { get; set; }
        public double? ChargingRateTo { get; set; }
        public bool? ChargingStationinterface { get; set; }
        public double? ConsumptionPower { get; set; }
        /// <summary>
        /// The JSON key is "count"; it holds how many identical devices this entry stands for.
        /// </summary>
        [JsonPropertyName("count")]
        public int? Anzahl { get; set; }
        public string DeviceType { get; set; }
        public string DeviceTypeName { get; set; }
        public double? ExtractionPowerMax { get; set; }
        public double? FeedPowerMax { get; set; }
        public string HeatPumpType { get; set; }
        public string HeatSource { get; set; }
        public double? HeatingPower { get; set; }
        public double? HotWaterSupplyPowerUsage { get; set; }
        public string HotWaterSupplyType { get; set; }
        public int? Id { get; set; }
        public bool? InterruptibleChargingSystem { get; set; }
        public string Location { get; set; }
        public string Manufacturer { get; set; }
        public bool? ManufacturerDeclaration { get; set; }
        public double? MaxConsumptionPower { get; set; }
        public double? MaxStartingCurrent { get; set; }
        public string OperationalMode { get; set; }
        public double? PerformancePower { get; set; }
        /// <summary>
        /// Power is text while the other power values are numbers, so with default options a JSON
        /// number here fails to deserialize.
        /// </summary>
        public string Power { get; set; }
        public double? PowerDIN { get; set; }
        public double? RoomHeatingSupplyPowerUsage { get; set; }
        public string RoomHeatingType { get; set; }
        public bool? SitePlanAvailable { get; set; }
        public string SwitchingTime { get; set; }

    }

    /// <summary>
    /// Shared address and contact shape, used for the customer, the invoice contact, users and
    /// business partners.
    /// </summary>
    class ContactData : GridRegistrationBase
    {
        public string City { get; set; }
        public string Company { get; set; }
        public string CompanyAddition { get; set; }
        public string ContactType { get; set; }
        public string Country { get; set; }
        public string Department { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string Mail { get; set; }
        public string Mobile { get; set; }
        public bool? NoStreetAvailable { get; set; }
        public string Phone { get; set; }
        public string Salutation { get; set; }
        public string Street { get; set; }
        public string StreetNo { get; set; }
        public string StreetNoAddition { get; set; }
        public string ZipCode { get; set; }
    }

    class ExistingFeeder : GridRegistrationBase
    {
        public int? Id { get; set; }
        public string Power { get; set; }
        public string PowerGenerationSource { get; set; }

    }

    /// <summary>
    /// Describes a metering concept; the same class also serves as the storage concept.
    /// </summary>
    class MeteringConcept : GridRegistrationBase
    {
        public string Description { get; set; }
        public int? Id { get; set; }
        /// <summary>
        /// Links to a Document holding the concept's image.
        /// </summary>
        public Document ImageDocument { get; set; }
        public bool? IsCommercialAccountingForwarding { get; set; }
        public bool? IsFullFeedIn { get; set; }
        public bool? IsFullFeedOut { get; set; }
        public string Name { get; set; }
        [JsonPropertyName("type")]
        public string Typ { get; set; }
    }

    /// <summary>
    /// Metadata of an uploaded file; the file itself is referred to by Url and the document ids.
    /// </summary>
    class Document : GridRegistrationBase
    {
        public string CokDocId { get; set; }
        public string DisplayName { get; set; }
        public string Extention { get; set; }
        public string FileName { get; set; }
        public int? Id { get; set; }
        public string Tag { get; set; }
        public string Url { get; set; }

    }

    /// <summary>
    /// One generating unit; count is serialized as "count".
    /// </summary>
    class Producer : GridRegistrationBase
    {
        public double? AcActivePowerMax { get; set; }
        public double? AcApparentPowerMax { get; set; }
        [JsonPropertyName("count")]
        public int? Anzahl { get; set; }
        public string DeviceTypeName { get; set; }
        public int? Id { get; set; }
        public string Manufacturer { get; set; }
        public string Phases { get; set; }
        public string ConnectedPhases { get; set; }
    }

    /// <summary>
    /// PV modules grouped by manufacturer and type, with count as "count" and the power of one
    /// module in watts.
    /// </summary>
    class PVModule : GridRegistrationBase
    {
        [JsonPropertyName("count")]
        public int? Anzahl { get; set; }
        public int? Id { get; set; }
        public string Manufacturer { get; set; }
        public double? ModulePowerWatt { get; set; }
        [JsonPropertyName("type")]
        public string Typ { get; set; }
    }

    /// <summary>
    /// One storage unit; the coupling and current kind are separate nullable flags.
    /// </summary>
    class Storage : GridRegistrationBase
    {
        public bool? AcCoupling { get; set; }
        public bool? AlternatingCurrent { get; set; }
        [JsonPropertyName("count")]
        public int? Anzahl { get; set; }
        public bool? DcCoupling { get; set; }
        public string DeviceTypeName { get; set; }
        public bool? DisconnectionByIsolatedOperation { get; set; }
        public int? Id { get; set; }
        public string Manufacturer { get; set; }
        public bool? NetworkAndDeviceProtection { get; set; }
        public bool? NetworkReplaceService { get; set; }
        public string Phases { get; set; }
        public bool? RotaryCurrent { get; set; }
        public double? UsableCapacity { get; set; }
    }

    /// <summary>
    /// Like CompanyLocationReference, has only an id and no Id_guid.
    /// </summary>
    class UserReference
    {
        public int? Id { get; set; }
    }

    /// <summary>
    /// The technician record, which holds its own contact data plus a business partner with another
    /// set of contact data.
    /// </summary>
    class UserExt : GridRegistrationBase
    {
        public BusinessPartnerExt BusinessPartner { get; set; }
        public ContactData ContactData { get; set; }
        public int? Id { get; set; }
        public string Mail { get; set; }
    }

    /// <summary>
    /// Business partner with its own contact data and an external id.
    /// </summary>
    class BusinessPartnerExt : GridRegistrationBase
    {
        public ContactData ContactData { get; set; }
        public string ExternalId { get; set; }
        public int? Id { get; set; }
    }
}
