/*
 * Credits screen: render draws a translucent white panel holding centered big-font text lines,
 * then the item list that setMenu installed for this screen. update only forwards to MenuManager,
 * and init prepares nothing.
 */
using Microsoft.Xna.Framework;
using Snippets;

namespace TordeNo
{
	internal class MenuAbout
	{
		public static void init()
		{
		}

		public static void render(TordeNoTime gameTime)
		{
			// yOffset puts the panel top (48 + yOffset) at renderYStart, and every text line moves
			// with it; with renderYStart 48 the offsets are zero.
			int yOffset = g.renderYStart - 48;
			MenuLeaderboards.transparentRectangle(0, 48 + yOffset, 480, 400, new Color(255, 255, 255, 192));
			g.ingameFont.print(g.spriteBatch, 240, 160 + yOffset, "Code: Tobias Wren", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			g.ingameFont.print(g.spriteBatch, 240, 220 + yOffset, "Art: Mira Holt", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			g.ingameFont.print(g.spriteBatch, 240, 280 + yOffset, "Menu art: gfxplace.com", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			g.ingameFont.print(g.spriteBatch, 240, 340 + yOffset, "Testing: Owen Pike", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			g.ingameFont.print(g.spriteBatch, 240, 420 + yOffset, "Contact:", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			g.ingameFont.print(g.spriteBatch, 240, 460 + yOffset, "support@gamestudio.example", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			MenuManager.renderMenu();
		}

		public static void update(TordeNoTime gameTime)
		{
			MenuManager.updateMenu(gameTime);
		}
	}
}
