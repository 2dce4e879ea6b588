/*
 * Shows the medal screen as one row per medal, each either a full green band or a green and orange
 * progress bar, with a 14-pip meter lit by the summed progress. update first records today's play
 * in the weekly streak flags and then lets MenuManager handle the shared menu buttons. render
 * rebuilds medalCounter from zero on every frame and copies it into g.stats after all rows are
 * drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Snippets;

namespace TordeNo
{
	internal class MenuMedals
	{
		static float medalCounter = 0;

		public static void init()
		{
			g.game.setupSpriteList();
		}

		static bool tapInside(int y1, int y2, Vector2 pos)
		{
			if (pos.Y < y1) return false;
			if (pos.Y >= y2) return false;
			return true;
		}

		public static void buttonChecker(Vector2 pos)
		{
			pos.Y -= g.renderYStart;
		}

		/// <summary>
		/// Keeps playEveryDay as the unbroken run of days ending today, indexed by DayOfWeek with
		/// Sunday as 0. Once all seven are set it returns early, so the medal is kept. Otherwise it
		/// marks today and walks backwards, clearing every day past the first unset one: on
		/// Wednesday with Sunday unset, Monday to Wednesday stay set and Thursday to Saturday are
		/// cleared.
		/// </summary>
		static void check7scores1week()
		{
			int i;
			for (i = 0; i < 7; i++)
			{
				if (!g.stats.playEveryDay[i])
				{
					break;
				}
			}
			if (i == 7)
			{
				return;
			}
			int current = (int)DateTime.Today.DayOfWeek;
			g.stats.playEveryDay[current] = true;
			bool erase = false;
			for (i = 0; i < 7; i++)
			{
				int pos = current - i;
				if (pos < 0)
				{
					pos += 7;
				}
				if (erase)
				{
					g.stats.playEveryDay[pos] = false;
				}
				else if (!g.stats.playEveryDay[pos])
				{
					erase = true;
				}
			}
		}

		public static void update(TordeNoTime gameTime)
		{
			check7scores1week();

			MenuManager.updateMenu(gameTime);

			foreach (var gesture in GestureManager.gestureList)
			{
				if (gesture.GestureType == GestureType.Tap)
				{
					buttonChecker(gesture.Position);
				}
			}
		}

		/// <summary>
		/// Rows start at y 100 and are 32 apart. An achieved medal adds 1 to medalCounter. An
		/// unearned one adds its progress only when that is positive, and its green part is clamped
		/// at zero width.
		/// </summary>
		private static void renderMedal(int medalIndex, String text, bool achieved, float progress)
		{
			int top = 200 - 100;
			int height = 32;
			int y = top + medalIndex * height;
			if (achieved)
			{
				MenuLeaderboards.transparentRectangle(0, y, g.guiWidth, height - 2, new Color(0, 255, 0, 128));
				g.ingameFont.print(g.spriteBatch, g.guiWidth - 8, 8 + y + g.renderYStart, "MEDAL!", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.Right);
				medalCounter++;
			}
			else
			{
				int prog = (int)(g.guiWidth * progress);
				if (prog < 0) prog = 0;
				MenuLeaderboards.transparentRectangle(0, y, prog, height - 2, new Color(0, 255, 0, 128));
				MenuLeaderboards.transparentRectangle(prog, y, g.guiWidth - prog, height - 2, new Color(255, 128, 0, 160));
				if (progress > 0) medalCounter += progress;
			}
			g.ingameFont.print(g.spriteBatch, 8, 8 + y + g.renderYStart, text, Snippets.PrintFlags.Colorize);
		}

		public static void render(TordeNoTime gameTime)
		{
			int medalIndex = 0;
			medalCounter = 0;

			renderMedal(medalIndex++, "Lowest score ever", g.stats.lowestScore, 0);
			renderMedal(medalIndex++, "Play 25 consecutive levels", g.stats.maxConsecutiveLevels >= 25, g.stats.maxConsecutiveLevels / 25.0f);
			renderMedal(medalIndex++, "Have more lives than a cat", g.stats.moreLivesThanACat, 0);
			renderMedal(medalIndex++, "Master brick breaker", g.stats.brokenBricks >= 40000, g.stats.brokenBricks / 40000.0f);
			renderMedal(medalIndex++, "Indestructible brick breaker", g.stats.indestructibleBrokenBricks >= 1000, g.stats.indestructibleBrokenBricks / 1000.0f);
			renderMedal(medalIndex++, "Master ball hitter", g.stats.ballsHit >= 30000, g.stats.ballsHit / 30000.0f);
			renderMedal(medalIndex++, "20 balls at a time", g.stats.maxSimultaneousBals >= 20, g.stats.maxSimultaneousBals / 20.0f);
			// Progress falls linearly from 0.875 at 110000 to 0 at 145000 and goes negative beyond
			// that, which draws an empty bar.
			renderMedal(medalIndex++, "Less than 1:50 on time attack", g.stats.minTimeAttackTime < 110000, 1 - (g.stats.minTimeAttackTime - 105000) / 40000.0f);
			renderMedal(medalIndex++, "100.000 points on Score Rush", g.stats.maxScoreRushScore >= 100000, g.stats.maxScoreRushScore / 100000.0f);
			// The 250000 row appears only once the 100000 medal is earned, so the rows after it
			// shift down by one.
			if (g.stats.maxScoreRushScore >= 100000)
				renderMedal(medalIndex++, "250.000 points on Score Rush", g.stats.maxScoreRushScore >= 250000, g.stats.maxScoreRushScore / 250000.0f);

			renderMedal(medalIndex++, "Time attack complete", g.maxLevelReachedTimeAttack >= 40, g.maxLevelReachedTimeAttack / 40.0f);
			renderMedal(medalIndex++, "Hard score rush complete", g.maxLevelReached[3] >= 200, g.maxLevelReached[3] / 200.0f);

			int count = 0;
			for (int i = 0; i < 7; i++)
			{
				if (g.stats.playEveryDay[i])
				{
					count++;
				}
			}
			// A count of 1 gives progress 0 and 4 gives 0.5, while 0 gives a negative value that
			// adds nothing.
			renderMedal(medalIndex++, "Seven scores and one week", count >= 7, (count - 1) / 6.0f);

			g.spriteBatch.Draw(g.menuButton, new Rectangle((g.guiWidth - 320) / 2, 12 + g.renderYStart, 320, 56), null, Color.White);
			g.ingameFont.print(g.spriteBatch, g.guiWidth / 2, 22 + g.renderYStart, "Medal progress", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
			for (int i = 0; i < 14; i++)
			{
				Color col = new Color(255, 255, 0, 96);
				// medalCounter is truncated, so pip i lights only once the total reaches i + 1; a
				// total of 3.8 lights three pips.
				if (i < (int)medalCounter) col = new Color(255, 255, 0, 192);
				g.spriteManager.blitSpriteAlphaColorize(58 + i * 10, 42, SpriteEnum.FX_1, col, 64, false);
			}

			MenuManager.renderMenu();

			g.stats.medalCounter = medalCounter;
		}
	}
}
