namespace TelvoVan.Universal.Win.WinRT.Core
{
    /// <summary>
    /// Activation factory of the ad server client (AdClient(string controlVersion))
    /// </summary>
    internal interface INetworkManagerFactory
    {
    }
}
