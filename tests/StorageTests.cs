/*
 * Saves game state through the game's own save paths, resets memory to what a new start holds,
 * loads it back and compares. Restart sets the static g fields to new-start values, then calls
 * loadGameData and loadProgressData, so every value checked afterwards came from storage. State
 * joins level, score, lives, the pal fields, live bricks, balls, aids and bullets into one string,
 * so one assertion compares a save with its resume.
 */
using System.IO;
using System.Linq;
using Snippets;
using TordeNo;
using Xunit;

namespace Tests
{
    /// <summary>Saved progress, game data and the running game, saved and loaded the program's way.</summary>
    public class StorageTests
    {
        public StorageTests()
        {
            // A fresh game per test, with HTTP sent through the local servers.
            GameHost.Reset();
            Setup.UseServers();
        }

        // what a new start has before it loads
        static void Restart()
        {
            g.cfg = new Config();
            g.stats = new Stats();
            g.maxLevelReached = new int[5];
            g.lastLevelSelectedSR = new int[5];
            g.maxLevelReachedTimeAttack = g.lastLevelSelectedTA = 0;
            g.playerName = "";
            g.disableInternetAccess = false;
            g.showGapInTimeAttack = true;
            // Loading runs last, so only what was saved can change these fresh values.
            GameStorage.loadGameData();
            GameStorage.loadProgressData();
        }

        [Fact]
        public void ProgressAndGameDataSurviveARestart()
        {
            GameHost.Run(() =>
            {
                g.maxLevelReached[3] = 57;
                g.lastLevelSelectedSR[3] = 41;
                g.maxLevelReachedTimeAttack = 6;
                g.lastLevelSelectedTA = 4;
                g.stats.brokenBricks = 1234;
                g.cfg.gameDiamonds = 321;
                g.cfg.musicVol = 1;
                g.cfg.soundVol = 3;
                g.playerName = "Brick Layer";
                g.disableInternetAccess = true;
                g.showGapInTimeAttack = false;
                // OnDeactivated saves; Restart then clears memory, so the next block sees only
                // reloaded values.
                g.mainFSM.OnDeactivated();
                Restart();
            });
            GameHost.Run(() =>
            {
                Assert.Equal(57, g.maxLevelReached[3]);
                Assert.Equal(41, g.lastLevelSelectedSR[3]);
                Assert.Equal(6, g.maxLevelReachedTimeAttack);
                Assert.Equal(4, g.lastLevelSelectedTA);
                Assert.Equal(1234, g.stats.brokenBricks);
                Assert.Equal((321, 1, 3), (g.cfg.gameDiamonds, g.cfg.musicVol, g.cfg.soundVol));
                Assert.Equal("Brick Layer", g.playerName);
                Assert.True(g.disableInternetAccess);
                Assert.False(g.showGapInTimeAttack);
                // Turns internet access back on so later tests do not start with it off.
                g.disableInternetAccess = false;
            });
        }

        [Fact]
        public void ADamagedOrForeignProgressFileLeavesTheDefaults()
        {
            // Keeps the current config and stats to put back at the end.
            var progress = GameHost.Get(() => (g.cfg, g.stats));
            // Two bad files: three junk bytes, and valid progress encrypted with a different
            // password.
            foreach (byte[] file in new[] { new byte[] { 1, 2, 3 }, new Encryption().encryptToArray(System.Text.Encoding.UTF8.GetBytes("{maxReachedLevel0}150\n"), "Other") })
            {
                GameHost.Run(() =>
                {
                    FileIO.writeRoamingFile("progress.kml", new MemoryStream(file));
                    Restart();
                    Assert.Equal(0, g.maxLevelReached[0]);
                    // Level 0 and 100 diamonds are what stays when the file is rejected and
                    // nothing is loaded.
                    Assert.Equal(100, g.cfg.gameDiamonds);
                });
            }
            // Puts back the config and stats kept at the start.
            GameHost.Run(() => (g.cfg, g.stats) = progress);
        }

        [Fact]
        public void LeavingMidLevelSavesTheGameAndContinueResumesItPaused()
        {
            // Setting FSM_INIT_LEVEL starts score-rush level 7; the game reaches FSM_GAME on its
            // own, so the test waits for it.
            GameHost.Run(() => { g.gameMode = GameMode.SCORE_RUSH; g.dificultat = 1; g.level = 7; g.status = FSMStatus.FSM_INIT_LEVEL; });
            Setup.WaitFor(() => GameHost.Get(() => g.status == FSMStatus.FSM_GAME));
            string saved = null;
            GameHost.Run(() =>
            {
                g.score = 4321;
                g.lives = 5;
                g.pal.width = 6;
                // Removes a brick and adds an aid and a bullet so the saved state differs from a
                // freshly built level.
                g.brickContainer.brickList[0].used = false;
                g.aidList.Add(new Aid { x = 50, y = 100, type = 'P' });
                g.bulletList.Add(new Bullet { x = 60, y = 200 });
                // Saves mid-level and takes a snapshot, then goes to the menu and wipes score and
                // bricks, so only a real load can restore them.
                g.mainFSM.OnDeactivated();
                saved = State();
                g.mainFSM.initMainMenu(false);
                g.score = 0;
                g.brickContainer.reset();
            });
            // Reads the private mainMenu list, whose first entry should be Continue while a saved
            // game exists.
            var continueGame = GameHost.Get(() => ((System.Collections.Generic.List<MenuItem>)typeof(GameMenu).GetField("mainMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null))[0]);
            Assert.Equal("Continue game", continueGame.text);

            GameHost.Run(() => continueGame.action());
            Setup.WaitFor(() => GameHost.Get(() => g.status == FSMStatus.FSM_GAME));
            GameHost.Run(() =>
            {
                // The resumed game matches the snapshot and starts paused.
                Assert.Equal(saved, State());
                Assert.True(g.pauseMode);
                Assert.Equal(7, g.level);
            });

            // Starting another level uses up the saved game, so no tombstone remains once play
            // begins.
            GameHost.Run(() => { g.level = 0; g.status = FSMStatus.FSM_INIT_LEVEL; });
            Setup.WaitFor(() => GameHost.Get(() => g.status == FSMStatus.FSM_GAME && !GameStorage.isTombstoneAvailable()));
        }

        static string State()
        {
            // Only bricks still in use are listed, so the removed brick is part of what must
            // match.
            return string.Join(";", g.level, g.score, g.lives, g.pal.posX, g.pal.width, g.gameStatus,
                string.Join(",", g.brickContainer.brickList.Where(b => b.used).Select(b => b.x + ":" + b.y + ":" + b.life + ":" + b.premi)),
                string.Join(",", g.ballList.Select(b => b.x + ":" + b.y + ":" + b.attached)),
                string.Join(",", g.aidList.Select(a => a.x + ":" + a.y + ":" + a.type)),
                string.Join(",", g.bulletList.Select(b => b.x + ":" + b.y)));
        }
    }
}
