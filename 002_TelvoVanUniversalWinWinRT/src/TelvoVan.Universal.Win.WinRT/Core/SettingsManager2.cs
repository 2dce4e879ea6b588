/*
 * Gathers device and locale facts into an installation record, and loads or creates per-install
 * control settings kept as one composite under "controlSettings" in the "_TelvoVan" local settings
 * container. GetSettings reads that composite when present and otherwise calls CreateSettings,
 * which makes a new installation id and writes it through SaveSettings. Failures while gathering
 * device info or saving new settings are swallowed, so callers get partly filled or unsaved
 * objects rather than exceptions.
 */
using TelvoVan.Universal.Win.WinRT.Models;
using System;
using System.Runtime.InteropServices;
using Windows.Storage;
using Windows.System.Profile;
using Windows.System.UserProfile;
using Windows.Globalization;
using System.Globalization;
using Windows.Networking.Connectivity;
using Windows.Security.ExchangeActiveSyncProvisioning;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    /// <summary>
    /// Mirrors the native SYSTEM_INFO layout field by field; sequential layout and pointer-sized
    /// IntPtr fields let the native call fill it in place.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct _SYSTEM_INFO
    {
        public ushort wProcessorArchitecture;
        public ushort wReserved;
        public uint dwPageSize;
        public IntPtr lpMinimumApplicationAddress;
        public IntPtr lpMaximumApplicationAddress;
        public IntPtr dwActiveProcessorMask;
        public uint dwNumberOfProcessors;
        public uint dwProcessorType;
        public uint dwAllocationGranularity;
        public ushort wProcessorLevel;
        public ushort wProcessorRevision;
    }

    internal sealed class SettingsManager2
    {
        /// <summary>
        /// Reports the machine's native processor architecture, even when the process runs under
        /// emulation.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern void GetNativeSystemInfo(ref _SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// Copies the caller's ids, then adds device facts, processor architecture, first preferred
        /// language, current culture and connection type. The outer catch returns whatever fields
        /// were set before a failure.
        /// </summary>
        public static InstallationInfo2 GetInstallationInfo([In] string appId, [In] string adUnitId, [In] string installationId, [In] string devPlatform, [In] string controlVersion)
        {
            InstallationInfo2 info = new InstallationInfo2();
            try
            {
                info.AppId = appId;
                info.AdUnitId = adUnitId;
                info.InstallationId = installationId;
                info.ControlVersion = controlVersion;

                var devInfo = new EasClientDeviceInformation(); ;
                info.DeviceManufacturer = devInfo.SystemManufacturer;
                info.DeviceName = devInfo.SystemProductName;
                info.OSPlatform = devInfo.OperatingSystem;
                info.DevPlatform = devPlatform;
                info.DeviceId = devInfo.Id.ToString("N");
                try
                {
                    _SYSTEM_INFO lpSystemInfo = new _SYSTEM_INFO();
                    GetNativeSystemInfo(ref lpSystemInfo);
                    info.ProcessorArchicture = lpSystemInfo.wProcessorArchitecture;
                }
                catch
                {
                    // 65535 marks the architecture as unknown when the native call fails.
                    info.ProcessorArchicture = 65535;
                }
                // Index 0 is the user's top preferred language, used for both PreferredLanguage
                // and UICulture; an empty list throws, leaving the later fields unset.
                var preferredLanguage = GlobalizationPreferences.Languages[0];
                Windows.Globalization.Language language = new Windows.Globalization.Language(preferredLanguage);
                info.PreferredLanguage = language.LanguageTag;
                info.UICulture = language.LanguageTag;
                info.Culture = CultureInfo.CurrentCulture.Name;

                // Null when there is no internet connection, in which case ConnectionType stays
                // unset.
                var connectionProfile = NetworkInformation.GetInternetConnectionProfile();
                if (connectionProfile != null)
                {
                    info.ConnectionType = connectionProfile.NetworkAdapter.IanaInterfaceType.ToString();
                }
            }
            catch { }
            return info;
        }

        /// <summary>
        /// Returns the stored settings, or new ones when nothing is stored. With resetConfig set, a
        /// composite lacking ControlVersion or holding another version is replaced by fresh
        /// settings with a new installation id; for example stored "1.0" and controlVersion "1.1"
        /// create new settings, while without resetConfig the stored values come back unchanged.
        /// </summary>
        public static ControlSettings2 GetSettings([In]string controlVersion, [In]bool resetConfig)
        {
            if (ApplicationData.Current.LocalSettings.Containers.ContainsKey("_TelvoVan") && ApplicationData.Current.LocalSettings.Containers["_TelvoVan"].Values.ContainsKey("controlSettings"))
            {
                var controlSettingsComposite = ApplicationData.Current.LocalSettings.Containers["_TelvoVan"].Values["controlSettings"] as ApplicationDataCompositeValue;
                
                // if no control version, add config
                bool saveConfig = false;
                // Fills in the passed version when absent, and saveConfig records that it was
                // absent.
                if (!controlSettingsComposite.ContainsKey("ControlVersion"))
                {
                    controlSettingsComposite["ControlVersion"] = controlVersion;
                    saveConfig = true;
                }
                
                // check control version
                if (resetConfig && (saveConfig || (string)controlSettingsComposite["ControlVersion"]!=controlVersion))
                {
                    return CreateSettings(controlVersion);
                }

                ControlSettings2 ctrlSettings = new ControlSettings2();
                ctrlSettings.InstallationId = (Guid)controlSettingsComposite["InstallationId"];
                // Only presence of a value matters; SaveSettings stores null for an unreported
                // installation.
                if (controlSettingsComposite["InstallationReportedOn"] != null)
                {
                    ctrlSettings.IsInstallationReported = true;
                }
                else
                {
                    ctrlSettings.IsInstallationReported = false;
                }

                // The as casts give null when the stored value is null or of another type.
                ctrlSettings.ClickedAdId = controlSettingsComposite["ClickedAdId"] as int?;
                ctrlSettings.ViewMode = controlSettingsComposite["ViewMode"] as string;
                ctrlSettings.AdSize = controlSettingsComposite["AdSize"] as string;
                ctrlSettings.ControlVersion = controlSettingsComposite["ControlVersion"] as string;
                return ctrlSettings;
            }
            else
            {
                return CreateSettings(controlVersion);
            }
        }

        /// <summary>
        /// Makes a new installation id, tries to persist it, and returns the settings even if
        /// saving fails, so the next GetSettings call then creates yet another id.
        /// </summary>
        private static ControlSettings2 CreateSettings(string controlVersion)
        {
            ControlSettings2 settings = new ControlSettings2();
            settings.InstallationId = Guid.NewGuid();
            settings.ControlVersion = controlVersion;
            try
            {
                SaveSettings(settings);
            }
            catch { }
            return settings;
        }

        /// <summary>
        /// Replaces the whole composite on each call, so any property left unset on settings is
        /// stored as null.
        /// </summary>
        public static void SaveSettings([In] ControlSettings2 settings)
        {
            var localSettings = ApplicationData.Current.LocalSettings;

            localSettings.CreateContainer("_TelvoVan", ApplicationDataCreateDisposition.Always);
            if (localSettings.Containers.ContainsKey("_TelvoVan"))
            {
                var controlSettingsComposite = new ApplicationDataCompositeValue();
                controlSettingsComposite["InstallationId"] = settings.InstallationId;
                controlSettingsComposite["ClickedAdId"] = settings.ClickedAdId;
                if (settings.IsInstallationReported == true)
                {
                    controlSettingsComposite["InstallationReportedOn"] = settings.IsInstallationReported;
                }
                else
                {
                    controlSettingsComposite["InstallationReportedOn"] = null;
                }
                controlSettingsComposite["ViewMode"] = settings.ViewMode;
                controlSettingsComposite["AdSize"] = settings.AdSize;
                controlSettingsComposite["ControlVersion"] = settings.ControlVersion;
                localSettings.Containers["_TelvoVan"].Values["controlSettings"] = controlSettingsComposite;
            }
        }
    }
}
