/*
 * A constructor that keeps the exception from a failed ad load in Error.
 */
using System;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class InterstitialAdLoadingErrorEventArgs2
    {
        public InterstitialAdLoadingErrorEventArgs2(Exception error)
        {
            Error = error;
        }
    }
}
