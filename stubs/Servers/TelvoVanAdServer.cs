// Stand-in for TelvoVan's ad server (swu-x.ads.example/ServeWin): serves the ads it holds by size,
// serves their images and remembers the impressions, installations and clicks it is told of.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class TelvoVanAdServer
    {
        public const string Host = "swu-x.ads.example";

        public class Ad
        {
            public string Status { get; set; } = "OK";
            public int AdId { get; set; }
            public string AdType { get; set; }
            public string Line1 { get; set; }
            public string Line2 { get; set; }
            public string Line3 { get; set; }
            public string Line4 { get; set; }
            public string Url { get; set; }
            public string MarketplaceAppId { get; set; }
            public string ImageURL { get; set; }
            public string Hash { get; set; }
            public string Time { get; set; }
            public bool ShowLogo { get; set; }
            internal string size;
        }

        /// <summary>The ads held, by size ("300x250").</summary>
        public static readonly List<Ad> Ads = new List<Ad>
        {
            new Ad { AdId = 1, size = "300x250", AdType = "Text", Line1 = "TordeNo", Line2 = "Break every brick", Line3 = "200 levels, free", Line4 = "Get it on the Store", MarketplaceAppId = "ExampleStudio.TordeNo_example", Hash = "5c1e", ShowLogo = true },
            new Ad { AdId = 2, size = "300x250", AdType = "Image", ImageURL = "http://" + Host + "/ServeWin/img/2.png", Url = "http://www.adnetwork.example/promo", Hash = "77b0", ShowLogo = false },
            new Ad { AdId = 3, size = "250x250", AdType = "Text", Line1 = "Promote your apps", Line2 = "adnetwork.example", Url = "http://www.adnetwork.example/", Hash = "0e9d", ShowLogo = true },
            new Ad { AdId = 4, size = "292x60", AdType = "Text", Line1 = "Diamonds for everyone", MarketplaceAppId = "ExampleStudio.TordeNo_example", Hash = "31aa", ShowLogo = false },
            new Ad { AdId = 5, size = "500x130", AdType = "Image", ImageURL = "http://" + Host + "/ServeWin/img/5.png", Url = "http://www.adnetwork.example/banner", Hash = "c402", ShowLogo = true },
        };

        /// <summary>What was logged: "LogAdImpression", "LogInstallation" or "LogAdClick" and the query.</summary>
        public static readonly List<KeyValuePair<string, IQueryCollection>> Logged = new List<KeyValuePair<string, IQueryCollection>>();

        private static readonly byte[] image = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGM4oaEBRwzEcQDRQxGBSNLB6wAAAABJRU5ErkJggg==");
        private static readonly Dictionary<string, int> served = new Dictionary<string, int>();

        public static void Map(WebApplication app)
        {
            var serve = app.MapGroup("/ServeWin").RequireHost(Host);
            serve.MapGet("/GetAd", (HttpRequest request) => Results.Text(GetAd(request.Query["adSize"]), "application/json"));
            serve.MapGet("/img/{id}.png", (int id) => Ads.Any(a => a.AdId == id && a.ImageURL != null) ? Results.Bytes(image, "image/png") : Results.NotFound());
            foreach (string log in new[] { "LogAdImpression", "LogInstallation", "LogAdClick" })
                serve.MapGet("/" + log, (HttpRequest request) => Log(log, request.Query));
        }

        private static string GetAd(string adSize)
        {
            string size = (adSize ?? "").Replace("Banner", "");
            lock (Ads)
            {
                var held = Ads.Where(a => a.size == size).ToList();
                if (held.Count == 0)
                    return "{\"Status\":\"noAd\"}";
                int n;
                served.TryGetValue(size, out n);
                served[size] = n + 1;
                Ad ad = held[n % held.Count];
                ad.Time = DateTime.UtcNow.Ticks.ToString();
                return JsonSerializer.Serialize(ad);
            }
        }

        private static string Log(string what, IQueryCollection query)
        {
            lock (Logged)
                Logged.Add(new KeyValuePair<string, IQueryCollection>(what, query));
            Console.WriteLine("TelvoVan: " + what + " " + query["adId"] + " installation " + query["installationId"]);
            return "OK";
        }
    }
}
