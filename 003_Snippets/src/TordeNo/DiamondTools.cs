/*
 * Runs the in-game diamond currency: it scatters diamond prizes onto bricks, keeps the balance in
 * g.cfg, and drives two overlay screens. The balance is gameDiamonds plus boughtDiamonds minus
 * spentBoughtDiamonds, and spending draws on earned diamonds first. On the boost screen the player
 * spends diamonds on a starting boost or is sent to the purchase screen. The purchase screen lists
 * the available in-app packs and passes the chosen product to g.inAppManager. Each screen pairs an
 * update method, which reads the pressed name from MenuGenerator.RtUpdate, with a render method
 * that places InvisibleButtons under those same names.
 */
using Microsoft.Xna.Framework;
using Snippets;
using System;
using Microsoft.Xna.Framework.Graphics;
using TordeNo.Gui;

namespace TordeNo
{
	static class DiamondTools
	{
		/// <summary>
		/// Fewer diamonds are handed out as the earned count rises and as unspent bought diamonds
		/// pile up. Example: gameDiamonds 20 gives 0.666, and 30 unspent bought diamonds scale that
		/// to 0.5994. Then 8*0.5994 truncates to 4, and a random factor of 1.5 gives 6.
		/// </summary>
		public static void addRandomDiamonds()
		{
			float prob, randomFactor;
			if (g.cfg.gameDiamonds < 15)
			{
				prob = 1.0f;
			}
			else if (g.cfg.gameDiamonds < 30)
			{
				prob = 0.666f;
			}
			else if (g.cfg.gameDiamonds < 45)
			{
				prob = 0.5f;
			}
			else
			{
				prob = 0.333f;
			}

			if (g.cfg.boughtDiamonds - g.cfg.spentBoughtDiamonds > 50)
			{
				prob *= 0.8f;
			}
			else
			if (g.cfg.boughtDiamonds - g.cfg.spentBoughtDiamonds > 25)
			{
				prob *= 0.9f;
			}


			// The floor of 2 applies before the random factor, so 2*0.75=1.5 can still truncate to
			// 1. The most is 8*1.75=14, which the cap cuts to 9.
			int ndiamonds = (int)(8.0f * prob);
			if (ndiamonds < 2)
			{
				ndiamonds = 2;
			}


			randomFactor = cpp.fRandBetween(0.75f, 1.75f);
			ndiamonds = (int)(ndiamonds * randomFactor);
			if (ndiamonds > 9)
			{
				ndiamonds = 9;
			}

			// Past 133 earned diamonds, only one prize is placed, whatever was computed above.
			if (g.cfg.gameDiamonds > 133)
			{
				ndiamonds = 1;
			}

			int nbricks = g.brickContainer.brickList.Count;
			// With no bricks there is nothing to mark, and the modulo below would divide by zero.
			if (nbricks == 0)
			{
				return;
			}

			for (int i = 0; i < ndiamonds; i++)
			{
				int start;
				int count;
				Brick bz;

				start = cpp.randBetween(0, nbricks);
				// Scans every brick once, wrapping around from the random start, and marks the
				// first one with no prize and life at most 1. If no brick qualifies, this diamond
				// is simply not placed.
				for (count = 0; count < nbricks; count++)
				{
					int index;
					index = (count + start) % nbricks;
					bz = g.brickContainer.brickList[index];

					if (bz.premi == 0 && bz.life <= 1)
					{
						bz.premi = '*';
						break;
					}
				}
			}
		}


		public static void increaseGameDiamonds(int amount)
		{
			g.cfg.gameDiamonds += amount;
		}

		public static int getTotalDiamonds()
		{
			return g.cfg.gameDiamonds + g.cfg.boughtDiamonds - g.cfg.spentBoughtDiamonds;
		}

		/// <summary>
		/// Earned diamonds are used first, and any overflow is charged to spentBoughtDiamonds.
		/// Example: game 10, bought 100, spent 0, consume 25 leaves game at -15, which becomes game
		/// 0 and spent 15, so the total drops from 110 to 85.
		/// </summary>
		public static bool consumeDiamonds(int nDiamonds)
		{
			if (getTotalDiamonds() < nDiamonds)
			{
				return false;
			}

			g.cfg.gameDiamonds -= nDiamonds;

			if (g.cfg.gameDiamonds < 0)
			{
				int rest;
				rest = -g.cfg.gameDiamonds;
				g.cfg.gameDiamonds = 0;
				g.cfg.spentBoughtDiamonds += rest;
			}

			return true;
		}


