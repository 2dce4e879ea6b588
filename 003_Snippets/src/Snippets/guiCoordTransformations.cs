/*
 * Converts positions and rectangles between GUI coordinates and screen or viewport pixels.
 * setGUITransformationParameters stores the offset and scale that guiToScreen and screenToGUI
 * share, and until it is called both are the identity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Snippets
{
	internal static class CoordConv
	{
		static Vector2 guiTransformPosition = Vector2.Zero;
		static Vector2 guiTransformZoom = Vector2.One;
		static Vector2 guiTransformZoomInverse = Vector2.One;

		public static void setGUITransformationParameters(int guiWidth, int guiHeight,
			Rectangle playableZone)
		{
			guiTransformPosition.X = playableZone.X;
			guiTransformPosition.Y = playableZone.Y;

			// Zoom is GUI units per screen pixel. A GUI width of 800 over a 1600-pixel zone gives
			// 0.5, and its inverse, 2, is kept for the reverse direction.
			guiTransformZoom.X = (float)guiWidth / (float)playableZone.Width;
			guiTransformZoom.Y = (float)guiHeight / (float)playableZone.Height;

			guiTransformZoomInverse.X = 1.0f / guiTransformZoom.X;
			guiTransformZoomInverse.Y = 1.0f / guiTransformZoom.Y;
		}

		public static Vector2 guiToScreen(Vector2 guiPos)
		{
			// With zone X 100 and zoom 0.5, GUI x 400 maps to 400 * 2 + 100 = 900, and screenToGUI
			// takes 900 back to (900 - 100) * 0.5 = 400.
			Vector2 final = new Vector2()
			{
				X = guiPos.X * guiTransformZoomInverse.X + guiTransformPosition.X,
				Y = guiPos.Y * guiTransformZoomInverse.Y + guiTransformPosition.Y
			};

			return final;
		}

		public static Vector2 screenToGUI(Vector2 screenPos)
		{
			Vector2 final = new Vector2((-guiTransformPosition.X + screenPos.X) * guiTransformZoom.X, 
				(-guiTransformPosition.Y + screenPos.Y) * guiTransformZoom.Y) ;
			return (final);
		}

		// ---------------------------------
		// Viewport manipulation
		// ---------------------------------
		public static Vector2 guiToViewport(Vector2 guiPos)
		{
			// Scales only by viewport size over GUI size, with no offset, and reads lastViewport
			// on each call.
			Vector2 final = new Vector2()
			{
				X = guiPos.X / TordeNo.g.guiWidth * TordeNo.g.lastViewport.Width,
				Y = guiPos.Y / TordeNo.g.guiHeight * TordeNo.g.lastViewport.Height
			};

			return final;
		}

		// --------------------------------------------------------------------
		public static Rectangle guiToScreen(Rectangle rect)
		{
			// Both corners are converted and the size is their difference, so the rectangle scales
			// with the transform; the int casts truncate toward zero.
			Vector2 screen1, screen2;
			screen1 = guiToScreen(new Vector2(rect.X, rect.Y));
			screen2 = guiToScreen(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));

			int screenX = (int)screen1.X;
			int screenY = (int)screen1.Y;
			int screenWidth = (int)(screen2.X - screen1.X);
			int screenHeight = (int)(screen2.Y - screen1.Y);

			return new Rectangle(screenX, screenY, screenWidth, screenHeight);
		}

		public static Rectangle guiToViewport(Rectangle rect)
		{
			Vector2 screen1, screen2;
			screen1 = guiToViewport(new Vector2(rect.X, rect.Y));
			screen2 = guiToViewport(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));

			int screenX = (int)screen1.X;
			int screenY = (int)screen1.Y;
			int screenWidth = (int)(screen2.X - screen1.X);
			int screenHeight = (int)(screen2.Y - screen1.Y);

			return new Rectangle(screenX, screenY, screenWidth, screenHeight);
		}

		// --------------------------------------------------------------------
		public static Rectangle screenToGUI(Rectangle rect)
		{
			Vector2 gui1, gui2;
			gui1 = screenToGUI(new Vector2(rect.X, rect.Y));
			gui2 = screenToGUI(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));

			int guiX = (int)gui1.X;
			int guiY = (int)gui1.Y;
			int guiWidth = (int)(gui2.X - gui1.X);
			int guiHeight = (int)(gui2.Y - gui1.Y);

			Rectangle guiRect = new Rectangle(guiX, guiY, guiWidth, guiHeight);
			return guiRect;
		}
	}
}
