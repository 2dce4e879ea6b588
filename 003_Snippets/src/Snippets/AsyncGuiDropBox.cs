/*
 * Shows a scrollable, touch-driven list of text items under a wrapped title and reports the tapped
 * item through finishedEvent. Draw measures the title and stores where the list begins in
 * controlYStart. Update and checkTap read that value for scroll limits and hit testing, so their
 * results depend on an earlier Draw. Flicks add momentum, drags move the list directly, and a tap
 * or the back button ends the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using TordeNo;
using TordeNo.Gui;
using Microsoft.Xna.Framework.Input.Touch;

namespace Snippets
{
	/// <summary>
	/// One list row: its text and the font scale used when that row is printed.
	/// </summary>
	class AG_DropBoxItem
	{
		public string text="";
		public Vector2 scale=Vector2.One;
		public AG_DropBoxItem()
		{}
		public AG_DropBoxItem(string _text)
		{
			text = _text;
		}
		public AG_DropBoxItem(string _text,Vector2 _scale)
		{
			text=_text;
			scale=_scale;
		}
	}
	class AsyncGuiDropBox : AsyncGuiControl
	{
		/// <summary>
		/// Fixed row height in pixels; both drawing and tap hit testing divide the list into slots
		/// of this size.
		/// </summary>
		const int yOptionHeight = 80;
		List<AG_DropBoxItem> itemList;
		GraphicsDevice graphicsDevice;
		KFont2 font;
		SpriteBatch spriteBatch;
		
		string title;

		/// <summary>
		/// Top of the list area, set by Draw from the title height; zero until the first Draw.
		/// </summary>
		int controlYStart;
		/// <summary>
		/// Scroll offset added to every row's y; Update keeps it between -limit and 0, so it is
		/// never positive.
		/// </summary>
		float controlYPos=0;
		float speedY=0;
        Vector2 textScale = Vector2.One;
		public AsyncGuiDropBox(GraphicsDevice gd, KFont2 kfont,float _textScale)
		{
			graphicsDevice = gd;
			font = kfont;
            textScale = new Vector2(_textScale, _textScale);
			spriteBatch = new SpriteBatch(graphicsDevice);
		}
		public void setTitle(string _title)
		{
			title = _title;
		}
		/// <summary>
		/// Maps a tap's y to a row index by removing the list top and the negative scroll offset.
		/// Example: controlYStart 100, controlYPos -160 and a tap at 250 give 150 + 160 = 310, and
		/// 310 / 80 is row 3. Taps below y 800, above the list or past the last row are ignored. A
		/// hit raises finishedEvent with that AG_DropBoxItem and returns true.
		/// </summary>
		bool checkTap(Vector2 pos)
		{
			int posY = (int)pos.Y;
			if (posY > 800 || posY < controlYStart)
				return false;
			posY -= controlYStart;
			posY -= (int)controlYPos;
			int item = posY / yOptionHeight;
			if (item >= itemList.Count())
				return false;
            return controlFinished(itemList[item]);
		}
		public override void init()
		{
			controlYPos=0;
			speedY=0;
		}
		public override bool Update(TordeNoTime gameTime)
		{
			bool touchLocation = false;
			var p = new Vector2(0,0);
			// Only the last tap in this frame's gesture list is kept, and it is handled after
			// scrolling.
			foreach (GestureSample gs in GestureManager.gestureList)
			{
				if (gs.GestureType == GestureType.Flick) 
				{
					speedY+=gs.Delta.Y*1;
				}
				if (gs.GestureType==GestureType.VerticalDrag) //scroll
				{
					controlYPos += (int) gs.Delta.Y;
				}
				if (gs.GestureType==GestureType.Tap)
				{
					 p = gs.Position;
					 touchLocation = true;
				}
			}
			// Applies momentum scaled by gameTime.totalMilis / 1000, then damps the speed by 5% on
			// each Update call.
			controlYPos += (float)(speedY * (gameTime.totalMilis / 1000.0f));
			speedY *= 0.95f;
			// limit is how far the list can scroll up: total row height minus the visible area.
			// Example: 10 rows, guiHeight 800 and controlYStart 100 give 800 - 700 = 100, so the
			// offset stays in [-100, 0]. When the rows fit, limit is negative and the second check
			// resets the offset to 0.
			int limit = yOptionHeight * itemList.Count() - ((int)TordeNo.g.guiHeight - controlYStart);
			if (controlYPos < -limit)
				controlYPos = -limit;
			if (controlYPos > 0)
				controlYPos = 0;
			// A tap is handled before the back button. Back clears g.backPressed so the same press
			// is not seen again, then finishes with a null result.
			if (touchLocation)
                return checkTap(p);
			if (TordeNo.g.backPressed)
			{
				TordeNo.g.backPressed = false;
                return controlFinished(null);
			}
			return false;
		}
		/// <summary>
		/// Picks the widest horizontal scale whose text fits within guiWidth minus 40, trying 2,
		/// then 1.5, then 1, always with vertical scale 2. It returns the width at that scale; at
		/// scale 1 it returns whatever width results. The font is left set to the chosen scale.
		/// </summary>
		private void getTextInfo(String text, out int outWidth,out float outXScale)
		{
			font.setScale(2, 2);
			int width = font.getTextWidth(text,PrintFlags.Scale);
            if (width < g.guiWidth - 40)
            {
				outWidth = width;
                outXScale = 2;
                return;
            }
			font.setScale(1.5f, 2);
			width = font.getTextWidth(text,PrintFlags.Scale);
            if (width < g.guiWidth - 40)
			{
				outWidth = width;
                outXScale = 1.5f;
				return;
			}
			font.setScale(1, 2);
			width = font.getTextWidth(text,PrintFlags.Scale);
			outWidth = width;
            outXScale = 1;
        }
		/// <summary>
		/// Wraps the title at 440 pixels and draws a band 30 pixels per line plus 10. It prints
		/// each line centred at x 240 and returns the band height; two lines give 70.
		/// </summary>
		int renderTitle()
		{
			int yStart;
            const int yHeight = 30;
            string[] titleLines;
			titleLines = font.splitText(title, 440, textScale);
			yStart = titleLines.Count()*yHeight+10;
			RectangleDrawer.draw(spriteBatch, new Rectangle(0, TordeNo.g.renderYStart, 480, yStart),
				new Color(32, 32, 128),-1);
			font.setScale(textScale.X, textScale.Y);
            for (int i = 0; i < titleLines.Count(); i++)
				font.print(spriteBatch, 240, TordeNo.g.renderYStart + 5 + i * yHeight, titleLines[i], PrintFlags.Middle | PrintFlags.MonoSpace | PrintFlags.Scale);
			return yStart;
		}
		public override void Draw(TordeNoTime gameTime)
		{
			graphicsDevice.Clear(Color.Black);
			
			// The title uses its own batch so that the list batch below can use the scissor state
			// without clipping the title.
			spriteBatch.Begin(0, BlendState.NonPremultiplied);
			int yTitleHeight = renderTitle();
			spriteBatch.End();
			// Stored here so Update and checkTap use it in later frames.
			controlYStart = TordeNo.g.renderYStart + yTitleHeight;
			int yCurrentPos = (int)(controlYStart + controlYPos);
            
			spriteBatch.Begin(0, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default,
            g.game.scissorState, null);
			// Clips rows to the area between the bottom of the title and y 800, so scrolled rows
			// do not draw over the title.
			TordeNo.g.GraphicsDevice.ScissorRectangle = new Rectangle(0,controlYStart, 480, 800 - controlYStart);
			for (int i = 0; i < itemList.Count(); i++)
			{
				int ypos = yCurrentPos + i * yOptionHeight;
                
                Color backCol;
                
                AG_DropBoxItem item = itemList[i];
                string itemText = item.text;
                
                backCol = new Color(64, 64, 64);
				// Even rows use the darker grey, so rows alternate in shade.
				if (i % 2 == 0)
					backCol = new Color(32,32,32);
				RectangleDrawer.draw(spriteBatch, new Rectangle(0,ypos, 480, yOptionHeight), backCol,-1);
				font.setScale(item.scale.X,item.scale.Y);
                int fontHeight=(int)(font.getFontHeight(Vector2.One)*item.scale.Y);
				// Centres the text vertically in its row; a font height of 30 adds (80 - 30) / 2 =
				// 25.
				ypos+=(yOptionHeight-fontHeight)/2;
				font.print(spriteBatch, g.guiWidth / 2, ypos, itemText, PrintFlags.Middle | PrintFlags.MonoSpace | PrintFlags.Scale);
			}
			//reset scale
			font.setScale(2, 2);
            spriteBatch.End();
		}
		/// <summary>
		/// Stores the list reference itself; it must be set before Update or Draw, which index it
		/// every frame.
		/// </summary>
		public void setItemList(List<AG_DropBoxItem> _itemList)
		{
			itemList = _itemList;
		}
	}
}
