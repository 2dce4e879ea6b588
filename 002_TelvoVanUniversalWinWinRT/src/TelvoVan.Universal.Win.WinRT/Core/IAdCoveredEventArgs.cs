/*
 * Read-only view of the element reported as covering an ad.
 */
using Windows.UI.Xaml;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    public interface IAdCoveredEventArgs
    {
        FrameworkElement CulpritElement { get; }
    }
}
