/*
 * Keeps the active list of tappable buttons and the list it replaced, and animates the switch
 * between them. setNewMenu demotes the current list and restarts both timers. updateMenu advances
 * the timers, runs the action of a tapped item and treats each list's last item as the back entry.
 * renderMenu slides the new buttons down into place and the old ones off to the left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	internal class MenuItem
	{
		public delegate void MenuAction();

		public Rectangle rect;
		public string text;
		public MenuAction action;


		/// <summary>
		/// _x is the unscaled horizontal centre while _y is scaled: with g.scale 2, _x 240 and _y
		/// 100, the button spans X 100 to 380 and Y 200 to 264.
		/// </summary>
		public MenuItem(int _x, int _y, string _text)
		{
			int longitud = 140 * g.scale;
			rect.X = _x - longitud / 2;
			rect.Y = _y * g.scale;
			rect.Width = longitud;
			rect.Height = 32 * g.scale;
			text = _text;
		}
	}

	internal class MenuManager
	{
		static List<MenuItem> currentMenu;
		static int currentMenuCount;

		static List<MenuItem> lastMenu;
		static int lastMenuCount;

		/// <summary>
		/// Copies the 20 by 24 tile at column i, row j of g.gfxPack1 to the screen; layer depth is
		/// 1 - depth / 64, so depth 32 gives 0.5.
		/// </summary>
		public static void blitBackgroundSprite(int px, int py, int i, int j, float depth, Color color)
		{
			Rectangle rect = new Rectangle();
			Rectangle rect2 = new Rectangle();

			rect2.X = px;
			rect2.Y = py + g.renderYStart;
			rect2.Width = 20;
			rect2.Height = 24;

			rect.X = 20 * i;
			rect.Y = 24 * j;
			rect.Width = 20;
			rect.Height = 24;

			g.spriteBatch.Draw(g.gfxPack1, rect2, rect, color, 0, new Vector2(0, 0), SpriteEffects.None, (1.0f - depth / 64.0f));
		}

		public static void setNewMenu(List<MenuItem> menu)
		{
			lastMenu = currentMenu;
			currentMenu = menu;

			lastMenuCount = 0;
			currentMenuCount = 0;
		}

		/// <summary>
		/// Returns the first item whose resting rectangle contains the point, with edges included,
		/// or -1 otherwise; the slide offsets from renderSubmenu are ignored.
		/// </summary>
		public static int getSelectedOption(int x, int y)
		{
			if (currentMenu == null) return -1;

			for (int i = 0; i < currentMenu.Count(); i++)
			{
				int x1, x2, y1, y2;
				x1 = currentMenu[i].rect.X;
				y1 = currentMenu[i].rect.Y;
				x2 = x1 + currentMenu[i].rect.Width;
				y2 = y1 + currentMenu[i].rect.Height;
				if ((x >= x1) && (y >= y1) && (x <= x2) && (y <= y2)) return i;
			}

			return -1;
		}

		public static void updateMenu(TordeNoTime gameTime)
		{
			currentMenuCount += gameTime.milisThisFrame;
			lastMenuCount += gameTime.milisThisFrame;

			foreach (var gesture in GestureManager.gestureList)
			{
				if (gesture.GestureType == GestureType.Tap)
				{
					int i = getSelectedOption((int)gesture.Position.X, (int)gesture.Position.Y);
					if (i != -1)
					{
						// The last item is the back entry and gets the second sound.
						if (i == currentMenu.Count() - 1) Sound.playSfx(Sound.sndGeneric2);
						else Sound.playSfx(Sound.sndGeneric);
						if (currentMenu[i].action != null) currentMenu[i].action();
					}
				}
			}

			// backPressed stays set when the back entry has no action.
			if (g.backPressed)
			{
				Sound.playSfx(Sound.sndGeneric2);
				if (currentMenu[currentMenu.Count() - 1].action != null)
				{
					g.backPressed = false;
					currentMenu[currentMenu.Count() - 1].action();
				}
			}
		}

		public static void expandRectangle(ref Rectangle rect, int size)
		{
			rect.X = rect.X - size;
			rect.Y = rect.Y - size;
			rect.Width = rect.Width + 2 * size;
			rect.Height = rect.Height + 2 * size;
		}

		/// <summary>
		/// For the current menu, item i starts 400 - count - 16*i units (times g.scale) above its
		/// place, so higher indexes land first. For the previous menu, item i moves left by count -
		/// 100 - 16*i once that is positive, for example 68 units for item 2 at count 200.
		/// </summary>
		public static void renderSubmenu(List<MenuItem> menu, bool isCurrent, int count)
		{
			int i;
			if (menu == null) return;

			Rectangle rect = new Rectangle();

			for (i = 0; i < menu.Count(); i++)
			{
				MenuItem item = menu[i];

				rect = item.rect;

				if (isCurrent)
				{
					int valor1;
					valor1 = 400 - count - i * 16;
					if (valor1 < 0) valor1 = 0;
					rect.Y -= valor1 * g.scale;
					g.spriteBatch.Draw(g.menuButton, rect, null, Color.White);
					g.ingameFont.setDefaultColor(Color.Black);
					g.ingameFont.print(g.spriteBatch, rect.X + rect.Width / 2, rect.Y + 14, item.text, Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
				}
				else
				{
					int valor1;
					valor1 = count - 100 - i * 16;
					if (valor1 < 0) valor1 = 0;
					rect.X -= valor1 * g.scale;
					g.spriteBatch.Draw(g.menuButton, rect, null, Color.White);
					g.ingameFont.setDefaultColor(Color.Black);
					g.ingameFont.print(g.spriteBatch, rect.X + rect.Width / 2, rect.Y + 14, item.text, Snippets.PrintFlags.Colorize | Snippets.PrintFlags.HCenter | Snippets.PrintFlags.VCenter);
				}
			}
		}

		public static void renderMenu()
		{
			renderSubmenu(currentMenu, true, currentMenuCount);
			renderSubmenu(lastMenu, false, lastMenuCount);
		}
	}
}
