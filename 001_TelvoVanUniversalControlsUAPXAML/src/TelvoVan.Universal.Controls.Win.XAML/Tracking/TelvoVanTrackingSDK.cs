/*
 * Tracks whether this installation has been reported once. StartTracking sets State to Running,
 * loads stored settings, and builds installation info for a network client. A report is sent only
 * when no reported flag is stored. When the client raises its completion event, the flag is saved
 * as true and State becomes DoneReporting. The settings loaded at start are kept in a static
 * field, so the completion handler updates and saves that same object.
 */
using TelvoVan.Universal.Win.WinRT.Models;
using TelvoVan.Universal.Win.WinRT.Core;
using ControlSettings = TelvoVan.Universal.Win.WinRT.Models.ControlSettings2;
using InstallationInfo = TelvoVan.Universal.Win.WinRT.Models.InstallationInfo2;
using NetworkManager = TelvoVan.Universal.Win.WinRT.Core.AdClient;
using SettingsManager = TelvoVan.Universal.Win.WinRT.Core.SettingsManager2;

namespace TelvoVan.Universal.Controls.Win.XAML.Tracking
{
    public static class TelvoVanTrackingSDK
    {
#region Settings
        private const string ControlVersion = "9.0.0.1";
        private const string DEV_PLATFORM = "UWXAML";
#endregion

        private static ControlSettings controlSettings;

#region Private properity
        private static TelvoVanTrackingState state = TelvoVanTrackingState.Idle;
        public static TelvoVanTrackingState State
        {
            get
            {
                return TelvoVanTrackingSDK.state;
            }
            set
            {
                TelvoVanTrackingSDK.state = value;
            }
        }
#endregion

        public static void StartTracking(string appId)
        {
            // No app key is supplied, so ProceedTracking always receives an empty key from this
            // entry point.
            TelvoVanTrackingSDK.ProceedTracking(appId, string.Empty);
        }

        private static void ProceedTracking(string appId, string AppKey)
        {
            TelvoVanTrackingSDK.State = TelvoVanTrackingState.Running;
            NetworkManager networkManager = new NetworkManager();
            networkManager.InstallationLogCompleted += networkManager_InstallationLogCompleted;

            // The same ControlVersion value is passed both when loading settings and when building
            // installation info.
            controlSettings = SettingsManager.GetSettings(TelvoVanTrackingSDK.ControlVersion, false);
            networkManager.InstallationId = controlSettings.InstallationId.ToString("N");
            InstallationInfo installationInfo = SettingsManager.GetInstallationInfo(appId, AppKey, networkManager.InstallationId, TelvoVanTrackingSDK.DEV_PLATFORM, TelvoVanTrackingSDK.ControlVersion);
            networkManager.InstallationInfo = installationInfo;
            // Only a missing flag triggers a report. Any stored value, true or false, goes
            // straight to DoneReporting without a network call.
            if(controlSettings.IsInstallationReported == null)
            {
                networkManager.ReportInstallation();
            }
            else
            {
                TelvoVanTrackingSDK.State = TelvoVanTrackingState.DoneReporting;
            }
        }

        /// <summary>
        /// Runs after the installation report finishes. It marks the stored settings as reported so
        /// later starts skip reporting.
        /// </summary>
        private static void networkManager_InstallationLogCompleted(object sender, object e)
        {
            try
            {
                controlSettings.IsInstallationReported = true;
                SettingsManager.SaveSettings(controlSettings);
            }
            catch
            {
            }
            // This runs even when saving failed, because the empty catch above swallows save
            // errors. State can then read DoneReporting while the flag was not persisted.
            TelvoVanTrackingSDK.State = TelvoVanTrackingState.DoneReporting;
        }
    }
}
