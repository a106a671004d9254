/*
 * Declares a WCF service contract whose operations clients call remotely, each taking and
 * returning only strings, ints, bools or nothing, with versions read and set per database name.
 */
namespace LanlaNix
{
  using System.ServiceModel;

  [ServiceContract]
  public interface IUpdateInfoService
  {
    [OperationContract]
    string GibApplikationsName();

    [OperationContract]
    int GibApplikationsVersion();

    [OperationContract]
    void SetzeApplikationsVersion (int version);

    [OperationContract]
    int GibDatenbankVersion (string datenbank);

    [OperationContract]
    void SetzeDatenbankVersion (string datenbank, int version);

    [OperationContract]
    int GibApplikationsPid();

    /// <summary>
    /// The default of false applies only to callers compiled against this interface, since
    /// WSDL-generated proxies do not carry default parameter values.
    /// </summary>
    [OperationContract]
    string GibVerbindungsstring (string datenbank, bool mitDebugger = false);

    [OperationContract]
    string GibAppConfigPfad();

    [OperationContract]
    bool IstUdvApplikation();

    [OperationContract]
    bool IstMoreApplikation();

    [OperationContract]
    void LoeseUpdateSperre();
  }
}
