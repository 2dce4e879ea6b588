/*
 * Holds the pal, the horizontal bar that bounces balls: its position, width, sticky catching, fire
 * mode and animations. Each logic frame live() checks lost balls, collects falling aids and
 * advances counters, and processOneBall is called per ball to bounce or catch it. render picks the
 * start, explosion, fire-mode or plain drawing from g.gameStatus and becomeFireThrower. Ball
 * coordinates are 16.16 fixed point while pal coordinates are whole pixels, hence the shifts by
 * 16. Most effects act on shared state in g (balls, bricks, score, lives, game status).
 */
using System;
using System.Linq;
using Snippets;

namespace TordeNo
{
	class Pal
    {
		//---Variables

        public const int FRAMERATE = 30;
        /// <summary>
        /// Countdown value for a caught ball; reset on each catch and decremented in live() only
        /// while playing.
        /// </summary>
        public const int BALL_STICKY_TIME = 90;

        /// <summary>
        /// posX is the pal's centre; width counts 10-px segments, so collisions use a half-width of
        /// width*5.
        /// </summary>
        public int posX;
        /// <summary>
        /// Milliseconds of the start animation; lastInitCnt keeps the previous frame's value so
        /// crossing 1000 ms is seen exactly once.
        /// </summary>
        public int initCnt = 0;
        public int lastInitCnt = 0;
        public int posY, width;
        public bool sticky;
        public int stickyCount;
        public int stickyTime;

        /// <summary>
        /// Fire-mode end caps in pairs: an even index is the left cap and the next odd index the
        /// right cap.
        /// </summary>
        SpriteEnum[] palFire = {SpriteEnum.NAU_DISP_00, SpriteEnum.NAU_DISP_01, SpriteEnum.NAU_DISP_02, SpriteEnum.NAU_DISP_03, SpriteEnum.NAU_DISP_04,
            SpriteEnum.NAU_DISP_05, SpriteEnum.NAU_DISP_06, SpriteEnum.NAU_DISP_07, SpriteEnum.NAU_DISP_08, SpriteEnum.NAU_DISP_09, SpriteEnum.NAU_DISP_10, SpriteEnum.NAU_DISP_11};

        /// <summary>
        /// Explosion frames in triples of left cap, middle piece and right cap; 27 entries give 9
        /// steps.
        /// </summary>
        SpriteEnum[] explosionAnimArray = {SpriteEnum.NAU_EXPL_00, SpriteEnum.NAU_EXPL_01, SpriteEnum.NAU_EXPL_02, SpriteEnum.NAU_EXPL_03, SpriteEnum.NAU_EXPL_04,
            SpriteEnum.NAU_EXPL_05, SpriteEnum.NAU_EXPL_06, SpriteEnum.NAU_EXPL_07, SpriteEnum.NAU_EXPL_06I, SpriteEnum.NAU_EXPL_08,
            SpriteEnum.NAU_EXPL_09, SpriteEnum.NAU_EXPL_08I, SpriteEnum.NAU_EXPL_10, SpriteEnum.NAU_EXPL_11, SpriteEnum.NAU_EXPL_10I,
            SpriteEnum.NAU_EXPL_12, SpriteEnum.NAU_EXPL_13, SpriteEnum.NAU_EXPL_12I, SpriteEnum.NAU_EXPL_14, SpriteEnum.NAU_EXPL_15,
            SpriteEnum.NAU_EXPL_14I, SpriteEnum.NAU_EXPL_16, SpriteEnum.NAU_EXPL_17, SpriteEnum.NAU_EXPL_16I, SpriteEnum.NAU_EXPL_18,
            SpriteEnum.NAU_EXPL_19, SpriteEnum.NAU_EXPL_18I};

        /// <summary>
        /// Milliseconds into the explosion; 0 when dying starts, negative once it has finished.
        /// </summary>
        int explosionAnim;

        public bool fireMode;       //indicates if pal is in fire mode
        /// <summary>
        /// Minimum number of live() calls between shots, checked by fire().
        /// </summary>
        public int fireRatio;      //fire rate for balls
        public int fireCount;       //number of balls fired since last one

        public int becomeFireThrower;       //0: normal, 1: becomes fire thrower, 2-infinite: is fire thrower



		//------Methods

