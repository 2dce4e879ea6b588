/*
 * Plays the running game through GameHost. Levels start from the FSM fields the level select sets,
 * bricks are cleared by marking them unused, balls are lost by moving them low on the screen, and
 * aids are spawned on the paddle so the next frames catch them. Every read and write goes through
 * GameHost.Run or Get on the game's thread, and each change of state is awaited with Setup.WaitFor
 * before asserting. Tests that end at the final score menu put the main menu back, so the next
 * constructor's Reset starts from it.
 */
using System.Linq;
using TordeNo;
using Xunit;

namespace Tests
{
    /// <summary>GameClass at play in the running game.</summary>
    public class GameplayTests
    {
        /// <summary>
        /// Reset returns the game to the main menu; UseServers rewires the local servers for this
        /// test.
        /// </summary>
        public GameplayTests()
        {
            GameHost.Reset();
            Setup.UseServers();
        }

        /// <summary>Starts a game at the level as the level select does, and waits until it plays.</summary>
        static void Play(GameMode mode, int level)
        {
            // Difficulty is fixed at 2. Setting FSM_INIT_LEVEL makes the game load the level and
            // then move to FSM_GAME.
            GameHost.Run(() =>
            {
                g.gameMode = mode;
                g.dificultat = 2;
                g.level = level;
                g.status = FSMStatus.FSM_INIT_LEVEL;
            });
            Setup.WaitFor(() => GameHost.Get(() => g.status == FSMStatus.FSM_GAME));
            // Without these two writes a level waits at the boost screen, as the first test shows;
            // with them the wait for PLAYING_MODE ends.
            GameHost.Run(() => { g.partida.startingBoost = -1; Control.xPos = -1; });
            Setup.WaitFor(() => GameHost.Get(() => g.gameStatus == GameStatus.PLAYING_MODE));
        }

        static void ClearLevel()
        {
            GameHost.Run(() =>
            {
                // Indestructible bricks are left in place; marking every other brick unused and
                // letting two frames run lets the game find the level finished.
                foreach (Brick b in g.brickContainer.brickList.Where(b => b.type != BrickType.BT_INDESTRUCTIBLE))
                    b.used = false;
            });
            GameHost.Frames(2);
        }

        [Fact]
        public void ALevelLoadsItsBricksAndAStuckBall()
        {
            GameHost.Run(() => { g.gameMode = GameMode.SCORE_RUSH; g.level = 0; g.status = FSMStatus.FSM_INIT_LEVEL; });
            Setup.WaitFor(() => GameHost.Get(() => g.status == FSMStatus.FSM_GAME));
            GameHost.Run(() =>
            {
                // Score rush level 0 holds 45 bricks, including one of colour 7 whose y is 12 more
                // than the first brick's.
                Assert.Equal(45, g.brickContainer.getIngameBricks());
                Assert.Contains(g.brickContainer.brickList, b => b.color == 7 && b.y == g.brickContainer.brickList[0].y + 12);
                Assert.Equal(GameStatus.START_MODE, g.gameStatus);
                Assert.Equal(3, g.lives);
                Assert.True(Assert.Single(g.ballList).attached);
            });
            Setup.WaitFor(() => GameHost.Get(() => g.gameStatus == GameStatus.SHOW_BOOST_MODE));
        }

        [Fact]
        public void BreakingTheLastBrickMovesToTheNextLevel()
        {
            Play(GameMode.SCORE_RUSH, 3);
            // maxLevelReached is read at index 2, the difficulty Play sets; zeroing it shows that
            // finishing level 3 records 4.
            GameHost.Run(() => g.maxLevelReached[2] = 0);
            ClearLevel();
            GameHost.Run(() =>
            {
                Assert.Equal(4, g.level);
                Assert.Equal(4, g.maxLevelReached[2]);
                Assert.Equal(3, g.lives);
                Assert.True(g.brickContainer.getIngameBricks() > 0);
            });
        }

