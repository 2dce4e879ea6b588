/*
 * Settable interstitial installation info and control version held by the interstitial network
 * manager.
 */
using TelvoVan.Universal.Win.WinRT.Models;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    internal sealed partial class InterstitialNetworkManager2
    {
        public InterstitialInstallationInfo2 InstallationInfo { get; set; }
        public string ControlVersion { get; set; }
    }
}