		//**********************************
		//*initLevel: initialice video level*
		//**********************************
		public void initLevel(bool tombstoneMode)
		{
            // The start animation restarts on every level start, even in tombstone mode.
            initCnt = 0;
            lastInitCnt = 0;
            posY = 288;
            // Tombstone mode keeps position, width, sticky and fire settings; an active fire mode
            // only restarts the fire animation at step 1.
            if(tombstoneMode)
            {
                if(fireMode) becomeFireThrower = 1;
                return;
            }

            //Settings for a new game
            posX = 120;
            width = 4;
            sticky = true;
            stickyCount = 1;
            stickyTime = BALL_STICKY_TIME;
            g.partida.initialSticky = true;
            fireMode = false;
            becomeFireThrower = 0;
		}


        /// <summary>
        /// Each fire aid narrows the pal to 3 segments and shortens the shot gap by 2, floored at
        /// 2: successive calls give 10, 8, 6, 4, 2, 2.
        /// </summary>
        public void increaseFireMode()
        {
            width = 3;
            fireMode = true;
            if(becomeFireThrower <= 0) fireRatio = 10;
            else fireRatio -= 2;
            // A negative count lets the next fire() shoot at once, because fire() accepts
            // fireCount < 0 and then resets it to 0.
            fireCount = -1000;

            if(becomeFireThrower == 0) becomeFireThrower = 1;
            if(fireRatio < 2) fireRatio = 2;
        }



        //******************************
        //*processAidCollision (): Check the pal over all aidings (Poten)
        //******************************
        public void processAidCollision()
        {
            int deltaY;

            // Aids are only flagged here, not removed from the list.
            for(int i = g.aidList.Count() - 1; i >= 0; i--)
            {
                Aid aid = g.aidList[i];

                if(aid == null) continue;
                if(aid.disappearing > 0) continue;      //this is already capt

                deltaY = posY - aid.y;
                // Caught when posY - aid.y lies in -8..7 and the aid's 16-px span overlaps posX ±
                // width*5. Example: width 4, posX 120 covers 100..140; an aid at x 90 spans
                // 90..106 and is caught.
                if(deltaY < 8 && deltaY >= -8 && posX + width * 5 >= aid.x && posX - width * 5 <= aid.x + 16)
                {
                    // Flagging it makes the skip above ignore this aid on later frames, so it is
                    // collected once.
                    aid.disappearing = 1;

                    if(aid.type != '*' && aid.type != 'P' && aid.type != 'S')
                    {
                        g.autogenBall = false;
                        fireMode = false;
                        sticky = false;
                    }

                    switch(aid.type) //"INCHEG"
                    {
                        case 'S': //S ->slow
                            Sound.playSfx(Sound.sndSmall);
                            g.speed -= 2;
                            break;

                        case 'C': //C -> Sticky
                            Sound.playSfx(Sound.sndGeneric);
                            sticky = true;
                            stickyCount = 9;
                            break;

                        case 'E': //E -> Expand
                            Sound.playSfx(Sound.sndBig);
                            // E and R keep width within 2..7; randomAid can also set 2 or 7
                            // directly.
                            if(width < 7) width++;
                            break;

                        case 'R': // R -> Reduce
                            Sound.playSfx(Sound.sndSmall);
                            if(width > 2) width--;
                            break;

                        case 'D':  // D -> 4 balls
                            Sound.playSfx(Sound.sndGeneric);
                            g.game.genBalls(4);
                            break;

                        case 'M':  // M -> 2 balls and a minute
                            Sound.playSfx(Sound.sndGeneric);
                            // With autogenBall set, processBallLost adds one ball per live() call
                            // while fewer than three remain in play.
                            g.autogenBall = true;
                            g.game.genBalls(2);
                            break;

                        case 'P':	// P -> Life
                            Sound.playSfx(Sound.sndLive);
                            // Lives stop at 8; a life collected at the cap sets a stat instead.
                            if(g.lives < 8) g.lives++;
                            else g.stats.moreLivesThanACat = true;
                            break;

                        case 'B':	// B -> final aiding 
                            Sound.playSfx(Sound.endLevel);
                            // live() slides the pal one pixel right per frame while goingOut is 2.
                            g.goingOut = 1;
                            break;

                        case 'L': // L -> Fire mode
                            Sound.playSfx(Sound.sndGeneric);
                            increaseFireMode();
                            break;

                        case 'O': // O -> Power-up 
                            Sound.playSfx(Sound.sndGeneric);
                            // Mega kind 2 lasts until processOneBall sees the in-game brick count
                            // differ from megaBallBricks.
                            for(int j = 0; j < g.ballList.Count(); j++)
                                g.ballList[j].setMegaBall(2);
                            break;

                        case '?': // ? -> Random aid
                            randomAid();
                            break;

                        case '*': // Diamond
                            g.showDiamondsTime = 2f;
                            DiamondTools.increaseGameDiamonds(1);
                            Sound.playSfx(Sound.accept);
                            break;

                        //unimplemented aids      
                        case '@':
                            break;
                        case 'A'://Anula
                            break;
                        case 'F':
                            break;
                        case 'G':
                            break;
                        case 'H':
                            break;
                        case 'I':
                            break;

                        case 'J'://Generador
                            break;
                        case 'K':
                            break;

                        case 'N':
                            break;

                        //4player powerups
                        case 'Q': //powerup2
                            break;
                    }

                    // Every caught aid scores 100, including those whose case does nothing.
                    g.score += 100;
                }
            }
		}




