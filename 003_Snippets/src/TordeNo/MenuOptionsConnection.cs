/*
 * Shows and toggles three nested connection settings. Disabling internet access for records hides
 * the option to download the position each level, and turning that option off hides the time
 * attack gap option. A tap in a setting's band flips the flag, plays a sound and saves the game
 * data at once. render draws the same rows at matching heights beneath the shared menu buttons.
 */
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
	internal class MenuOptionsConnection
	{
		public static void init()
		{
		}

		static bool tapInside(int y1, int y2, Vector2 pos)
		{
			if (pos.Y < y1) return false;
			if (pos.Y >= y2) return false;
			return true;
		}

		/// <summary>
		/// pos is a copy, so shifting it by g.renderYStart only brings the tap into the unshifted
		/// layout used by the bands. The bands are half-open and do not overlap, so a tap changes
		/// at most one setting, even though the later checks read the flags after an earlier
		/// toggle.
		/// </summary>
		public static void buttonChecker(Vector2 pos)
		{
			pos.Y -= g.renderYStart;
			if (tapInside(160, 220, pos))
			{
				g.disableInternetAccess = g.disableInternetAccess ? false : true;
				// sndGeneric plays whenever a change enables a feature; because this flag disables
				// one, its mapping is the reverse of the two options below.
				Sound.playSfx(g.disableInternetAccess ? Sound.sndGeneric2 : Sound.sndGeneric);
				GameStorage.saveGameData();
			}

			if (!g.disableInternetAccess)
			{
				if (tapInside(280, 340, pos))
				{
					g.downloadPositionEachLevel = g.downloadPositionEachLevel ? false : true;
					Sound.playSfx(g.downloadPositionEachLevel ? Sound.sndGeneric : Sound.sndGeneric2);
					GameStorage.saveGameData();
				}
				if (g.downloadPositionEachLevel)
				{
					if (tapInside(420, 480, pos))
					{
						g.showGapInTimeAttack = g.showGapInTimeAttack ? false : true;
						Sound.playSfx(g.showGapInTimeAttack ? Sound.sndGeneric : Sound.sndGeneric2);
						GameStorage.saveGameData();
					}
				}
			}
		}

		public static void update(TordeNoTime gameTime)
		{
			// The shared menu buttons see each tap before the setting bands, and a tap inside both
			// runs both.
			MenuManager.updateMenu(gameTime);

			foreach (var gesture in GestureManager.gestureList)
			{
				if (gesture.GestureType == GestureType.Tap)
				{
					buttonChecker(gesture.Position);
				}
			}
		}

		public static void render(TordeNoTime gameTime)
		{
			// The labels at 160, 280 and 420 sit at the top of their 60 pixel tap bands, with the
			// value printed 20 below.
			MenuLeaderboards.transparentRectangle(0, 128, 480, 400, new Color(255, 255, 255, 192));

			g.ingameFont.print(g.spriteBatch, 240, 160 + g.renderYStart, "Disable internet access for records:", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter);

			if (g.disableInternetAccess)
				g.ingameFont.print(g.spriteBatch, 240, 180 + g.renderYStart, "YES", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
			else
				g.ingameFont.print(g.spriteBatch, 240, 180 + g.renderYStart, "NO", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);

			if (!g.disableInternetAccess)
			{
				g.ingameFont.print(g.spriteBatch, 240, 280 + g.renderYStart, "Download position each level:", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter);

				if (g.downloadPositionEachLevel)
					g.ingameFont.print(g.spriteBatch, 240, 300 + g.renderYStart, "YES", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
				else
					g.ingameFont.print(g.spriteBatch, 240, 300 + g.renderYStart, "NO", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);

				if (g.downloadPositionEachLevel)
				{
					g.ingameFont.print(g.spriteBatch, 240, 420 + g.renderYStart, "Show gap in time attack:", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter);

					if (!g.showGapInTimeAttack)
						g.ingameFont.print(g.spriteBatch, 240, 440 + g.renderYStart, "NO", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
					else
						g.ingameFont.print(g.spriteBatch, 240, 440 + g.renderYStart, "YES", Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
				}
			}
			MenuManager.renderMenu();
		}
	}
}
