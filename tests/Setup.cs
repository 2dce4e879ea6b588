using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Xunit;

// The game keeps its state in statics; tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Setup
    {
        static Setup()
        {
            // the game, its server and the tests share this process: enough threads for all of them
            System.Threading.ThreadPool.SetMinThreads(64, 64);
        }

        /// <summary>Points the app's data folder (ApplicationData) at a new empty folder.</summary>
        public static string FreshAppData()
        {
            // A new GUID per call keeps each test's files apart from those another test left.
            string dir = Path.Combine(Path.GetTempPath(), "tordeno-tests", Guid.NewGuid().ToString("N"));
            // Has to be set before the settings code first reads the data folder.
            Environment.SetEnvironmentVariable("WINRT_APPDATA", dir);
            return dir;
        }

        private static WebApplication servers;

        /// <summary>Starts the server stand-in (once) and sends HTTP through it, as http_proxy does (this machine's own addresses excepted).</summary>
        public static string UseServers()
        {
            // Started once per process and reused. Port 0 lets the system choose a free port, and
            // the real address is read back from Urls.
            if (servers == null)
                servers = Servers.Program.Start(0);
            string url = servers.Urls.First();
            // Replaces the process-wide default, so every HttpClient that picks up the default
            // proxy from now on uses it.
            HttpClient.DefaultProxy = new WebProxy(url, true);
            return url;
        }

        /// <summary>Sends HTTP to a port where nothing listens.</summary>
        public static void UseDeadProxy()
        {
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
        }

        /// <summary>Waits until the condition holds.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            // The condition is checked before the first sleep, so one that already holds returns
            // at once.
            while (!condition())
            {
                // A failed assert ends the test with "timed out" once the limit passes.
                Assert.True(DateTime.Now < until, "timed out");
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>What the program writes to the console from now on (Launcher, dialogs).</summary>
        public static StringWriter CaptureConsole()
        {
            var output = new StringWriter();
            // Synchronized because the game and the test thread write at the same time. A later
            // call replaces this writer, and this one then stops receiving.
            Console.SetOut(TextWriter.Synchronized(output));
            return output;
        }

        /// <summary>A private static field of the game's code, as text, read between two frames.</summary>
        public static string Field(Type type, string name)
        {
            // A wrong field name makes GetField return null and this call throw.
            return GameHost.Get(() => Convert.ToString(type.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)));
        }

        /// <summary>Whether a dialog whose text holds the words was shown (and not answered).</summary>
        public static Windows.UI.Popups.MessageDialog Dialog(string words)
        {
            // The list is locked because dialogs can be added to it while it is read. The newest
            // match wins, or null if none.
            lock (Windows.UI.Popups.MessageDialog.shown)
                return Windows.UI.Popups.MessageDialog.shown.LastOrDefault(d => (d.Title + d.Content).Contains(words));
        }

        /// <summary>Runs start and waits for the event it should raise.</summary>
        public static T Next<T>(Action<EventHandler<T>> subscribe, Action start)
        {
            // The handler is attached before start runs, so an event raised during start is not
            // missed.
            var raised = new TaskCompletionSource<T>();
            // TrySetResult keeps the first raise and ignores any later ones.
            subscribe((sender, e) => raised.TrySetResult(e));
            start();
            // WaitAsync throws TimeoutException after 20 s instead of hanging the run.
            return raised.Task.WaitAsync(TimeSpan.FromSeconds(20)).GetAwaiter().GetResult();
        }
    }
}
