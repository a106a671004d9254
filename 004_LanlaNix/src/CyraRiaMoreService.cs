/*
 * Defines the WCF contract of the update service and a client proxy for it. The service answers
 * whether updates exist for an application, for its databases or for the updater itself, and
 * returns those updates as streams. Version is a data contract that carries the four fields of a
 * version, under the contract name and namespace the DataContractSerializer uses for
 * System.Version. This lets the service's System.Version values bind to this class. UpdaterClient
 * implements IUpdater by forwarding every call to the channel that ClientBase creates, either from
 * a configured endpoint or from a binding and address passed in. Each call is a synchronous round
 * trip, so communication and fault exceptions reach the caller.
 */
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace LanlaNix.CyraRiaMoreService
{
    /// <summary>
    /// Version des Updaters, wie sie der Update-Dienst überträgt (Felder von System.Version).
    /// </summary>
    [DataContract(Name = "Version", Namespace = "http://schemas.datacontract.org/2004/07/System")]
    public class Version
    {
        /// <summary>
        /// The member names match the serialized field names of System.Version, underscore
        /// included. Because IsRequired is set, deserialization fails if any of the four is
        /// missing.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int _Build { get; set; }

        [DataMember(IsRequired = true)]
        public int _Major { get; set; }

        [DataMember(IsRequired = true)]
        public int _Minor { get; set; }

        [DataMember(IsRequired = true)]
        public int _Revision { get; set; }
    }

    /// <summary>
    /// Vertrag des Update-Dienstes.
    /// </summary>
    [ServiceContract(ConfigurationName = "CyraRiaMoreService.IUpdater")]
    public interface IUpdater
    {
        /// <summary>
        /// Operations are matched with the service by name and parameter names, so renaming them
        /// here breaks the exchange.
        /// </summary>
        [OperationContract]
        int LiegtUpdateVor(string anwendung, int version);

        [OperationContract]
        bool LiegtUpdateFuerDatenbankenVor(string anwendungUndDatenbankversionen);

        /// <summary>
        /// Operations returning Stream hand over the update data as a stream. The caller reads it
        /// and disposes it.
        /// </summary>
        [OperationContract]
        Stream GibUpdateFuerDatenbanken(string anwendungUndDatenbankversionen);

        [OperationContract]
        Stream GibUpdateDatenbank(string anwendung, int version);

        [OperationContract]
        bool LiegtUpdateFuerUpdaterVor(Version version);

        [OperationContract]
        Stream GibUpdateFuerUpdater(Version version);
    }

    /// <summary>
    /// Client des Update-Dienstes; der Endpunkt steht in der .config des Programms (system.serviceModel/client).
    /// </summary>
    public class UpdaterClient : ClientBase<IUpdater>, IUpdater
    {
        /// <summary>
        /// Uses the endpoint in the configuration whose contract is "CyraRiaMoreService.IUpdater".
        /// ClientBase throws if that cannot be resolved to a single endpoint.
        /// </summary>
        public UpdaterClient()
        {
        }

        /// <summary>
        /// Selects a named client endpoint from the configuration.
        /// </summary>
        public UpdaterClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        /// <summary>
        /// Builds the channel from code with no configuration entry.
        /// </summary>
        public UpdaterClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Every operation below forwards unchanged to Channel. The channel opens on first use.
        /// </summary>
        public int LiegtUpdateVor(string anwendung, int version)
        {
            return Channel.LiegtUpdateVor(anwendung, version);
        }

        public bool LiegtUpdateFuerDatenbankenVor(string anwendungUndDatenbankversionen)
        {
            return Channel.LiegtUpdateFuerDatenbankenVor(anwendungUndDatenbankversionen);
        }

        public Stream GibUpdateFuerDatenbanken(string anwendungUndDatenbankversionen)
        {
            return Channel.GibUpdateFuerDatenbanken(anwendungUndDatenbankversionen);
        }

        public Stream GibUpdateDatenbank(string anwendung, int version)
        {
            return Channel.GibUpdateDatenbank(anwendung, version);
        }

        /// <summary>
        /// Sends the updater's own version so the service can compare it.
        /// </summary>
        public bool LiegtUpdateFuerUpdaterVor(Version version)
        {
            return Channel.LiegtUpdateFuerUpdaterVor(version);
        }

        public Stream GibUpdateFuerUpdater(Version version)
        {
            return Channel.GibUpdateFuerUpdater(version);
        }
    }
}