        [Fact]
        public void LosingTheLastBallCostsALifeAndTheLastLifeEndsTheGame()
        {
            Play(GameMode.SCORE_RUSH, 1);
            // 380 << 16 puts the detached ball at y 380 in the game's 16-bit fixed point; losing
            // the only ball costs one life and returns to START_MODE.
            GameHost.Run(() => { g.ballList[0].attached = false; g.ballList[0].y = 380 << 16; });
            Setup.WaitFor(() => GameHost.Get(() => g.gameStatus == GameStatus.START_MODE));
            Assert.Equal(2, GameHost.Get(() => g.lives));

            // With one life left the game is put straight back into PLAYING_MODE and the ball is
            // dropped again, which ends the game at the final score menu.
            GameHost.Run(() => { g.lives = 1; g.game.setGameMode(GameStatus.PLAYING_MODE); g.ballList[0].attached = false; g.ballList[0].y = 380 << 16; });
            Setup.WaitFor(() => GameHost.Get(() => g.status == FSMStatus.FSM_MENU));
            Assert.Equal(MenuType.FinalScoreMenu, GameHost.Get(() => GameMenu.getCurrentMenuType()));
            // Restores the main menu for the next test.
            GameHost.Run(() => GameMenu.setMenu(MenuType.MainMenu));
        }
    
        static void Catch(char type)
        {
            // The aid starts 2 units above the paddle's position, so the two frames that follow
            // catch it.
            GameHost.Run(() => g.aidList.Add(new Aid { x = g.pal.posX, y = g.pal.posY - 2, type = type }));
            GameHost.Frames(2);
        }

        [Fact]
        public void CaughtAidsDoWhatTheyAreFor()
        {
            Play(GameMode.SCORE_RUSH, 2);
            int width = GameHost.Get(() => g.pal.width);
            Catch('E');
            // E widens the paddle by one and R brings it back to the starting width.
            Assert.Equal(width + 1, GameHost.Get(() => g.pal.width));
            Catch('R');
            Assert.Equal(width, GameHost.Get(() => g.pal.width));
            Catch('C');
            // C makes the paddle sticky with a count of 9.
            Assert.True(GameHost.Get(() => g.pal.sticky && g.pal.stickyCount == 9));
            float speed = GameHost.Get(() => g.speed);
            Catch('S');
            // S lowers the speed by exactly 2.
            Assert.Equal(speed - 2, GameHost.Get(() => g.speed));
            int lives = GameHost.Get(() => g.lives), diamonds = GameHost.Get(() => g.cfg.gameDiamonds);
            Catch('P');
            Assert.Equal(lives + 1, GameHost.Get(() => g.lives));
            Catch('*');
            Assert.Equal(diamonds + 1, GameHost.Get(() => g.cfg.gameDiamonds));
            Catch('L');
            Assert.True(GameHost.Get(() => g.pal.fireMode));
            int balls = GameHost.Get(() => g.ballList.Count);
            Catch('D');
            // D adds four balls; M then switches on autogenBall and brings the count to at least
            // six above the starting number.
            Assert.Equal(balls + 4, GameHost.Get(() => g.ballList.Count));
            Catch('M');
            Assert.True(GameHost.Get(() => g.autogenBall && g.ballList.Count >= balls + 6));
            Catch('O');
            // O turns every ball into a mega ball with value 2.
            Assert.True(GameHost.Get(() => g.ballList.All(b => b.megaBall == 2)));
            Catch('B');
            // B finishes level 2, so the level number becoming 3 is awaited.
            Setup.WaitFor(() => GameHost.Get(() => g.level) == 3);
        }

        /// <summary>
        /// Starting level 0 with the given diamonds and no bought ones stops at the boost screen.
        /// </summary>
        static void ShowBoostScreen(int diamonds)
        {
            GameHost.Run(() =>
            {
                g.gameMode = GameMode.SCORE_RUSH;
                g.level = 0;
                g.status = FSMStatus.FSM_INIT_LEVEL;
                g.cfg.gameDiamonds = diamonds;
                g.cfg.boughtDiamonds = g.cfg.spentBoughtDiamonds = 0;
            });
            Setup.WaitFor(() => GameHost.Get(() => g.gameStatus == GameStatus.SHOW_BOOST_MODE));
        }

