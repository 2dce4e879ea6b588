using System;
using System.IO;
using Xunit;

// The game keeps its state in statics; tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Setup
    {
        /// <summary>Points the app's data folder (ApplicationData) at a new empty folder.</summary>
        public static string FreshAppData()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tordeno-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("WINRT_APPDATA", dir);
            return dir;
        }
    }
}
