/*
 * Builds device and installation details for reporting, and keeps the control's persisted settings
 * in a single composite value under the "_TelvoVan" container of the app's local settings.
 * GetInstallationInfo reads device, processor, language and network data into an
 * InterstitialInstallationInfo2. GetSettings either reads the stored composite or calls
 * CreateSettings, which makes a fresh installation id and persists it through SaveSettings.
 * SaveSettings always overwrites the whole composite, so any change must go through a full
 * settings object.
 */
using TelvoVan.Universal.Win.WinRT.Models;
using System;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Storage;
using Windows.System.UserProfile;
using Windows.Networking.Connectivity;
using Windows.Foundation.Collections;
using System.Runtime.InteropServices;
using System.Globalization;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    internal static class InterstitialSettingsHelper
    {
        /// <summary>
        /// Native call that fills the processor architecture field; a failure here is caught
        /// locally so the rest of the info is still gathered.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern void GetNativeSystemInfo(ref _SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// Fills fields in order and returns the object even if a step throws, so fields after the
        /// failing step stay null.
        /// </summary>
        public static InterstitialInstallationInfo2 GetInstallationInfo(string installationId, string devPlatform, string controlVersion)
        {

            InterstitialInstallationInfo2 installation = new InterstitialInstallationInfo2();

            try
            {
                installation.InstallationId = installationId;
                installation.ControlVersion = controlVersion;

                // Supplies manufacturer, product name, OS name and the device id used below.
                var clientDeviceInformation = new EasClientDeviceInformation();

                installation.DeviceManufacturer = clientDeviceInformation.SystemManufacturer;
                installation.DeviceName = clientDeviceInformation.SystemProductName;
                installation.OSPlatform = clientDeviceInformation.OperatingSystem;
                installation.DevPlatform = devPlatform;
                
                // The "N" format gives 32 hex digits with no hyphens or braces.
                installation.DeviceId = clientDeviceInformation.Id.ToString("N");
                
                // A failure of the native call is caught here rather than by the outer catch, so
                // language and connection details are still collected.
                try
                {
                    _SYSTEM_INFO sysInfo = new _SYSTEM_INFO();
                    GetNativeSystemInfo(ref sysInfo);

                    installation.ProcessorArchicture = sysInfo.wProcessorArchitecture;
                }
                catch
                {
                    // Marks the architecture as not obtained instead of leaving it null.
                    installation.ProcessorArchicture = 0xFFFF;
                }

                // Takes the user's first preferred language; an empty list throws and is swallowed
                // by the outer catch, leaving language, culture and connection type unset.
                var selectedLanguage = GlobalizationPreferences.Languages[0];
                var language = new Windows.Globalization.Language(selectedLanguage);
                installation.PreferredLanguage = language.LanguageTag;
                installation.UICulture = language.LanguageTag;
                installation.Culture = CultureInfo.CurrentCulture.Name;

                // Returns null when there is no internet connection profile, and ConnectionType
                // then stays null.
                ConnectionProfile connectionProfile = NetworkInformation.GetInternetConnectionProfile();
                if (connectionProfile != null)
                {
                    // Records the IANA interface type number as text, for example "71".
                    installation.ConnectionType = connectionProfile.NetworkAdapter.IanaInterfaceType.ToString();
                }
            }
            catch
            { }
            return installation;
        }

        /// <summary>
        /// With resetConfig true, a version change discards the stored settings. For example, with
        /// stored "1.0" and caller "1.1", you get new settings and a new InstallationId. With
        /// resetConfig false, the stored values come back and ControlVersion is still "1.0".
        /// </summary>
        public static InterstitialControlSettings2 GetSettings(String controlVersion, Boolean resetConfig)
        {
            if ((ApplicationData.Current.LocalSettings.Containers.ContainsKey("_TelvoVan"))
                && (ApplicationData.Current.LocalSettings.Containers["_TelvoVan"].Values.ContainsKey("controlSettings")))
            {
                // Becomes null if the stored value is not a composite; an empty settings object
                // with Guid.Empty is then returned.
                ApplicationDataCompositeValue composite =
                    ApplicationData.Current.LocalSettings.Containers["_TelvoVan"].Values["controlSettings"]
                        as ApplicationDataCompositeValue;
                Boolean checkForOldVersion = false;
                if (composite != null)
                {
                    // A composite without a version key counts as an old version. The current
                    // version is written into the in-memory composite only.
                    if (!composite.ContainsKey("ControlVersion"))
                    {
                        composite["ControlVersion"] = controlVersion;
                        checkForOldVersion = true;
                    }
                }
                if (composite != null)
                {
                    if (resetConfig)
                    {
                        // The stored version is compared as an ordinal string, so "1.0" and "1.00"
                        // count as different.
                        if (checkForOldVersion
                            || (String)composite["ControlVersion"] != controlVersion)
                        {
                            return CreateSettings(controlVersion);
                        }
                    }
                }

                InterstitialControlSettings2 settings = new InterstitialControlSettings2();
                if (composite != null)
                {
                    settings.InstallationId = (Guid)composite["InstallationId"];
                    // A stored false or null both read back as false.
                    if (composite["InstallationReportedOn"] as bool? == true)
                    {
                        settings.IsInstallationReported = true;
                    }
                    else
                    {
                        settings.IsInstallationReported = false;
                    }
                    settings.ClickedAdId = composite["ClickedAdId"] as int?;
                    settings.ViewMode = composite["ViewMode"] as String;
                    settings.AdSize = composite["AdSize"] as String;
                    settings.ControlVersion = composite["ControlVersion"] as String;
                }

                return settings;
            }
            // Reached when the container or the "controlSettings" key is absent, for example on
            // first run.
            return CreateSettings(controlVersion);
        }

        /// <summary>
        /// Gives a new random InstallationId. A failed save is ignored, so the caller still gets
        /// usable settings for this session.
        /// </summary>
        private static InterstitialControlSettings2 CreateSettings(String controlVersion)
        {
            InterstitialControlSettings2 settings = new InterstitialControlSettings2
            {
                InstallationId = Guid.NewGuid(),
                ControlVersion = controlVersion
            };

            try
            {
                SaveSettings(settings);
            }
            catch
            {
            }
            return settings;
        }

        public static void SaveSettings(InterstitialControlSettings2 settings)
        {
            ApplicationDataContainer localSettings = ApplicationData.Current.LocalSettings;
            // Always opens the existing container or creates it, so the check below normally
            // succeeds.
            localSettings.CreateContainer("_TelvoVan", ApplicationDataCreateDisposition.Always);

            // just in case the app has opted out of using hosted settings
            if (localSettings.Containers.ContainsKey("_TelvoVan"))
            {
                // Builds a new composite each time, so keys not written here are dropped from
                // storage.
                ApplicationDataCompositeValue composite = new ApplicationDataCompositeValue();
                composite["InstallationId"] = settings.InstallationId;
                composite["ClickedAdId"] = settings.ClickedAdId;
                if (settings.IsInstallationReported.HasValue)
                {
                    composite["InstallationReportedOn"] = settings.IsInstallationReported;
                }
                else
                {
                    composite["InstallationReportedOn"] = null;
                }
                composite["ViewMode"] = settings.ViewMode;
                composite["AdSize"] = settings.AdSize;
                composite["ControlVersion"] = settings.ControlVersion;

                // Replacing the value as a whole is what stores it; changing a composite you read
                // back does not.
                localSettings.Containers["_TelvoVan"].Values["controlSettings"] = composite;
            }
        }
    }
}
