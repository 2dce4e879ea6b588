/*
 * Carries a message string for handlers; only the class itself can set it.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    public sealed partial class NoAdEventArgs2
    {
        public string Message { get; private set; }
    }
}
