/*
 * Gives handlers the exception from a failed ad load; they can read it but not replace it.
 */
using System;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    public sealed partial class AdLoadingErrorEventArgs2
    {
        public Exception Error { get; private set; }
    }
}