        //*******************************************
        //*live(): facilitate the presence of vital pallet
        //*******************************************

        public void live()
        {
            // Nothing runs once the game is over.
            if(g.gameStatus == GameStatus.GAME_OVER_MODE) return;

            processBallLost();

            processAidCollision();

            // fireCount counts live() calls, so fireRatio is measured in logic frames.
            fireCount++;
            if(sticky && g.gameStatus == GameStatus.PLAYING_MODE) stickyTime--;

            // The pal drifts right during the level exit.
            if(g.goingOut == 2) posX++;
        }



        void processBallLost()
        {
            // Frames since the last bounce; processOneBall resets it to 0.
            g.tempsSenseTocarPal++;

            //Check if it skips the pallet
            int lostBalls = 0;
            // A ball whose centre is more than 16 px below the pal line has slipped past, but
            // stays listed until it falls off the bottom.
            for(int i = 0; i < g.ballList.Count(); i++)
            {
                if(posY < (g.ballList[i].y >> 16) - 16)
                    lostBalls++;
            }

            int realBalls = g.ballList.Count() - lostBalls;

            // Dying starts only when every ball has slipped past. lostBalls > 0 keeps an empty
            // list from triggering it, and the status check stops it restarting each frame.
            if(lostBalls > 0 && lostBalls >= g.ballList.Count() && g.gameStatus != GameStatus.DYING_MODE)
            {
                //End of level failing
                g.game.setGameMode(GameStatus.DYING_MODE);
                explosionAnim = 0;
                Sound.playSfx(Sound.sndDead);
            }

            //if autogenBall.. we need to check if we need to generate a new ball
            if(g.autogenBall && realBalls < 3)
                g.game.genBalls(1);

            //fall from bottom, delete the ball (but not make the level fail)
            for(int i = g.ballList.Count() - 1; i >= 0; i--)
            {
                // 400 px in 16.16 units; removal runs after the fail check, so a ball lost this
                // frame has already been counted.
                if(g.ballList[i].y > 400 * 0x10000)
                {
                    g.ballList.RemoveAt(i);
                }
            }
        }



