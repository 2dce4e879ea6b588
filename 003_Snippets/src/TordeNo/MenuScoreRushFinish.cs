/*
 * Runs the results screen shown after a Score Rush or Time Attack game: it submits the result and
 * shows the ranking reply. init resets a small state machine that updateScoreRushFinish advances
 * once per frame. It moves to sending, calls sendRecord to hand the record to NetThread and update
 * local stats, then polls NetThread's response queue until a reply parses or fails.
 * renderScoreRushFinishMenu reads the same status and the parsed best values to choose its text.
 * It also draws Continue and Back buttons whose screen bands the update method tests for taps.
 * init must run each time the screen opens; without it status keeps its old value and no new
 * record is sent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

using TordeNo.Networking;

using Snippets;

namespace TordeNo
{
    class MenuScoreRushFinish
    {
        /// <summary>
        /// Progress of the submission. Inited lasts one frame, and SendingRecord sends and moves
        /// straight to WaitingRecord. ReceivedRecord and ErrorReceivingRecord are set from the
        /// reply, and NoConnectionMessage is set when internet access is disabled. update only has
        /// transitions out of the first three states, so the last three stay until init runs again.
        /// </summary>
        enum SRStatus {
            Inited,
            SendingRecord,
            WaitingRecord,
            ReceivedRecord,
            ErrorReceivingRecord,
            NoConnectionMessage
        };

        /// <summary>
        /// Ranking figures parsed from the server reply. In Time Attack the two best values hold
        /// times, which are formatted with getTimeString when drawn. The positions are set to -1
        /// when a reply cannot be parsed.
        /// </summary>
        static int globalPos = 0, dailyPos = 0;
        static int globalBestScore = 0, todayBestScore = 0; 

        static SRStatus status;

        /// <summary>
        /// Resets the state machine so the next update starts a new submission. It also sets
        /// GameMenu's lock flag, which nothing in this class clears.
        /// </summary>
        public static void init() {
            status = SRStatus.Inited;
            GameMenu.lockedMainMenuNetMessageProcessing = true;
        }

        /// <summary>
        /// Hands the finished game's result to NetThread and folds it into g.stats. Score Rush
        /// sends the difficulty, the reached level and the score. It also records the best score,
        /// the longest run of levels, and whether the score was 3 or lower. Time Attack sends the
        /// group start, the total time and the per-level time, and keeps the lowest total time.
        /// </summary>
        public static void sendRecord() {
            if (g.gameMode == GameMode.ScoreRush) {

                NetThread.sendScoreRushRecord(g.dificultat, g.level, g.score);

                if (g.stats.maxScoreRushScore < g.score) {
                    g.stats.maxScoreRushScore = g.score;
                }

                // Counts the levels cleared in this run: starting at 10 and ending on level 17
                // gives 7.
                int consecutiveLevels = g.level - g.startingLevel;

                if (consecutiveLevels > g.stats.maxConsecutiveLevels) {
                    g.stats.maxConsecutiveLevels = consecutiveLevels;
                }

                if (g.score <= 3) {
                    g.stats.lowestScore = true;
                }
            } else {
                // (g.level - 1) / 5 * 5 rounds down to a multiple of 5 by integer division. Level
                // 13 gives 12 / 5 = 2, then 10. Level 0 gives -1 / 5, which truncates to 0 in C#,
                // so the result is 0.
                NetThread.sendTimeAttackRecord((g.level - 1) / 5 * 5, g.timePerGame, g.timePerLevel);

                if (g.stats.minTimeAttackTime > g.timePerGame) {
                    g.stats.minTimeAttackTime = g.timePerGame;
                }

            }
            
        }

        /// <summary>
        /// Advances the submission state machine one step per frame, then handles taps on the two
        /// buttons and the back action. Button handling runs in every state, so the player can
        /// leave before the reply arrives.
        /// </summary>
        public static void updateScoreRushFinish(TordeNoTime gameTime) {


            switch (status) {
                case SRStatus.Inited:
                    status = SRStatus.SendingRecord;
                    // With internet access disabled the record still goes through sendRecord, so
                    // stats update and NetThread is still called. The state then skips waiting and
                    // shows the no-connection text.
                    if (g.disableInternetAccess) {
                        status = SRStatus.NoConnectionMessage;
                        sendRecord();
                    }
                    break;
                case SRStatus.SendingRecord:
                    sendRecord();
                    status = SRStatus.WaitingRecord;
                    break;
                case SRStatus.WaitingRecord:
                    // Polled each frame until a reply with a matching data type arrives. A null
                    // result leaves the state unchanged.
                    NetMessage nm = NetThread.getMessageFromResponseQueue(false);
                    if (nm != null) {
                        if (nm.dataType == "SET_SCORE_RUSH") {
                            // A matching message with a null response is treated as a failed
                            // request.
                            if (nm.response == null) {
                                status = SRStatus.ErrorReceivingRecord;
                            } else {
                                if (nm.response.StartsWith("OK SET_SCORE_RUSH")) {

                                    // Split() with no arguments splits on whitespace. A reply like
                                    // "OK SET_SCORE_RUSH 120 5 80 2" yields tokens 2 to 5: global
                                    // best, global position, today's best and daily position.
                                    string[] tokens = nm.response.Split();
                                    try {
                                        globalBestScore = int.Parse(tokens[2]);
                                        globalPos = int.Parse(tokens[3]);
                                        todayBestScore = int.Parse(tokens[4]);
                                        dailyPos = int.Parse(tokens[5]);
                                        status = SRStatus.ReceivedRecord;
                                    }catch(Exception) {
                                        globalPos = -1; dailyPos = -1;
                                    }
                                } else {
                                    status = SRStatus.ErrorReceivingRecord;
                                }
                            }
                        }

                        // Same parsing for Time Attack replies. Here the two best values are
                        // times, which render formats with getTimeString.
                        if (nm.dataType == "SET_TIME_ATTACK") {
                            if (nm.response == null) {
                                status = SRStatus.ErrorReceivingRecord;
                            } else {
                                if (nm.response.StartsWith("OK SET_TIME_ATTACK")) {

                                    string[] tokens = nm.response.Split();
                                    try {
                                        globalBestScore = int.Parse(tokens[2]);
                                        globalPos = int.Parse(tokens[3]);
                                        todayBestScore = int.Parse(tokens[4]);
                                        dailyPos = int.Parse(tokens[5]);
                                        status = SRStatus.ReceivedRecord;
                                    }catch(Exception) {
                                        globalPos = -1; dailyPos = -1;
                                    }
                                } else {
                                    status = SRStatus.ErrorReceivingRecord;
                                }
                            }
                        }
                    }
                    break;
            }


            foreach (GestureSample gesture in GestureManager.gestureList) {
                if (gesture.GestureType == GestureType.Tap) {
                    
                    Vector2 pos = gesture.Position;
                    // The Continue band is active only below level 200, matching render, which
                    // draws that button only then. Both bands are open intervals 64 units tall,
                    // offset by renderYStart like the drawn buttons.
                    if (g.level < 200) {
                        if (pos.Y > 572 + g.renderYStart && pos.Y < 572 + g.renderYStart + 64) {
                            // Continue restarts play through the main state machine's level-init
                            // state and calls the ad manager's maybeDisplayAd.
                            g.status = FSMStatus.FSM_INIT_LEVEL;
                            g.intAdManager.maybeDisplayAd();
                        }
                    }

                    if (pos.Y > 642 + g.renderYStart && pos.Y < 642 + g.renderYStart + 64) {
                        GameMenu.setMenu(MenuType.MainMenu);
                        Sound.playSfx(Sound.sndGeneric2);
                    }
                    
                }
            }


            // The back action is consumed by clearing the flag, so it is not handled twice.
            if (g.backPressed) {
                g.backPressed = false;

                GameMenu.setMenu(MenuType.MainMenu);
            }
        }

        /// <summary>
        /// Draws the results panel, the status-dependent messages and the buttons. The text y
        /// values are fixed numbers, while the panel and buttons are shifted by renderYStart.
        /// </summary>
        public static void renderScoreRushFinishMenu() {

            int pos = 64 + g.renderYStart;

            // The panel is a 220*scale square centred horizontally. It is first grown by 4 and
            // drawn black to form a border, then rebuilt at its normal size.
            Rectangle bckPos = new Rectangle();
            bckPos.Width = 220 * g.scale;
            bckPos.Height = 220 * g.scale;
            bckPos.X = (g.guiWidth - bckPos.Width) / 2;
            bckPos.Y = 32 + g.renderYStart;

            MenuManager.expandRectangle(ref bckPos, 4);

            g.game.drawRectangle(bckPos, Color.Black, 4);


            bckPos.Width = 220 * g.scale;
            bckPos.Height = 220 * g.scale;
            bckPos.X = (g.guiWidth - bckPos.Width) / 2;
            bckPos.Y = 32 + g.renderYStart;
            // Splits the panel into three stacked bands, each one third of its height and drawn in
            // a different tint. At scale 1 each band is 220 / 3 = 73 tall, so together they cover
            // 219 of the 220.
            bckPos.Height = bckPos.Height / 3;

            g.game.drawRectangle(bckPos, new Color(255, 192, 192), 5);

            bckPos.Y = bckPos.Y + bckPos.Height;

            g.game.drawRectangle(bckPos, new Color(255, 255, 192), 5);

            bckPos.Y = bckPos.Y + bckPos.Height;

            g.game.drawRectangle(bckPos, new Color(192, 255, 255), 5);

            if (g.gameMode == GameMode.ScoreRush) {
                g.ingameFont.setDefaultColor(Color.Black);
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 170, "Your score: " + g.score, PrintFlags.Center | PrintFlags.Middle);

                pos += 40;
            } else {
                string timeStr = g.game.getTimeString(g.timePerGame);


                g.ingameFont.setDefaultColor(Color.Black);
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 150, "Your time:", PrintFlags.Center | PrintFlags.Middle);
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 198, timeStr, PrintFlags.Center | PrintFlags.Middle);


                pos += 40;
            }

            // At most one of the next four status blocks matches. In the Inited state none of them
            // draws anything.
            if (status == SRStatus.WaitingRecord || status == SRStatus.SendingRecord) {
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 290, "...Sending record...", PrintFlags.HCenter | PrintFlags.Middle);
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 330, "(you can continue playing, the record", PrintFlags.HCenter | PrintFlags.Middle);
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 360, "will be sent meanwhile)", PrintFlags.HCenter | PrintFlags.Middle);
                pos += 30;
            }

            if (status == SRStatus.ErrorReceivingRecord) {
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 290, "Error sending record", PrintFlags.HCenter | PrintFlags.Middle);
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 350, "I will try to send it later", PrintFlags.HCenter | PrintFlags.Middle);
                pos += 30;
            }
            if (status == SRStatus.NoConnectionMessage) {
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 290, "No connection.", PrintFlags.HCenter | PrintFlags.Middle);
                pos += 30;
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 320, "Record will be sent when ", PrintFlags.HCenter | PrintFlags.Middle);
                pos += 30;
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 340, "connection is available.", PrintFlags.HCenter | PrintFlags.Middle);
                pos += 30;
            }

            if (status == SRStatus.ReceivedRecord) {

                if (g.gameMode == GameMode.ScoreRush) {
                    // Difficulties 0 to 3 have their own labels. Any other value, negatives
                    // included, shows the hardest label.
                    switch (g.dificultat) {
                        case 0:
                            g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 220, "Very easy level", PrintFlags.HCenter | PrintFlags.Middle);
                            break;
                        case 1:
                            g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 220, "Easy level", PrintFlags.HCenter | PrintFlags.Middle);
                            break;
                        case 2:
                            g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 220, "Normal level", PrintFlags.HCenter | PrintFlags.Middle);
                            break;
                        case 3:
                            g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 220, "Hard level", PrintFlags.HCenter | PrintFlags.Middle);
                            break;
                        default:
                            g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 220, "Very hard level", PrintFlags.HCenter | PrintFlags.Middle);
                            break;
                    }
                    g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 290, "Best: " + globalBestScore + "  #" + globalPos, PrintFlags.HCenter | PrintFlags.Middle);
                    g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 330, "Today: " + todayBestScore + "  #" + dailyPos, PrintFlags.HCenter | PrintFlags.Middle);
                } else {
                    // In Time Attack both best values are times, so both go through getTimeString
                    // before printing.
                    string timeStr = g.game.getTimeString(todayBestScore);
                    g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 290, "Best: " + g.game.getTimeString(globalBestScore) + "  #" + globalPos, PrintFlags.HCenter | PrintFlags.Middle);
                    g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 330, "Today: " + timeStr + "  #" + dailyPos, PrintFlags.HCenter | PrintFlags.Middle);
                }
            }

            Rectangle pos2 = new Rectangle();

            // The Continue button appears only below level 200, and its rectangle matches the tap
            // band used in update.
            if (g.level < 200) {
                pos2.Width = 290;
                pos2.Height = 32 * g.scale;
                pos2.X = (g.guiWidth - pos2.Width) / 2;
                pos2.Y = 572 + g.renderYStart;
                g.spriteBatch.Draw(g.menuButton, pos2, null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, 0);
                g.ingameFont.setDefaultColor(Color.Black);
                g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 586 + g.renderYStart, "Continue", PrintFlags.Center | PrintFlags.Middle);
            }

            // The back button is drawn in every state, 70 units below the Continue position,
            // matching its tap band in update.
            pos2.Width = 290;
            pos2.Height = 32 * g.scale;
            pos2.X = (g.guiWidth - pos2.Width) / 2;
            pos2.Y = 642 + g.renderYStart;
            g.spriteBatch.Draw(g.menuButton, pos2, null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, 0);
            g.ingameFont.setDefaultColor(Color.Black);
            g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 656 + g.renderYStart, "Back to menu", PrintFlags.Center | PrintFlags.Middle);
            
        }
    }
}
