// Stand-in for the hosts the project talks to: TelvoVan's ad server (swu-x.ads.example), the game's
// server (online.gamestudio.example), the studio's ad server (online.adserver.example) and the
// analytics endpoint. One small ASP.NET program on 127.0.0.1 that answers each by the request's host
// name, from its own state. Start: dotnet run --project stubs/Servers -- PORT, then point the
// programs at it with http_proxy=http://127.0.0.1:PORT.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Servers
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
            Console.WriteLine("Listening on " + app.Urls.First());
            app.WaitForShutdown();
        }

        /// <summary>Starts the stand-in on 127.0.0.1 (port 0: any free port, see Urls).</summary>
        public static WebApplication Start(int port)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();
            TelvoVanAdServer.Map(app);
            Analytics.Map(app);
            GameServer.Map(app);
            StudioAdServer.Map(app);
            app.Start();
            return app;
        }
    }
}
