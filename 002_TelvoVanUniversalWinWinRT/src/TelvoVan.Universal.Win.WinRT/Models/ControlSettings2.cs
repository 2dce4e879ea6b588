namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class ControlSettings2
    {
    }
}