        /// <summary>
        /// Returns 1 on a bounce, and -1 when the ball is more than 4 px below the pal top and at
        /// most gets a sideways push. It returns 0 for no contact, upward motion or a sticky catch.
        /// </summary>
        public int processOneBall(Ball b)
        {
            int deltaY;

            if(b.vy < 0) return 0;      //only if the ball comes from top, to prevent glitches

            // Vertical gap in pixels from ball centre to pal line; positive means the ball is
            // above.
            deltaY = posY - (b.y >> 16);

            // Still higher than its radius, so not touching yet.
            if(deltaY > b.radi) return 0;

            //at this time we know that vy>0, we also know it's higher than pallet

            if(deltaY < -4)
            {
                //Ball is too deep below the pallet top to collide
                deltaY = posX - (b.x >> 16);
                // Offset is posX minus ball x minus radius; within 5*width, a ball moving toward
                // the pal centre has vx reversed.
                deltaY -= b.radi;
                if(cpp.abs(deltaY) < 5 * width)        //if ball is over pallet: bounce
                {
                    if(deltaY > 0 && b.vx > 0 || deltaY < 0 && b.vx < 0)
                        b.vx = -b.vx;
                }

                return -1;
            }

            // Horizontal offset of pal centre minus ball centre; contact needs |offset| <= width*5
            // + radius - 1. Example: width 4, radius 3 allows up to 22 px.
            deltaY = posX - (b.x >> 16);
            if(cpp.abs(deltaY) > width * 5 + b.radi - 1) return 0;        //micro tweak

            g.stats.ballsHit++;

            // Sticky catches only a sideways-moving, non-mega, unattached ball. It is set onto the
            // pal top ((posY - radius) << 16, since minus binds before shift) and the sticky timer
            // restarts.
            if(sticky && b.vx != 0 && b.megaBall <= 0 && !b.attached)
            {
                b.attached = true;
                b.y = posY - b.radi << 16;
                stickyTime = BALL_STICKY_TIME;
                return 0;
            }

            Sound.playSfx(Sound.hitPal);
            g.tempsSenseTocarPal = 0;

            {
                int teta;
                // l scales the offset so a pal edge is ±65536, and teta is ±0x4000 plus l/2.
                // Example: width 4, offset 10 gives l = 655360/20 = 32768 and teta = 16384 + 16384
                // = 32768.
                int l = (deltaY << 16) / (width * 5);
                if(l < 0) teta = -0x4000 + l / 2;
                else teta = 0x4000 + l / 2;

                // Hits right of centre (offset < 0) get 8192 more angle; a dead-centre hit keeps
                // teta 0x4000 and leaves moving left.
                if(deltaY < 0) 
                {
                    if(teta < 0) teta -= 8192;
                    else teta += 8192;
                }

                // vy is -1.0 in 16.16 plus a quarter of |teta|, so wider angles rise more slowly.
                // Continuing the example: vx = -32768, vy = -65536 + 8192 = -57344.
                b.vx = -teta;
                b.vy = -65536 + cpp.abs(teta >> 2);

                b.y = posY - b.radi << 16;
            }

            // Mega kind 2 reverts once the in-game brick count no longer matches the count stored
            // in megaBallBricks.
            if(b.megaBall == 2 && b.megaBallBricks != g.brickContainer.getIngameBricks())
                b.setMegaBall(0);

            // Each bounce scores the current ball count, only while doorStatus is 0.
            if(g.doorStatus == 0)
                g.score += g.ballList.Count();

            return 1;
        }


        //*************************************
        //*fire: use the "upscale" aiding if it have
        //*************************************
        public void fire()
        {
            // No shot while exiting, outside play or while sticky. Otherwise fireRatio frames must
            // pass since the last shot, unless the count is negative.
            if(g.goingOut == 2) return;
            if(g.gameStatus != GameStatus.PLAYING_MODE) return;

            if(g.pal.sticky) return;
            if(fireCount >= fireRatio || fireCount < 0)
            {
                fireCount = 0;
                g.game.addBullet(posX, posY);
                // Pan is 0 at posX 120, -1 at 0 and 1 at 240.
                Sound.playSfxPanning(Sound.sndFire, (posX - 120) / 120f);
            }
        }


