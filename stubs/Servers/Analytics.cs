// Stand-in for the analytics collection endpoint (www.google-analytics.com/collect): records the
// measurement protocol hits it receives.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class Analytics
    {
        public const string Host = "www.google-analytics.com";

        /// <summary>The hits received, each as its fields.</summary>
        public static readonly List<Dictionary<string, string>> Hits = new List<Dictionary<string, string>>();

        public static void Map(WebApplication app)
        {
            app.MapPost("/collect", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                var hit = form.ToDictionary(f => f.Key, f => f.Value.ToString());
                lock (Hits)
                    Hits.Add(hit);
                Console.WriteLine("Analytics: " + string.Join(" ", hit.Where(f => f.Key != "v").Select(f => f.Key + "=" + f.Value)));
                return Results.Ok();
            }).RequireHost(Host);
        }
    }
}
