namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class NoAdEventArgs2
    {
        public string Message { get; private set; }
    }
}
