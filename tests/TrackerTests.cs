/*
 * Checks the analytics hits the game emits. Each test resets the game host and routes traffic to
 * the test servers, then drives the game through GameHost.Run and polls the recorded hits. Only
 * hits whose cid is the current anonymous user are matched.
 */
using System.Collections.Generic;
using System.Linq;
using Servers;
using Snippets;
using TordeNo;
using Xunit;

namespace Tests
{
    /// <summary>The analytics hits the game sends (the stand-in records them).</summary>
    public class TrackerTests
    {
        public TrackerTests()
        {
            GameHost.Reset();
            Setup.UseServers();
        }

        /// <summary>
        /// Field2 is compared only when it is given, and Hits is scanned while its lock is held.
        /// </summary>
        public static bool Sent(string field, string value, string field2 = null, string value2 = null)
        {
            lock (Analytics.Hits)
                return Analytics.Hits.Any(h => h.GetValueOrDefault(field) == value && (field2 == null || h.GetValueOrDefault(field2) == value2) && h["cid"] == g.anonymousUserId);
        }

        [Fact]
        public void TheStartSendsAStartHit()
        {
            lock (Analytics.Hits)
            {
                var start = Analytics.Hits.First(h => h.GetValueOrDefault("sc") == "start" && h["cid"] == g.anonymousUserId);
                Assert.Equal(("screenview", "start", "UA-00000000-0", "wnb", Tools.getGameVersionString(true)), (start["t"], start["cd"], start["tid"], start["an"], start["av"]));
            }
        }

        [Fact]
        public void KeepAlivesNameTheScreenAndNoneGoOutOnceExiting()
        {
            GameHost.Run(() => { g.status = FSMStatus.FSM_MENU; GameMenu.setMenu(MenuType.MainMenu); });
            // After advancing 121000, the keep-alive hit names the current screen in cd: menu
            // here, and play plus the level number below.
            GameHost.Advance(121000);
            Setup.WaitFor(() => Sent("cd", "menu"));

            GameHost.Run(() => { g.gameMode = GameMode.SCORE_RUSH; g.level = 11; g.status = FSMStatus.FSM_INIT_LEVEL; });
            // Waits for the level to reach FSM_GAME before advancing, so the hit reports play 11.
            Setup.WaitFor(() => GameHost.Get(() => g.status == FSMStatus.FSM_GAME));
            GameHost.Advance(121000);
            Setup.WaitFor(() => Sent("cd", "play 11"));

            GameHost.Run(() => { g.status = FSMStatus.FSM_LOAD_END; TrackerManager.update(true); g.status = FSMStatus.FSM_GAME; });
            Setup.WaitFor(() => Sent("cd", "FSM_LOAD_END"));

            GameHost.Run(() => { g.exitMode = true; TrackerManager.trackEvent("test", "exiting"); g.exitMode = false; g.mainFSM.initMainMenu(false); });
            // Sleeping 500 ms gives any hit from the event time to arrive before the test asserts
            // that none was sent.
            System.Threading.Thread.Sleep(500);
            Assert.False(Sent("ec", "test"));
        }
    }
}
