/*
 * Tests the game's online traffic with the local GameServer and StudioAdServer: the hello at
 * startup, records sent from the final score screen, name changes, leaderboard paging and messages
 * held for later. The constructor resets the game, rewires the servers, turns internet access on
 * and runs five frames. Results are checked from both ends. On the game side, private fields of
 * menu classes are read through Setup.Field or reflection. On the server side, the Users,
 * ScoreRush and TimeAttack collections are read under a lock on Users.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Servers;
using Snippets;
using TordeNo;
using TordeNo.Networking;
using Xunit;

namespace Tests
{
    /// <summary>The game talking to its server (the stand-in) through NetThread.</summary>
    public class OnlineTests
    {
        public OnlineTests()
        {
            GameHost.Reset();
            Setup.UseServers();
            GameHost.Run(() => g.disableInternetAccess = false);
            GameHost.Frames(5);
        }

        /// <summary>
        /// Reads the private status field of MenuScoreRushFinish as text; the tests wait on its
        /// values ReceivedRecord, ErrorReceivingRecord and NoConnectionMessage.
        /// </summary>
        static string FinalScreen() { return Setup.Field(typeof(MenuScoreRushFinish), "status"); }

        /// <summary>
        /// Sets up the end of a game, with startingLevel three below level and a total time equal
        /// to the sum of the level times (five zeros when none are given); opening FinalScoreMenu
        /// then sends the record.
        /// </summary>
        static void Finish(GameMode mode, int level, int score, int[] times = null)
        {
            GameHost.Run(() =>
            {
                g.gameMode = mode;
                g.dificultat = 1;
                g.level = level;
                g.startingLevel = level - 3;
                g.score = score;
                g.timePerLevel = times ?? new int[5];
                g.timePerGame = g.timePerLevel.Sum();
                g.status = FSMStatus.FSM_MENU;
                GameMenu.setMenu(MenuType.FinalScoreMenu);
            });
        }

        [Fact]
        public void HelloReachesTheServerAndItsAnswerIsApplied()
        {
            // onlineID stays at -1 until the answer to the hello has been applied.
            Setup.WaitFor(() => g.cfg.onlineID != -1);
            GameServer.User user;
            lock (GameServer.Users)
                user = GameServer.Users[g.anonymousUserId];
            Assert.Equal(user.Id, g.cfg.onlineID);
            Assert.Equal(2, g.country.Length);
            Assert.Equal("{adOrder}6\n", g.cfg.adCfg.getAdvertString());
            Assert.Equal("{intOrder}6\n", g.cfg.intAdCfg.getAdvertString());
            Assert.Equal(StudioAdServer.OwnAds, g.cfg.ownAdsConfig.ownAdsString);
            Assert.True(g.stats.canRate);
            // The server time must lie within 5 seconds of local time.
            Assert.InRange((ServerTime.getServerTime() - DateTime.Now).TotalSeconds, -5, 5);
            Assert.NotNull(Setup.Dialog("You are player " + user.Id));
        }

        [Fact]
        public void RecordsAreSentAndTheFinalScreenShowsBestAndPositions()
        {
            // The record must reach the server with Key 1 under this user's online id, and the
            // screen shows it as the global best at daily position 1.
            Finish(GameMode.SCORE_RUSH, 12, 73310);
            Setup.WaitFor(() => FinalScreen() == "ReceivedRecord");
            Assert.Equal("73310", Setup.Field(typeof(MenuScoreRushFinish), "globalBestScore"));
            Assert.Equal("1", Setup.Field(typeof(MenuScoreRushFinish), "dailyPos"));
            lock (GameServer.Users)
                Assert.Contains(GameServer.ScoreRush, r => r.Value == 73310 && r.Key == 1 && r.User.Id == g.cfg.onlineID);

            // Five level times from 20000 to 24000 ms add up to 110000, which is shown as the
            // global best.
            Finish(GameMode.TIME_ATTACK, 40, 0, new[] { 20000, 21000, 22000, 23000, 24000 });
            Setup.WaitFor(() => FinalScreen() == "ReceivedRecord");
            Assert.Equal("110000", Setup.Field(typeof(MenuScoreRushFinish), "globalBestScore"));
            lock (GameServer.Users)
                Assert.Contains(GameServer.TimeAttack, r => r.Key == 35 && r.Times[4] == 24000);
            GameHost.Run(() => GameMenu.setMenu(MenuType.MainMenu));
        }

        [Fact]
        public void WithoutServerOrInternetTheRecordWaits()
        {
            // The first record fails through the dead proxy and the second is held back by
            // disableInternetAccess. Both must arrive once access is back and hello runs.
            Setup.UseDeadProxy();
            Finish(GameMode.SCORE_RUSH, 9, 1111);
            Setup.WaitFor(() => FinalScreen() == "ErrorReceivingRecord");

            Setup.UseServers();
            GameHost.Run(() => g.disableInternetAccess = true);
            Finish(GameMode.SCORE_RUSH, 9, 2222);
            Setup.WaitFor(() => FinalScreen() == "NoConnectionMessage");
            GameHost.Run(() => NetSend.hello());
            // The one-second sleep gives the hello made with access disabled time to send, if it
            // were going to, before asserting that nothing arrived.
            System.Threading.Thread.Sleep(1000);
            lock (GameServer.Users)
                Assert.DoesNotContain(GameServer.ScoreRush, r => r.Value == 2222);

            GameHost.Run(() => { g.disableInternetAccess = false; NetSend.hello(); GameMenu.setMenu(MenuType.MainMenu); });
            Setup.WaitFor(() => { lock (GameServer.Users) return GameServer.ScoreRush.Any(r => r.Value == 2222) && GameServer.ScoreRush.Any(r => r.Value == 1111); });
        }

        [Fact]
        public void SetNameGivesNameChanged()
        {
            Setup.WaitFor(() => g.cfg.onlineID != -1);
            GameHost.Run(() => GameMenu.setMenu(MenuType.OptionsOnline));
            GameHost.Run(() => GameMenu.handleChangeOnlineName());
            // handleChangeOnlineName ends with a Name changed dialog, and the server's user
            // carries the new name checked below.
            Setup.WaitFor(() => Setup.Dialog("Name changed") != null);
            lock (GameServer.Users)
                Assert.Equal("jimmy connors", GameServer.Users[g.anonymousUserId].Name);
            GameHost.Run(() => GameMenu.setMenu(MenuType.MainMenu));
        }

        [Fact]
        public void TheLeaderboardListsTheServersRecordsAndPages()
        {
            // Adds 25 users with score-rush records under Key 4, their scores falling by 10 from
            // 100000, so Leader i is expected at position i.
            lock (GameServer.Users)
            {
                for (int i = 0; i < 25; i++)
                {
                    var user = new GameServer.User { Id = 5000 + i, Uid = "leader" + i, Name = "Leader " + i };
                    GameServer.Users[user.Uid] = user;
                    GameServer.ScoreRush.Add(new GameServer.Record { User = user, Key = 4, Value = 100000 - i * 10, Date = DateTime.Now });
                }
            }
            GameHost.Run(() => { g.gameMode = GameMode.SCORE_RUSH; GameMenu.setMenu(MenuType.LeaderboardMenu, 4); });
            Setup.WaitFor(() => Setup.Field(typeof(MenuLeaderboards), "recordsLoaded") == "True");
            Assert.Equal("0", Setup.Field(typeof(MenuLeaderboards), "firstRecordPos"));
            Assert.Equal("Leader 3", GameHost.Get(() => Record(3)));

            // Taps at x 300 on the row 540 below renderYStart (plus 10) page forward by 10: the
            // first position goes from 0 to 10. Once the records end at 25, a further forward tap
            // shows from 15, and a tap at x 100 pages back to 5.
            GameHost.Run(() => MenuLeaderboards.buttonChecker(new Vector2(300, 540 + g.renderYStart + 10)));
            Setup.WaitFor(() => GameHost.Get(() => Record(15)) == "Leader 15");
            Assert.Equal("10", Setup.Field(typeof(MenuLeaderboards), "firstRecordPos"));
            GameHost.Run(() => MenuLeaderboards.buttonChecker(new Vector2(300, 540 + g.renderYStart + 10)));
            Setup.WaitFor(() => Setup.Field(typeof(MenuLeaderboards), "lastRecord") == "25");
            GameHost.Run(() => MenuLeaderboards.buttonChecker(new Vector2(300, 540 + g.renderYStart + 10)));
            Assert.Equal("15", Setup.Field(typeof(MenuLeaderboards), "firstRecordPos"));
            GameHost.Run(() => MenuLeaderboards.buttonChecker(new Vector2(100, 540 + g.renderYStart + 10)));
            Assert.Equal("5", Setup.Field(typeof(MenuLeaderboards), "firstRecordPos"));
            GameHost.Run(() => GameMenu.setMenu(MenuType.MainMenu));
        }

        static string Record(int position)
        {
            // Reads the private static recordList of MenuLeaderboards, keyed by position; a
            // position not loaded yet gives null, which WaitFor keeps polling past.
            var records = (System.Collections.Generic.Dictionary<int, RecordEntry>)typeof(MenuLeaderboards).GetField("recordList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            RecordEntry entry;
            return records.TryGetValue(position, out entry) ? entry.name : null;
        }

        [Fact]
        public void AMessageThatCouldNotBeSentSurvivesARestart()
        {
            Setup.UseDeadProxy();
            Finish(GameMode.SCORE_RUSH, 7, 4477);
            Setup.WaitFor(() => FinalScreen() == "ErrorReceivingRecord");
            // OnDeactivated stores the unsent message. loadNetworkThreadData then reads it back as
            // a restart would, and hello sends it.
            GameHost.Run(() => g.mainFSM.OnDeactivated());

            Setup.UseServers();
            GameHost.Run(() => { GameStorage.loadNetworkThreadData(); NetSend.hello(); GameMenu.setMenu(MenuType.MainMenu); });
            // Exactly one copy must arrive, so the stored message is sent once and not twice.
            Setup.WaitFor(() => { lock (GameServer.Users) return GameServer.ScoreRush.Count(r => r.Value == 4477) == 1; });
        }
    }
}
