namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class AdLoadedEventArgs2
    {
        public AdInfo2 NewAd { get; private set; }
    }
}
