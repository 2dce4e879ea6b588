/*
 * Event arguments implementing IAdCoveredEventArgs that expose the FrameworkElement passed to the
 * constructor as CulpritElement.
 */
using Windows.UI.Xaml;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    public sealed partial class AdCoveredEventArgs2 : IAdCoveredEventArgs
    {
        public AdCoveredEventArgs2(FrameworkElement culpritElement)
        {
            this.CulpritElement = culpritElement;
        }    
    }
}
