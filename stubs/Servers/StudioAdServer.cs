// Stand-in for the studio's ad server (online.adserver.example): answers requestAdWin8.php with one
// of the banner adverts it holds ({id}{img}{link}), serves their images, and serves the own-ad
// images under /ads/img/. Also what the game server's hello sends to turn the adverts on.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class StudioAdServer
    {
        public const string Host = "online.adserver.example";

        /// <summary>The banner adverts held: id and link.</summary>
        public static readonly List<KeyValuePair<int, string>> Banners = new List<KeyValuePair<int, string>>
        {
            new KeyValuePair<int, string>(1201, "http://www.gamestudio.example/games/brickrush"),
            new KeyValuePair<int, string>(1202, "http://www.gamestudio.example/games/paddlepro"),
        };

        /// <summary>The own-ad configuration (KML) and the images it names.</summary>
        public const string OwnAds = "{ownAdOrder}2,3\n{ownAdMethod}1\n"
            + "{banner}\n\t{id}2\n\t{link}ExampleStudio.BrickRush_example\n\t{file}brickrush.png\n"
            + "{banner}\n\t{id}3\n\t{link}http://www.gamestudio.example/games/paddlepro\n\t{file}paddlepro.png\n";
        static readonly string[] ownAdImages = { "brickrush.png", "paddlepro.png" };

        public static readonly List<int> Requests = new List<int>();
        static readonly byte[] image = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGM4oaEBRwzEcQDRQxGBSNLB6wAAAABJRU5ErkJggg==");

        public static void Map(WebApplication app)
        {
            GameServer.HelloExtras["adList"] = "{adOrder}6\n";
            GameServer.HelloExtras["intList"] = "{intOrder}6\n";
            GameServer.HelloExtras["oai"] = OwnAds;

            var ads = app.MapGroup("/ads").RequireHost(Host);
            ads.MapGet("/dorrarenAds/requestAdWin8.php", () =>
            {
                lock (Requests)
                {
                    var banner = Banners[Requests.Count % Banners.Count];
                    Requests.Add(banner.Key);
                    return Results.Text("{id}" + banner.Key + "\n{img}http://" + Host + "/ads/dorrarenAds/img/" + banner.Key + ".png\n{link}" + banner.Value + "\n");
                }
            });
            ads.MapGet("/dorrarenAds/img/{id}.png", (int id) => Banners.Any(b => b.Key == id) ? Results.Bytes(image, "image/png") : Results.NotFound());
            ads.MapGet("/img/{file}", (string file) => ownAdImages.Contains(file) ? Results.Bytes(image, "image/png") : Results.NotFound());
        }
    }
}
