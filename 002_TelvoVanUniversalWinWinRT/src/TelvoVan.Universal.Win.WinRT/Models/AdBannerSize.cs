/*
 * Names the ad banner formats; seven carry two numbers in their names, BannerWP does not.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    public enum AdBannerSize
    {
        Banner160x600,
        Banner250x125,
        Banner250x250,
        Banner292x60,
        Banner300x250,
        Banner500x130,
        Banner728x90,
        BannerWP
    }
}
