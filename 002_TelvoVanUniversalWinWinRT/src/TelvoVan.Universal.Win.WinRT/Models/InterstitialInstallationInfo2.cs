/*
 * Device and installation details that GetInstallationInfo fills. InstallationId and DeviceId are
 * strings here, not Guids. ProcessorArchicture holds the native value, or 0xFFFF when the native
 * call fails. It stays null only if an earlier step throws.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed class InterstitialInstallationInfo2
    {
        public string InstallationId { get; set; }

        public string ControlVersion { get; set; }

        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DeviceManufacturer { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public string DeviceHardwareVersion { get; set; }

        public string OSPlatform { get; set; }
        public string DevPlatform { get; set; }
        public string OSVersion { get; set; }
        public ushort? ProcessorArchicture { get; set; }

        public string PreferredLanguage { get; set; }
        public string UICulture { get; set; }
        public string Culture { get; set; }
        public string ConnectionType { get; set; }
        public string MobileOperator { get; set; }
    }
}
