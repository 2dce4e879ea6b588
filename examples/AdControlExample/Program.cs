// Hosts TelvoVan's AdControl as an app does: a page holding the control is the window's content.
// Start stubs/Servers and point http_proxy at it first (see README); Enter quits.
using System;
using System.Linq;
using TelvoVan.Universal.Controls.Win.XAML;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace AdControlExample
{
    public static class Program
    {
        public static void Main()
        {
            var ad = new AdControl { AppKey = "example-app-key", AdUnitId = "example-unit", Size = "300x250" };
            ad.AdLoaded += (s, e) => Console.WriteLine("AdLoaded: {0} ad {1}, shows \"{2}\"", e.NewAd.AdType, e.NewAd.AdId, string.Join(" / ", Shown(ad)));
            ad.NoAd += (s, e) => Console.WriteLine("NoAd: " + e.Message);
            ad.AdLoadingError += (s, e) => Console.WriteLine("AdLoadingError: " + e.Error.Message);
            ad.AdClick += (s, e) => Console.WriteLine("AdClick: ad " + e.Ad.AdId);
            ad.AdCovered += (s, e) => Console.WriteLine("AdCovered by " + e.CulpritElement);

            Window.Current.Content = new Page { Content = ad };
            Console.ReadLine();
        }

        /// <summary>The texts of the ad's visible TextBlocks and the names of its visible images.</summary>
        static string[] Shown(DependencyObject element)
        {
            var text = element as TextBlock;
            if (text != null)
                return text.Visibility == Visibility.Visible && text.Text != "" ? new[] { text.Text } : new string[0];
            var image = element as Image;
            if (image != null)
                return image.Visibility == Visibility.Visible && image.Source != null ? new[] { "[" + image.Name + "]" } : new string[0];
            return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(element)).SelectMany(i => Shown(VisualTreeHelper.GetChild(element, i))).ToArray();
        }
    }
}
