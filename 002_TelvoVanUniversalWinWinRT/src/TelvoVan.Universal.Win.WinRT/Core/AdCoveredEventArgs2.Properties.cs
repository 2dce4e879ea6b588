/*
 * Element reported as covering the ad, settable only inside the class.
 */
using Windows.UI.Xaml;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    public sealed partial class AdCoveredEventArgs2
    {
        public FrameworkElement CulpritElement { get; private set; }
    }
}
