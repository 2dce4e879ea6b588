/*
 * Settable state of the ad client: the installation info, the installation, app and ad-unit ids,
 * test mode, control version and ad size.
 */
using TelvoVan.Universal.Win.WinRT.Models;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    sealed partial class AdClient
    {
        public InstallationInfo2 InstallationInfo { get; set; }
        public string InstallationId { get; set; }
        public string AppKey { get; set; }
        public string AdUnitId { get; set; }
        public string AppId { get; set; }
        public bool IsTest { get; set; }
        public string ControlVersion { get; set; }
        public string AdSize { get; set; }
    }
}