		/// <summary>
		/// Maps a hue to a cell of a sheet that is 16 cells wide, each cell 64x32. Hue 37 gives
		/// column 5, row 2, so the rectangle is (320,64). With no hue given, the animation steps
		/// once every 4 ms and loops every 1440 ms.
		/// </summary>
		public static Rectangle getDiamondRectangle(int hue = -1)
		{
			if (hue == -1)
			{
				hue = (g.tordeNoTime.totalMilis / 4) % 360;
			}
			int x = hue % 16;
			int y = hue / 16;

			return new Rectangle(x * 64, y * 32, 64, 32);
		}


		public static void renderRemainingDiamonds()
		{
			Rectangle diamondRect;
			string text;

			diamondRect = getDiamondRectangle();
			g.spriteBatch.Draw(g.megapower, new Rectangle(10, g.renderYStart + 4, 80, 40), diamondRect, Color.White);

			// Four or more digits get a narrower scale so they fit. The scale is reset to 2,2 at
			// the end because the font is shared.
			g.ingameFont.setScale(2f, 2f);
			if (DiamondTools.getTotalDiamonds() > 999)
			{
				g.ingameFont.setScale(1.5f, 2f);
			}
			g.ingameFont.setDefaultColor(Color.Yellow);

			text = string.Format("{0}", getTotalDiamonds());
			g.ingameFont.print(g.spriteBatch, 100, g.renderYStart + 6, text, PrintFlags.PR_LEFT_ALIGN | PrintFlags.PR_VERTICAL_ALIGN);
			g.ingameFont.setScale(2f, 2f);
		}



		/// <summary>
		/// Plays the accept sound only when the purchase succeeded and the name starts with a known
		/// prefix. The trailing dot keeps "dia500." from matching names that start "dia5000".
		/// </summary>
		private static void purchaseDiamondsCallback(string inAppName, bool success)
		{
			int nDiamonds = 0;
			if (success)
			{
				if (inAppName.StartsWith("dia500."))
				{
					nDiamonds = 500;
				} else
				if (inAppName.StartsWith("dia1000."))
				{
					nDiamonds = 1000;
				} else
				if (inAppName.StartsWith("dia2500."))
				{
					nDiamonds = 2500;
				} else
				if (inAppName.StartsWith("dia5000."))
				{
					nDiamonds = 5000;
				} else
				if (inAppName.StartsWith("dia10000."))
				{
					nDiamonds = 10000;
				}
			}

			if (nDiamonds == 0)
			{
				return;
			}

			Sound.playSfx(Sound.accept);
		}


		public static void updatePurchaseDiamondsMessage()
		{
			// A "back" press below only sets the flag, so leaving the screen happens on the next
			// update call.
			if (g.backPressed)
			{
				Sound.playSfx(Sound.sndGeneric);
				g.game.setGameMode(GameStatus.SHOW_BOOST_MODE);
				g.backPressed = false;
			}

			string pressed;
			bool returning;

			returning = MenuGenerator.RtUpdate(out pressed);
			if (!returning)
			{
				return;
			}

			// Pack buttons are named by product ID, so any name starting with "dia" is sent off
			// for purchase and the screen returns to boost mode at once.
			if (pressed.StartsWith("dia"))
			{
				g.inAppManager.purchaseProduct(pressed);
				g.game.setGameMode(GameStatus.SHOW_BOOST_MODE);
			}

			if (pressed == "back")
			{
				g.backPressed = true;
			}

		}


		/// <summary>
		/// Moves a leading currency symbol to an ISO code at the end, e.g. "€4.99" becomes "4.99
		/// EUR". The "р." prefix is two characters, so it strips two. Dollar prices and unknown
		/// formats come back unchanged.
		/// </summary>
		private static string getMoneyEquivalent(string str)
		{
			if (str.StartsWith("$"))
			{
				return str;
			}

			if (str.StartsWith("£"))
			{
				return str.Substring(1) + " GBP";
			}

			if (str.StartsWith("€"))
			{
				return str.Substring(1) + " EUR";
			}

			if (str.StartsWith("р."))
			{
				return str.Substring(2) + " RUB";
			}

			if (str.StartsWith("₹"))
			{
				return str.Substring(1)+" INR";
			}

			return str;
		}

