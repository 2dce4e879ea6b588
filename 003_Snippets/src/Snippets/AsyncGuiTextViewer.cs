/*
 * Displays text split on newlines under an optional title band. The text scrolls by flick and
 * drag, and any tap or the back button closes the viewer with a null result through finishedEvent.
 * Update moves and damps the scroll offset that Draw adds to each line's position.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TordeNo;
using TordeNo.Gui;
using Microsoft.Xna.Framework.Input.Touch;

namespace Snippets
{
	class AsyncGuiTextViewer : AsyncGuiControl
	{
		const int yLineHeight = 30;

		string fullText;
		string[] textLines;
		GraphicsDevice graphicsDevice;
		KFont2 font;
		SpriteBatch spriteBatch;
		string title="";
		/// <summary>
		/// The text area always starts 80 pixels below renderYStart, matching the title band height
		/// even when no title is drawn.
		/// </summary>
		int controlYStart=TordeNo.g.renderYStart+80;

		/// <summary>
		/// Scroll offset; Update only stops it from going above 0, so the text cannot be pulled
		/// below its starting position.
		/// </summary>
		float controlYPos = 0;
		float speedY = 0;
		public AsyncGuiTextViewer(GraphicsDevice gd, KFont2 kfont,string _title,string _text)
		{
			title = _title;
			fullText = _text;
			textLines = fullText.Split('\n');
			graphicsDevice = gd;
			font = kfont;
			spriteBatch = new SpriteBatch(graphicsDevice);
		}
		public override void init()
		{
			controlYPos = 0;
			speedY = 0;
		}
		public override bool Update(TordeNoTime gameTime)
		{
			foreach (GestureSample gs in GestureManager.gestureList)
			{
				if (gs.GestureType == GestureType.Flick)
				{
					speedY += gs.Delta.Y * 1;
				}
				if (gs.GestureType == GestureType.VerticalDrag) //scroll
				{
					controlYPos += (int)gs.Delta.Y;
				}
				if (gs.GestureType == GestureType.Tap)
				{
					// A tap returns at once, skipping the remaining gestures and this frame's
					// momentum.
					return controlFinished(null);
				}
			}
			// Same momentum rule as the drop box: speed times totalMilis / 1000, then a 5% decay
			// per call.
			controlYPos += (float)(speedY * gameTime.totalMilis / 1000.0f);
			speedY *= 0.95f;
			if (controlYPos > 0)
				controlYPos = 0;
			if (TordeNo.g.backPressed)
			{
				TordeNo.g.backPressed = false;
				return controlFinished(null);
			}
			return false;
		}
		void renderTitle()
		{
			// The band is 80 pixels high, the same offset used for controlYStart; the title is
			// printed at the font's current scale.
			RectangleDrawer.draw(spriteBatch, new Rectangle(0, TordeNo.g.renderYStart, TordeNo.g.guiWidth, 80),
				new Color(32, 32, 128),-1);
			font.print(spriteBatch, g.guiWidth / 2, TordeNo.g.renderYStart + 20,title, PrintFlags.Middle | PrintFlags.MonoSpace | PrintFlags.Scale);
		}
		public override void Draw(TordeNoTime gameTime)
		{
			graphicsDevice.Clear(Color.Black);
			int yCurrentPos =(int) (controlYStart + controlYPos);
			if (title != "")
			{
				spriteBatch.Begin(0, BlendState.NonPremultiplied);
				renderTitle();
				spriteBatch.End();
			}
			spriteBatch.Begin(0, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default,
            g.game.scissorState, null);
            // Clips the lines to the area from below the title band down to the bottom of the
            // screen.
            TordeNo.g.GraphicsDevice.ScissorRectangle = new Rectangle(0, controlYStart, TordeNo.g.screenWidth, TordeNo.g.screenHeight - controlYStart);
			
			for (int i = 0; i < textLines.Count(); i++)
			{
				int ypos = yCurrentPos + i * yLineHeight;
				// Each line sits 30 pixels below the previous one, indented 20 pixels and shifted
				// 20 pixels down from the list top.
				font.print(spriteBatch, 20, ypos+20,textLines[i], PrintFlags.None);
			}
            spriteBatch.End();
		}
	}
}
