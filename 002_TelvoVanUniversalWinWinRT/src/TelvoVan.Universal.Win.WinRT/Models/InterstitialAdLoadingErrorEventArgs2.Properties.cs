/*
 * Exception from a failed interstitial ad load, set only inside the class.
 */
using System;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class InterstitialAdLoadingErrorEventArgs2
    {
        public Exception Error { get; private set; }
    }
}