        [Fact]
        public void ABoostSpendsDiamondsAndTooFewOpenThePurchaseScreen()
        {
            ShowBoostScreen(60);
            // The tap at 80,580 picks a boost. With 60 diamonds it costs 50, leaving 10, turns on
            // fire mode and sets startingBoost to 0.
            GameHost.Tap(80, 580);
            GameHost.Run(() =>
            {
                Assert.Equal(GameStatus.PLAYING_MODE, g.gameStatus);
                Assert.Equal(0, g.partida.startingBoost);
                Assert.True(g.pal.fireMode);
                Assert.Equal(10, g.cfg.gameDiamonds);
            });

            ShowBoostScreen(10);
            GameHost.Tap(80, 580);
            // With only 10 diamonds the same tap opens the purchase screen flagged
            // notEnoughDiamonds and spends nothing; Escape then returns to the boost screen.
            Assert.True(GameHost.Get(() => g.gameStatus == GameStatus.PURCHASE_DIAMONDS_MODE && g.notEnoughDiamonds));
            Assert.Equal(10, GameHost.Get(() => g.cfg.gameDiamonds));
            GameHost.Key("Escape");
            Assert.Equal(GameStatus.SHOW_BOOST_MODE, GameHost.Get(() => g.gameStatus));

            GameHost.Tap(80, 580);
            GameHost.Drawn();
            // Each of the five diamond packs resolves through getFirstAvailableOf and then
            // getInAppByID to a product id ending in .0; the ?. gives null for a pack with no
            // entry.
            Assert.Equal(new[] { "dia500.0", "dia1000.0", "dia2500.0", "dia5000.0", "dia10000.0" }, GameHost.Get(() =>
                new[] { "dia500", "dia1000", "dia2500", "dia5000", "dia10000" }.Select(p => g.inAppManager.getInAppByID(g.inAppManager.getFirstAvailableOf(p))?.productID).ToArray()));
            var output = Setup.CaptureConsole();
            // Tapping the first pack starts a purchase that does not complete, so the boost screen
            // returns with 10 game diamonds and 0 bought.
            GameHost.Tap(236, 250);
            Setup.WaitFor(() => output.ToString().Contains("Store: purchase of dia500.0 not completed"));
            Assert.Equal(GameStatus.SHOW_BOOST_MODE, GameHost.Get(() => g.gameStatus));
            Assert.Equal((10, 0), GameHost.Get(() => (g.cfg.gameDiamonds, g.cfg.boughtDiamonds)));
        }

        [Fact]
        public void PauseResumeAndBackToTheMenuKeepingTheGame()
        {
            Play(GameMode.SCORE_RUSH, 0);
            // Escape pauses and the tap at 240,500 resumes; play continues only after
            // pauseCountBack counts down to zero.
            GameHost.Key("Escape");
            Assert.True(GameHost.Get(() => g.pauseMode));
            GameHost.Tap(240, 500);
            Assert.False(GameHost.Get(() => g.pauseMode));
            Setup.WaitFor(() => GameHost.Get(() => g.pauseCountBack <= 0));

            // The first Escape pauses and the second leaves to the main menu; a tombstone is kept
            // so the game can be resumed.
            GameHost.Key("Escape");
            GameHost.Key("Escape");
            Assert.Equal(FSMStatus.FSM_MENU, GameHost.Get(() => g.status));
            Assert.Equal(MenuType.MainMenu, GameHost.Get(() => GameMenu.getCurrentMenuType()));
            Assert.True(GameHost.Get(() => GameStorage.isTombstoneAvailable()));
        }

        [Fact]
        public void TimeAttackAddsUpTheTimesOfItsLevels()
        {
            Play(GameMode.TIME_ATTACK, 5);
            // Zeroing maxLevelReachedTimeAttack shows the value the run records.
            GameHost.Run(() => g.maxLevelReachedTimeAttack = 0);
            // Time attack from level 5 runs through level 9. Each level plays 5 frames before it
            // is cleared, so its recorded time is above zero.
            for (int level = 5; level < 10; level++)
            {
                Setup.WaitFor(() => GameHost.Get(() => g.level == level && g.gameStatus == GameStatus.PLAYING_MODE));
                GameHost.Frames(5);
                ClearLevel();
            }
            Setup.WaitFor(() => GameHost.Get(() => GameMenu.getCurrentMenuType()) == MenuType.FinalScoreMenu);
            GameHost.Run(() =>
            {
                Assert.All(g.timePerLevel, t => Assert.True(t > 0));
                // The game's time equals the sum of its level times, and this run from level 5
                // records 2 as the time-attack maximum.
                Assert.Equal(g.timePerLevel.Sum(), g.timePerGame);
                Assert.Equal(2, g.maxLevelReachedTimeAttack);
                GameMenu.setMenu(MenuType.MainMenu);
            });
        }
    }
}
