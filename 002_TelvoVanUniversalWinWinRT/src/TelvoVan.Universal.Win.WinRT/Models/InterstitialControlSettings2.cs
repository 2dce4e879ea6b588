/*
 * The shape that SaveSettings writes and GetSettings reads. IsInstallationReported is stored under
 * the "InstallationReportedOn" key.
 */
using System;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed class InterstitialControlSettings2
    {
        public Guid InstallationId { get; set; }
        public bool? IsInstallationReported { get; set; }
        public int? ClickedAdId { get; set; }
        public String ViewMode { get; set; }
        public String AdSize { get; set; }
        public String ControlVersion { get; set; }
    }
}