        //Generate funny random aid
        public void randomAid()
        {
            // rand() % 8 selects one of the eight cases below.
            int c = cpp.rand() % 8;     //proba al fer aiding

            switch(c)
            {
                case 0:
                    g.game.genBalls(4);
                    // Index 0 stays real; every other ball, old ones included, becomes fake.
                    for(int i = 1; i < g.ballList.Count(); i++)     //the first ball is real
                    {
                        Ball b = g.ballList[i];
                        b.fakeBall = 1;
                    }
                    break;

                case 1:
                    // Mega kind 1 also applies to the four balls just added.
                    g.game.genBalls(4);
                    for(int i = 0; i < g.ballList.Count(); i++)
                        g.ballList[i].setMegaBall(1);
                    Sound.playSfx(Sound.sndGeneric);
                    break;

                case 2:
                    for(int i = 0; i < g.ballList.Count(); i++)
                        g.ballList[i].setMegaBall(1);
                    Sound.playSfx(Sound.sndGeneric);
                    break;

                case 3:
                    width = 2;
                    Sound.playSfx(Sound.sndSmall);
                    break;

                case 4:
                    width = 7;
                    Sound.playSfx(Sound.sndBig);
                    break;

                case 5:
                    g.game.genBalls(12);
                    Sound.playSfx(Sound.sndGeneric);
                    break;

                case 6:
                    {
                        Brick b;
                        Sound.playSfx(Sound.sndSmall);
                        for(int i = 0; i < g.brickContainer.brickList.Count(); i++)
                        {
                            b = g.brickContainer.brickList[i];

                            // Each destructible brick has a 20% chance to become strong with 3
                            // life; it is flagged for repaint and premi is set to a space.
                            if(b.type != BrickType.BT_INDESTRUCTIBLE && cpp.fRand() < 0.2)
                            {
                                b.type = BrickType.BT_STRONG;
                                b.life = b.initialLife = 3;
                                b.requireRepaint = 1;
                                b.premi = ' ';
                            }
                        }
                    }
                    break;

                case 7:
                    Sound.playSfx(Sound.sndGeneric);
                    width = 3;
                    fireMode = true;
                    // fireCount equal to fireRatio makes the next fire() shoot at once.
                    fireRatio = 3;
                    fireCount = fireRatio;
                    if(becomeFireThrower <= 0) becomeFireThrower = 1;
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Left cap at posX - width*5, then width-2 middle pieces, then the right cap, 10 px apart;
        /// width 4 draws at 100, 110, 120 and 130.
        /// </summary>
        void renderIngamePal()
        {
            int x;
            x = posX - width * 10 / 2;

            g.spriteManager.blitSprite(x, posY, SpriteEnum.PAL_LEFT, 21f);
            x += 10;
            for(int i = 0; i < width - 2; i++)
            {
                g.spriteManager.blitSprite(x, posY, SpriteEnum.PAL_MID, 21f);
                x += 10;
            }
            g.spriteManager.blitSprite(x, posY, SpriteEnum.PAL_RIGHT, 21f);
        }


        /// <summary>
        /// Coordinates are doubled to screen pixels and shifted by renderYStart.
        /// </summary>
        public void renderShadow(int subShadowIndex)
        {
            if(g.gameStatus == GameStatus.DYING_MODE) return;       //Do not render shadows in this case
            if(g.gameStatus == GameStatus.GAME_OVER_MODE) return;       //Do not render shadows in this case

            // During the start a single rectangle widens with s (capped at 10). Its left edge is
            // (posX - s)*2 and its width (20 + 2s)*2, so it grows 2 px per side per step.
            if(g.gameStatus == GameStatus.START_MODE)       //hipershadow
            {
                int s = subShadowIndex;
                if(s > 10) s = 10;
                int x = posX - 10;
                x -= s;
                g.game.drawRectangle(new Microsoft.Xna.Framework.Rectangle((x + 10) * 2, (posY + 12) * 2 + g.renderYStart, (20 + s * 2) * 2, 24), new Microsoft.Xna.Framework.Color(4, 4, 4, 64), 5);
                return;
            }

            // One shadow piece per segment, 10 px right and 12 px below the segment.
            int width = this.width;      //in case we use this for transition syncronization..
            int x2 = posX - width * 10 / 2;
            for(int i = 0; i < width; i++)
            {
                g.spriteManager.blitSpriteAlpha(x2 + 10, posY + 12, SpriteEnum.BAT_SHADOW, 96, 5);
                x2 += 10;
            }
        }




        /// <summary>
        /// Drives the transition out of START_MODE as well as drawing it.
        /// </summary>
        void renderStartingPal(TordeNoTime gameTime)
        {
            int ud = 0;
            int sprite;
            int framerate = FRAMERATE;

            lastInitCnt = initCnt;
            // For the first 1000 ms a fixed sprite shows. After that ud is half the extra ms, and
            // the sprite advances every FRAMERATE units, i.e. every 60 ms.
            initCnt += gameTime.milisThisFrame;

            if(initCnt < 1000)
            {
                sprite = (int)SpriteEnum.PAL_START_32;
            }
            else
            {
                ud = initCnt - 1000;

                // The expand sound plays only on the frame initCnt crosses 1000.
                if(lastInitCnt < 1000)      //if here it's first time
                    Sound.playSfx(Sound.expandSound);

                ud /= 2;
                sprite = (int)SpriteEnum.PAL_START_32 + (ud / framerate);
                renderShadow(ud);

                // Past ud 270 (about 1540 ms) the full pal shows and play starts. With a pending
                // boost or store entry outside time attack, it instead waits for ud > 360 (about
                // 1720 ms) and switches to the boost screen.
                if(ud > 9 * framerate)
                {
                    renderIngamePal();

                    if((g.partida.startingBoost == -2 || g.partida.enteringStore) && g.gameMode != GameMode.TIME_ATTACK)
                    {
                        if(ud > 12 * framerate)
                            g.game.setGameMode(GameStatus.SHOW_BOOST_MODE);
                    }
                    else
                        g.game.setGameMode(GameStatus.PLAYING_MODE);

                    return;
                }
            }

            // Reached only before the pal is complete; the branch above returns first.
            g.spriteManager.blitSprite(posX, posY, (SpriteEnum)sprite, 21f);
            return;
        }


        void renderFireModePal(TordeNoTime gameTime)
        {
            int x, i;

            becomeFireThrower++;      //we assume a render per logical frame
            // becomeFireThrower 2–3 gives frame 0, 4–5 frame 1, and so on. sprited is clamped to
            // 10, so the last pair repeats once the animation has run.
            int frame = (becomeFireThrower - 2) / 2;
            int sprited = frame * 2;
            if(sprited >= palFire.Count()) sprited = palFire.Count() - 2;

            x = posX - width * 10 / 2;

            g.spriteManager.blitSprite(x, posY, palFire[sprited], 21f);
            x += 10;
            for(i = 0; i < width - 2; i++)
            {
                g.spriteManager.blitSprite(x, posY, SpriteEnum.PAL_MID, 21f);
                x += 10;
            }
            g.spriteManager.blitSprite(x, posY, palFire[sprited + 1], 21f);
            // When fire mode is off the counter drops to 0, so render shows the plain pal next
            // frame.
            if(!fireMode) becomeFireThrower = 0;
        }


        /// <summary>
        /// The check order sets priority: game over draws nothing, start and dying have their own
        /// animations, then fire mode, then the plain pal.
        /// </summary>
        public void render(TordeNoTime gameTime)
        {
            if(g.gameStatus == GameStatus.GAME_OVER_MODE) return;       //Do not render this...
            if(g.gameStatus == GameStatus.START_MODE)
            {
                renderStartingPal(gameTime);
                return;
            }
            if(g.gameStatus == GameStatus.DYING_MODE)
            {
                renderExplosionPal(gameTime);
                return;
            }

            if(becomeFireThrower > 0)
            {
                renderFireModePal(gameTime);
                return;
            }

            renderIngamePal();
        }


        /// <summary>
        /// Advances by real milliseconds, unlike the fire animation, which steps per render.
        /// </summary>
        void renderExplosionPal(TordeNoTime gameTime)
        {
            int framerate = 50;
            int x, i, sprited;

            // After it ends the counter keeps falling and nothing is drawn.
            if(explosionAnim < 0)
            {
                explosionAnim--;
                return;
            }

            // Step i lasts 50 ms and uses entries 3i..3i+2; when 3i reaches 27 (i = 9, 450 ms) the
            // animation ends.
            i = explosionAnim / framerate;
            if(i * 3 >= explosionAnimArray.Count())
            {
                explosionAnim = -1;
                return;
            }
            x = posX - width * 10 / 2;

            sprited = i * 3;
            g.spriteManager.blitSprite(x, posY, explosionAnimArray[sprited], 21f);
            x += 10;
            for(i = 0; i < width - 2; i++)
            {
                g.spriteManager.blitSprite(x, posY, explosionAnimArray[sprited + 1], 21f);
                x += 10;
            }
            g.spriteManager.blitSprite(x, posY, explosionAnimArray[sprited + 2], 21f);

            // Advanced after drawing, so step 0 is always shown on the first frame.
            explosionAnim += gameTime.milisThisFrame;
        }

	}
}
