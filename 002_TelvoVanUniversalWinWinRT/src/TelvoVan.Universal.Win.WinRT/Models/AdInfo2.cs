namespace TelvoVan.Universal.Win.WinRT.Models
{
    public sealed partial class AdInfo2
    {
    }
}
