/*
 * Runs one game session. initGame resets score, lives and counters and builds a level; update
 * dispatches on g.gameStatus each frame. play moves paddle, balls, aids, bullets and effects,
 * while nextLevel, loseLife and endGame move between levels, lives and the final score menu. Level
 * layouts from levels.txt and sprite values from sprites.txt are each parsed once and cached.
 * render draws everything in one sprite batch. Almost all state lives in g's fields, which the
 * called classes share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Snippets;

namespace TordeNo
{
    /// <summary>
    /// A game, from the chosen level to the final score: Score rush plays level after level while
    /// lives last; Time attack plays a block of 5 levels against the clock.
    /// </summary>
    class GameClass
    {
        const int startingLives = 3;
        /// <summary>
        /// How long DYING_MODE lasts: update adds milisThisFrame to dyingCount and calls loseLife
        /// once the total passes 1500.
        /// </summary>
        const int dyingMilis = 1500;
        /// <summary>
        /// Score rush ends when g.level reaches 200; maxLevelReached is capped at 199.
        /// </summary>
        const int lastLevel = 200;
        /// <summary>
        /// initLevel picks one character from this pool for each brick that gets an aid.
        /// </summary>
        const string aidTypes = "CREDSMPLBO?";

        public RasterizerState scissorState = new RasterizerState { ScissorTestEnable = true };

        /// <summary>
        /// Null until loadLayouts first runs; after that, every level reuses the parsed list.
        /// </summary>
        List<string[]> layouts;
        /// <summary>
        /// Makes setupSpriteList run its parsing only once per GameClass instance.
        /// </summary>
        bool spriteListReady;
        /// <summary>
        /// Milliseconds spent in DYING_MODE; setGameMode resets it on entry.
        /// </summary>
        int dyingCount;

        public GameClass()
        {
            FX.initList();
        }

        // a new game at g.level
        public bool initGame()
        {
            // Called first because the layouts and objects below need the sprite list; after the
            // first call it does nothing.
            setupSpriteList();
            g.score = 0;
            g.lives = startingLives;
            // Kept so Time attack can index timePerLevel by g.level - g.startingLevel and know
            // when the block is finished.
            g.startingLevel = g.level;
            g.partida = new Partida();
            // A new array zeroes the per-level times for this game.
            g.timePerLevel = new int[g.TIME_ATTACK_LEVELS];
            g.timePerGame = 0;
            g.pauseMode = false;
            g.pauseCountBack = 0;
            if (g.gameMode == GameMode.TIME_ATTACK)
                g.stats.gamesTA++;
            else
                g.stats.gamesSC++;
            initLevel();
            return true;
        }

        // the game GameStorage.loadTombstone brought back, paused
        public void initGameTombstoned()
        {
            setupSpriteList();
            // Without a pending tombstone load this starts a fresh game. Clearing the flag
            // afterwards makes a later call start fresh too.
            if (!g.tombstoneLoad)
            {
                initGame();
                return;
            }
            FX.initList();
            g.pal.initLevel(true);
            g.tombstoneLoad = false;
        }

        void initLevel()
        {
            // Everything from the previous level or life is cleared before the new layout is
            // built.
            g.brickContainer.reset();
            g.ballList.Clear();
            g.aidList.Clear();
            g.bulletList.Clear();
            FX.initList();

            // loadLayouts() runs before the index is computed, so layouts is already filled when
            // Count is read. Levels wrap around: with 50 layouts, level 120 uses layout 20. An
            // empty file gives Count 0 and a DivideByZeroException.
            string[] layout = loadLayouts()[g.level % layouts.Count];
            for (int row = 0; row < layout.Length; row++)
            {
                for (int col = 0; col < layout[row].Length; col++)
                {
                    if (layout[row][col] != '.')
                        g.brickContainer.addBrick(g.ingameX1 + col * 20, g.ingameY1 + 24 + row * 12, layout[row][col]);
                }
            }
            foreach (Brick b in g.brickContainer.brickList)
            {
                // Indestructible bricks never get an aid; the others get one when randBetween(0,
                // 7) returns 0.
                if (b.type != BrickType.BT_INDESTRUCTIBLE && cpp.randBetween(0, 7) == 0)
                    b.assignAid(aidTypes[cpp.randBetween(0, aidTypes.Length)]);
            }
            DiamondTools.addRandomDiamonds();

            // Example: dificultat 2 gives a speed of 4.0.
            g.speed = 3.0f + g.dificultat * 0.5f;
            g.goingOut = 0;
            g.autogenBall = false;
            g.tempsSenseTocarPal = 0;
            startLife();
        }

        // the paddle's start animation with a ball stuck to it
        void startLife()
        {
            // Also clears the lists when called from loseLife, so a new life starts with one ball
            // and no falling aids or bullets.
            g.ballList.Clear();
            g.aidList.Clear();
            g.bulletList.Clear();
            g.pal.initLevel(false);
            Ball ball = new Ball();
            // Positions use 16 fractional bits. The ball sits on the paddle's top: posX 160
            // becomes 10485760, and y is posY minus the radius.
            ball.x = g.pal.posX << 16;
            ball.y = (g.pal.posY - ball.radi) << 16;
            g.ballList.Add(ball);
            // update does not call play in START_MODE; the switch to PLAYING_MODE comes through
            // setGameMode from elsewhere.
            setGameMode(GameStatus.START_MODE);
        }

        List<string[]> loadLayouts()
        {
            if (layouts == null)
            {
                string text = System.Text.Encoding.UTF8.GetString(FileIO.readContentFile("levels.txt").ToArray());
                // Carriage returns are removed so CRLF files split the same way. Blocks are
                // separated by a blank line, and each block's non-empty lines become rows. For
                // example, "..A\n.BB\n\nCC" gives two layouts.
                layouts = text.Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(l => l.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)).ToList();
            }
            return layouts;
        }

        public void setupSpriteList()
        {
            if (spriteListReady)
                return;
            string text = System.Text.Encoding.UTF8.GetString(FileIO.readContentFile("sprites.txt").ToArray());
            List<int> values = new List<int>();
            foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                values.AddRange(line.Split(' ').Skip(1).Select(int.Parse));   // name px py width height rpx rpy
            g.spriteManager.setupSpriteList(values.ToArray());
            spriteListReady = true;
        }

        public void setGameMode(GameStatus status)
        {
            // The boost is applied only when leaving SHOW_BOOST_MODE for PLAYING_MODE, so it
            // happens once per choice.
            if (status == GameStatus.PLAYING_MODE && g.gameStatus == GameStatus.SHOW_BOOST_MODE)
                applyBoost();
            if (status == GameStatus.DYING_MODE)
                dyingCount = 0;
            g.gameStatus = status;
        }

        // what the diamonds bought on the boost screen
        void applyBoost()
        {
            // Only values 0, 1 and 2 do anything; any other value applies no boost.
            switch (g.partida.startingBoost)
            {
                case 0: g.pal.increaseFireMode(); break;
                // play treats width * 5 as the paddle's half-width, so 7 gives 35 units on each
                // side.
                case 1: g.pal.width = 7; break;
                case 2: g.lives++; break;
            }
        }

        public void update(TordeNoTime gameTime)
        {
            // Input is read every frame, even while a diamond dialog is open or the game is
            // paused.
            Control.update();

            switch (g.gameStatus)
            {
                // While a dialog is shown it takes the whole frame, so the back button is not
                // handled.
                case GameStatus.SHOW_BOOST_MODE:
                    DiamondTools.updateSelectBoostMessage();
                    return;
                case GameStatus.PURCHASE_DIAMONDS_MODE:
                    DiamondTools.updatePurchaseDiamondsMessage();
                    return;
            }

            // The first back press pauses the game. A second press while paused saves a tombstone
            // and leaves for the main menu.
            if (g.backPressed)
            {
                g.backPressed = false;
                if (!g.pauseMode)
                {
                    g.pauseMode = true;
                }
                else
                {
                    GameStorage.saveTombstone();
                    g.mainFSM.initMainMenu(false);
                    return;
                }
            }

            if (g.pauseMode)
                return;
            // A countdown in seconds after a pause. Example: 3.0 loses secondsThisFrame each
            // frame, and play resumes once it reaches 0 or below.
            if (g.pauseCountBack > 0)
            {
                g.pauseCountBack -= gameTime.secondsThisFrame;
                return;
            }

            // Needs more than 1500 ms in total, so at 16 ms frames loseLife runs on the 94th
            // frame.
            if (g.gameStatus == GameStatus.DYING_MODE)
            {
                dyingCount += gameTime.milisThisFrame;
                if (dyingCount > dyingMilis)
                    loseLife();
                return;
            }

            // START_MODE and GAME_OVER_MODE fall through here and update nothing.
            if (g.gameStatus == GameStatus.PLAYING_MODE)
                play(gameTime);
        }

        void play(TordeNoTime gameTime)
        {
            Pal pal = g.pal;

            // the paddle follows the pointer, and so do the balls stuck to it
            int oldX = pal.posX;
            // xPos -1 means there is no pointer, and goingOut 2 takes control away. The clamp
            // keeps the paddle's half-width clear of both walls.
            if (Control.xPos != -1 && g.goingOut != 2)
                pal.posX = Tools.clamp(Control.xPos, g.ingameX1 + pal.width * 5, g.ingameX2 - pal.width * 5);
            // Stuck balls move by the same delta, shifted into 16.16 fixed point.
            foreach (Ball b in g.ballList.Where(b => b.attached))
                b.x += (pal.posX - oldX) << 16;

            bool tapped = GestureManager.gestureList.Any(gs => gs.GestureType == GestureType.Tap);
            // A tap or double click launches stuck balls if there are any and fires otherwise.
            // doubleClick is cleared each frame so one click acts once.
            if (Control.doubleClick || tapped)
            {
                if (g.ballList.Any(b => b.attached))
                    launchBalls();
                else
                    pal.fire();
            }
            Control.doubleClick = false;
            // A sticky paddle whose time has run out launches any stuck balls by itself.
            if (pal.sticky && pal.stickyTime <= 0 && g.ballList.Any(b => b.attached))
                launchBalls();

            g.effectiveSpeed = Math.Max(g.speed, 2f);
            // Iterates a copy so g.ballList can change while balls live without breaking the loop.
            foreach (Ball b in g.ballList.ToList())
                b.live();
            foreach (Aid a in g.aidList)
                a.live();
            // Aids with x 0 or disappearing -1 are removed here, as are bullets with negative x
            // below.
            g.aidList.RemoveAll(a => a.x == 0 || a.disappearing == -1);
            foreach (Bullet b in g.bulletList)
                b.live();
            g.bulletList.RemoveAll(b => b.x < 0);
            FX.liveAll();
            pal.live();

            g.stats.maxSimultaneousBals = Math.Max(g.stats.maxSimultaneousBals, g.ballList.Count);
            if (g.gameMode == GameMode.TIME_ATTACK)
            {
                // Adds this frame's time to the current level's slot. nextLevel ends the game
                // before the index reaches TIME_ATTACK_LEVELS.
                g.timePerLevel[g.level - g.startingLevel] += gameTime.milisThisFrame;
                g.timePerGame = g.timePerLevel.Sum();
            }

            // Stops here if something during this frame changed the status, such as the last ball
            // being lost.
            if (g.gameStatus != GameStatus.PLAYING_MODE)
                return;
            // goingOut 1 becomes 2 one frame later. From then on the level ends once the paddle's
            // left edge passes ingameX2.
            if (g.goingOut == 1)
                g.goingOut = 2;
            bool outOfTheDoor = g.goingOut == 2 && pal.posX - pal.width * 5 > g.ingameX2;
            // A level is cleared when no used brick other than an indestructible one is left.
            bool cleared = !g.brickContainer.brickList.Any(b => b.used && b.type != BrickType.BT_INDESTRUCTIBLE);
            if (outOfTheDoor || cleared)
                nextLevel();
        }

        void launchBalls()
        {
            foreach (Ball b in g.ballList.Where(b => b.attached))
            {
                // teta is at most 0x4000 (0.25) either way, and vy is -1.0 plus a quarter of
                // |teta|. Example: teta 0x4000 gives vy -61440, so wide angles rise a little
                // slower. Each ball is lifted 2 units off the paddle.
                int teta = cpp.randBetween(-0x4000, 0x4000);
                b.attached = false;
                b.vx = teta;
                b.vy = -65536 + cpp.abs(teta >> 2);
                b.y -= 2 << 16;
            }
            // The count drops once per launch, however many balls leave; sticky turns off when it
            // reaches 0.
            g.pal.stickyCount--;
            if (g.pal.stickyCount <= 0)
                g.pal.sticky = false;
        }

        void nextLevel()
        {
            g.stats.levels++;
            g.level++;
            if (g.gameMode == GameMode.TIME_ATTACK)
            {
                if (g.level - g.startingLevel >= g.TIME_ATTACK_LEVELS)
                {
                    // Records the block number. Example: with TIME_ATTACK_LEVELS 5 and starting
                    // level 10, this stores 3.
                    g.maxLevelReachedTimeAttack = Math.Max(g.maxLevelReachedTimeAttack, g.startingLevel / g.TIME_ATTACK_LEVELS + 1);
                    endGame();
                    return;
                }
            }
            else
            {
                // Stores the highest level reached for each difficulty, capped at lastLevel - 1.
                g.maxLevelReached[g.dificultat] = Math.Max(g.maxLevelReached[g.dificultat], Math.Min(g.level, lastLevel - 1));
                if (g.level >= lastLevel)
                {
                    endGame();
                    return;
                }
            }
            // initLevel keeps score and lives, so only the board resets.
            Sound.playSfx(Sound.endLevel);
            initLevel();
        }

        void loseLife()
        {
            g.lives--;
            // At zero lives the game ends; otherwise the ball is reset on the same level.
            if (g.lives <= 0)
                endGame();
            else
                startLife();
        }

        void endGame()
        {
            // GAME_OVER_MODE stops update here, while the state machine switches to the final
            // score menu.
            setGameMode(GameStatus.GAME_OVER_MODE);
            g.status = FSMStatus.FSM_MENU;
            GameMenu.setMenu(MenuType.FinalScoreMenu);
        }

        public void genBalls(int n)
        {
            // New balls start at the first free ball, else the first ball, else on the paddle.
            Ball from = g.ballList.FirstOrDefault(b => !b.attached) ?? g.ballList.FirstOrDefault();
            for (int i = 0; i < n; i++)
            {
                Ball b = new Ball();
                b.attached = false;
                b.x = from != null ? from.x : g.pal.posX << 16;
                b.y = from != null ? from.y : (g.pal.posY - b.radi) << 16;
                // The horizontal range is ±0x8000, twice the launch range, with the same vy rule
                // as launchBalls.
                b.vx = cpp.randBetween(-0x8000, 0x8000);
                b.vy = -65536 + cpp.abs(b.vx >> 2);
                g.ballList.Add(b);
            }
        }

        public void addAid(int x, int y, char type)
        {
            // Type 0 or a space means the brick has no aid.
            if (type == 0 || type == ' ')
                return;
            Aid a = new Aid();
            a.x = x;
            a.y = y;
            a.type = type;
            g.aidList.Add(a);
        }

        public void addBullet(int x, int y)
        {
            Bullet b = new Bullet();
            b.x = x;
            b.y = y;
            g.bulletList.Add(b);
        }

        public void drawRectangle(Rectangle rect, Color color, int depth)
        {
            RectangleDrawer.draw(g.spriteBatch, rect, color);
        }

        public void renderDebris(int type, int x, int y, Color color, int depth)
        {
            // Example: type 2 at scale 2 gives a 6-pixel square. Coordinates are scaled and moved
            // down by renderYStart.
            int size = (type + 1) * g.scale;
            RectangleDrawer.draw(g.spriteBatch, new Rectangle(x * g.scale, y * g.scale + g.renderYStart, size, size), color);
        }

        // 110000 -> "1:50.00"
        public string getTimeString(int milis)
        {
            // Minutes do not wrap. Example: 65432 gives 1, 65 % 60 = 5 and 6543 % 100 = 43, so
            // "1:05.43"; 3600000 gives "60:00.00".
            return string.Format("{0}:{1:00}.{2:00}", milis / 60000, milis / 1000 % 60, milis / 10 % 100);
        }

        public void render(TordeNoTime gameTime)
        {
            g.GraphicsDevice.Clear(Color.Black);
            Tools.beginGuiSpriteBatch();

            // The playfield is 400 units tall, scaled, and starts at renderYStart; the frame
            // pieces are sized from ingameX1, ingameX2 and ingameY1.
            int top = g.renderYStart, height = 400 * g.scale;
            g.spriteBatch.Draw(g.menuBackground, new Rectangle(0, top, g.guiWidth, height), Color.White);
            g.spriteBatch.Draw(g.marcEsquerre, new Rectangle(0, top, g.ingameX1 * g.scale, height), Color.White);
            g.spriteBatch.Draw(g.marcDret, new Rectangle(g.ingameX2 * g.scale, top, g.guiWidth - g.ingameX2 * g.scale, height), Color.White);
            g.spriteBatch.Draw(g.marcDalt, new Rectangle(0, top, g.guiWidth, g.ingameY1 * g.scale), Color.White);

            foreach (Brick b in g.brickContainer.brickList)
                b.render();
            foreach (Ball b in g.ballList)
                b.renderShadow();
            // The paddle's shadow is hidden during the start animation.
            if (g.gameStatus != GameStatus.START_MODE)
                g.pal.renderShadow(0);
            g.pal.render(gameTime);
            foreach (Aid a in g.aidList)
                a.render();
            foreach (Ball b in g.ballList)
                b.render();
            foreach (Bullet b in g.bulletList)
                b.render();
            foreach (FX fx in g.fx.Where(f => f.used))
                fx.render();

            renderHud(gameTime);

            // Dialogs are drawn after the HUD so they cover the game.
            if (g.gameStatus == GameStatus.SHOW_BOOST_MODE)
                DiamondTools.renderSelectBoostMessage();
            if (g.gameStatus == GameStatus.PURCHASE_DIAMONDS_MODE)
                DiamondTools.renderPurchaseDiamondsMessage(g.notEnoughDiamonds);

            g.spriteBatch.Draw(g.gfx.backButton, g.backButtonRectangle, Color.White);
            g.spriteBatch.End();
        }

        void renderHud(TordeNoTime gameTime)
        {
            g.ingameFont.setDefaultColor(Color.White);
            g.ingameFont.print(g.spriteBatch, g.guiWidth - 10, 10, string.Format("{0}", g.score), PrintFlags.Colorize | PrintFlags.RightAlign | PrintFlags.Scale);
            g.ingameFont.print(g.spriteBatch, g.guiWidth - 10, 44, string.Format("LEVEL {0}  LIVES {1}", g.level + 1, g.lives), PrintFlags.Colorize | PrintFlags.RightAlign);
            if (g.gameMode == GameMode.TIME_ATTACK)
                g.ingameFont.print(g.spriteBatch, g.gw2, 44, getTimeString(g.timePerGame), PrintFlags.Colorize | PrintFlags.Centered);

            if (g.showDiamondsTime > 0)
            {
                // This timer counts down in render, so it runs at the draw rate, not the update
                // rate.
                g.showDiamondsTime -= gameTime.secondsThisFrame;
                DiamondTools.renderRemainingDiamonds();
            }

            // Shows the countdown as its integer part plus one: 2.3 prints "3" and 0.4 prints "1".
            if (g.pauseMode)
                g.ingameFont.print(g.spriteBatch, g.gw2, g.guiHeight / 2, "PAUSE", PrintFlags.Colorize | PrintFlags.Centered | PrintFlags.Scale);
            else if (g.pauseCountBack > 0)
                g.ingameFont.print(g.spriteBatch, g.gw2, g.guiHeight / 2, string.Format("{0}", (int)g.pauseCountBack + 1), PrintFlags.Colorize | PrintFlags.Centered | PrintFlags.Scale);
        }
    }
}
