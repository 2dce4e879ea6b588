namespace TelvoVan.Universal.Win.WinRT.Core
{
    /// <summary>
    /// Default interface of the ad server client
    /// </summary>
    internal interface INetworkManagerClass
    {
    }
}
