/*
 * Event data wrapping the Exception passed to its constructor, exposed as Error.
 */
using System;
using System.Runtime.InteropServices;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    public sealed partial class AdLoadingErrorEventArgs2
    {
        public AdLoadingErrorEventArgs2([In]Exception error)
        {
            this.Error = error;
        }
    }
}