		/// <summary>
		/// Returns false when the manager has no info for the product. The caller then does not
		/// move y down, so no gap is left.
		/// </summary>
		static private bool drawInApp(int x, int y, string name, int nDiamonds)
		{
			bool drawHitAreas = false;
			InAppInfo iai = g.inAppManager.getInAppByID(name);
			if (iai == null)
			{
				return false;
			}

			Rectangle diamondRect = getDiamondRectangle();

			Rectangle r2 = new Rectangle(32, y - 6, 408, 72);

			g.spriteBatch.Draw(g.menuButton, r2, Color.White);

			InvisibleButton.place(name, r2.X, r2.Y, r2.Width, r2.Height, drawHitAreas);

			g.spriteBatch.Draw(g.megapower, new Rectangle(60, y + 11, 80, 40), diamondRect, Color.White);
			g.ingameFont.setDefaultColor(Color.Black);
			g.ingameFont.print(g.spriteBatch, 148, y + 14, string.Format("{0}", nDiamonds), PrintFlags.PR_LEFT_ALIGN | PrintFlags.PR_VERTICAL_ALIGN);

			string priceStr = getMoneyEquivalent(iai.formattedPrice);
			// Longer price strings get a narrower scale, e.g. "4.99 EUR" has 8 characters and uses
			// 1.2.
			if (priceStr.Length <= 5)
			{
				g.ingameFont.setScale(2, 2);
			}
			else if (priceStr.Length < 10)
			{
				g.ingameFont.setScale(1.2f, 2);
			} else
			{
				g.ingameFont.setScale(1, 2);
			}
			g.ingameFont.print(g.spriteBatch, 300, y + 14, priceStr, PrintFlags.PR_LEFT_ALIGN | PrintFlags.PR_VERTICAL_ALIGN);
			g.ingameFont.setScale(2, 2);

			return true;
		}

		public static void renderPurchaseDiamondsMessage(bool notEnoughDiamonds)
		{
			int y = 220;
			int step = 100;

			// Set every frame the overlay is drawn, so this value stays at 2 while the screen is
			// open.
			g.showDiamondsTime = 2f;

			MenuGenerator.RtDraw();
			RectangleDrawer.draw(g.spriteBatch, new Rectangle(0,0, g.guiWidth, g.guiHeight), new Color(0,0,0,160), -1f);

			if (notEnoughDiamonds)
			{
				g.ingameFont.setScale(1.5f, 2f);
				Button.drawButton("back", "NOT ENOUGH DIAMONDS", g.spriteBatch, g.guiWidth / 2, 140, 450);
				g.ingameFont.setScale(2f, 2f);
			}


			string iaApp;


			// Packs stack down 100 px apart from y=220, in order of size, and only those actually
			// drawn take a row.
			iaApp = g.inAppManager.getFirstAvailableOf("dia500");
			if (iaApp != null)
			{
				if (drawInApp(40, y, iaApp, 500))
				{
					y += step;
				}
			}

			iaApp = g.inAppManager.getFirstAvailableOf("dia1000");
			if (iaApp != null)
			{
				if (drawInApp(40, y, iaApp, 1000))
				{
					y += step;
				}
			}

			iaApp = g.inAppManager.getFirstAvailableOf("dia2500");
			if (iaApp != null)
			{
				if (drawInApp(40, y, iaApp, 2500))
				{
					y += step;
				}
			}

			iaApp = g.inAppManager.getFirstAvailableOf("dia5000");
			if (iaApp != null)
			{
				if (drawInApp(40, y, iaApp, 5000))
				{
					y += step;
				}
			}

			iaApp = g.inAppManager.getFirstAvailableOf("dia10000");
			if (iaApp != null)
			{
				if (drawInApp(40, y, iaApp, 10000))
				{
					y += step;
				}
			}



			// If y is still 220, no pack was drawn. The placeholder lines are named "back", so
			// tapping them leaves the screen.
			if (y == 220)
			{
				// no se ha encontrado ningún producto que comprar
				Button.drawButton("back", "PURCHASE NOT", g.spriteBatch, g.guiWidth / 2, 440, 480);
				Button.drawButton("back", "AVAILABLE", g.spriteBatch, g.guiWidth / 2, 490, 480);
				Button.drawButton("back", "PLEASE WAIT", g.spriteBatch, g.guiWidth / 2, 540, 480);
			}


		}


