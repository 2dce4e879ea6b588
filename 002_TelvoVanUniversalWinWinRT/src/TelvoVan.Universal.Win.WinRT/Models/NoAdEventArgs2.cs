/*
 * Event data carrying one message string, set through the constructor.
 */
using System.Runtime.InteropServices;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    public sealed partial class NoAdEventArgs2
    {
        public NoAdEventArgs2([In] string message)
        {
            this.Message = message;
        }
    }
}
