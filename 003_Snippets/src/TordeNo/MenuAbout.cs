namespace TordeNo
{
	using Microsoft.Xna.Framework;
	using Snippets;
	using System.Runtime.CompilerServices;

	internal class MenuAbout
	{
		public static void init()
		{
		}

		public static void render(TordeNoTime gameTime)
		{
			int num = g.renderYStart - 0x30;
			MenuLeaderboards.transparentRectangle(0, 0x30 + num, 480, 400, new Color(0xff, 0xff, 0xff, 0xc0));
			g.ingameFont.print(g.spriteBatch, 240, 160 + num, "Code: Tobias Wren", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			g.ingameFont.print(g.spriteBatch, 240, 220 + num, "Art: Mira Holt", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			g.ingameFont.print(g.spriteBatch, 240, 280 + num, "Menu art: gfxplace.com", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			g.ingameFont.print(g.spriteBatch, 240, 340 + num, "Testing: Owen Pike", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			g.ingameFont.print(g.spriteBatch, 240, 420 + num, "Contact:", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			g.ingameFont.print(g.spriteBatch, 240, 460 + num, "support@gamestudio.example", PrintFlags.FONT_BIG | PrintFlags.TEXT_MIDDLE);
			MenuManager.renderMenu();
		}

		public static void update(TordeNoTime gameTime)
		{
			MenuManager.updateMenu(gameTime);
		}
	}
}