		public static void updateSelectBoostMessage()
		{
			if (g.backPressed)
			{
				Sound.playSfx(Sound.sndGeneric);
				g.game.setGameMode(GameStatus.PLAYING_MODE);
				g.backPressed = false;
			}

			string pressed;
			bool returning;

			returning = MenuGenerator.RtUpdate(out pressed);
			if (!returning)
			{
				return;
			}

			// Option 0 costs 50 and options 1 and 2 cost 25 each. Each case checks the balance
			// before consumeDiamonds, so the charge always succeeds. A short balance opens the
			// purchase screen with notEnoughDiamonds set.
			switch (pressed)
			{
				case "buy":
					Sound.playSfx(Sound.accept);
					g.game.setGameMode(GameStatus.PURCHASE_DIAMONDS_MODE);
					g.notEnoughDiamonds = false;
					break;

				case "noBoost":
					Sound.playSfx(Sound.sndGeneric);
					g.pauseMode = false;
					// A startingBoost of -1 means no boost. pauseMode is cleared only on this
					// path.
					g.partida.startingBoost = -1;
					g.game.setGameMode(GameStatus.PLAYING_MODE);
					break;

				case "option0":
					Sound.playSfx(Sound.accept);
					if (getTotalDiamonds() >= 50)
					{
						consumeDiamonds(50);
						g.partida.startingBoost = 0;
						g.game.setGameMode(GameStatus.PLAYING_MODE);
					}
					else
					{
						g.game.setGameMode(GameStatus.PURCHASE_DIAMONDS_MODE);
						g.notEnoughDiamonds = true;
					}
					break;

				case "option1":
					Sound.playSfx(Sound.accept);
					if (getTotalDiamonds() >= 25)
					{
						consumeDiamonds(25);
						g.partida.startingBoost = 1;
						g.game.setGameMode(GameStatus.PLAYING_MODE);
					}
					else
					{
						g.game.setGameMode(GameStatus.PURCHASE_DIAMONDS_MODE);
						g.notEnoughDiamonds = true;
					}
					break;

				case "option2":
					Sound.playSfx(Sound.accept);
					if (getTotalDiamonds() >= 25)
					{
						consumeDiamonds(25);
						g.partida.startingBoost = 2;
						g.game.setGameMode(GameStatus.PLAYING_MODE);
					}
					else
					{
						g.game.setGameMode(GameStatus.PURCHASE_DIAMONDS_MODE);
						g.notEnoughDiamonds = true;
					}
					break;
			}
		}

		public static void renderSelectBoostMessage()
		{
			bool drawHitAreas = false;

			MenuGenerator.RtDraw();
			RectangleDrawer.draw(g.spriteBatch, new Rectangle(0, 0, g.guiWidth, g.guiHeight), new Color(0,0,0,64), -1f);

			g.showDiamondsTime = 2f;

			g.spriteBatch.Draw(g.gfx.inapp.fondo, new Rectangle(0, 440, g.guiWidth, 260), Color.White);

			Rectangle dia;
			// Three columns 119 px apart. Their hit areas, 111x280 starting at y 440, line up with
			// the option0..option2 cases in updateSelectBoostMessage.
			for (int i = 0; i < 3; i++)
			{
				dia = new Rectangle(35 + i * 119, 640, 96, 48);
				Rectangle r = getDiamondRectangle();
				g.spriteBatch.Draw(g.megapower, dia, r, Color.White);
			}

			g.spriteBatch.Draw(g.gfx.inapp.t50x, new Vector2(61, 649), Color.White);
			g.spriteBatch.Draw(g.gfx.inapp.t25x, new Vector2(178, 649), Color.White);
			g.spriteBatch.Draw(g.gfx.inapp.t25x, new Vector2(300, 649), Color.White);

			for (int i = 0; i < 3; i++)
			{
				InvisibleButton.place("option" + i, 25 + 119 * i, 440, 111, 280, drawHitAreas);
			}

			Rectangle r2 = new Rectangle(379, 577, 92, 92);
			Texture2D t = g.gfx.inapp.getMore1;
			// The get-more icon shows its second frame for the last 300 ms of each second, which
			// makes it blink.
			if (g.tordeNoTime.totalMilis % 1000 > 700)
			{
				t = g.gfx.inapp.getMore2;
			}
			g.spriteBatch.Draw(t, r2, Color.White);
			InvisibleButton.place("buy", r2, drawHitAreas);

			Rectangle r3 = new Rectangle(g.guiWidth / 2 - 70, 380, 140, 40);
			g.spriteBatch.Draw(g.menuButton, r3, Color.White);
			InvisibleButton.place("noBoost", r3.X, r3.Y, r3.Width, r3.Height, drawHitAreas);

			g.ingameFont.setDefaultColor(Color.Black);
			g.ingameFont.print(g.spriteBatch, r3.X + r3.Width / 2, r3.Y + 14, "NO BOOST", PrintFlags.PR_CENTER_ALIGN);

		}


	}
}
