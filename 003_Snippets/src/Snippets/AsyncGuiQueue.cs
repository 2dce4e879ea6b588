/*
 * Runs queued GUI controls one at a time in FIFO order. When no control is active, Update takes
 * the next one, calls its init, and drops it once its Update returns true. Draw renders only the
 * active control, and both methods return false when there is nothing to run or draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using TordeNo;

namespace Snippets
{
	class AsyncGuiQueue
	{
		List<AsyncGuiControl> queue = new List<AsyncGuiControl>();
		AsyncGuiControl currentControl = null;

        public void addDropBox(GraphicsDevice gd, KFont2 font, List<AG_DropBoxItem> itemList, OnControlFinished callback, string title, float textScale)
        {
            AsyncGuiDropBox dropBox;
            dropBox = new AsyncGuiDropBox(gd, font, textScale);
            dropBox.setItemList(itemList);
            dropBox.setTitle(title);
            dropBox.finishedEvent += callback;

			queue.Add(dropBox);
        }
		public void addTextViewer(GraphicsDevice gd, KFont2 font, string title, string text)
		{
			// No finishedEvent handler is attached, so closing the viewer notifies nothing.
			AsyncGuiTextViewer textViewer = new AsyncGuiTextViewer(gd, font, title, text);
			queue.Add(textViewer);
		}
		public bool Update(TordeNoTime gameTime)
		{
			if (currentControl == null)
			{
				if(queue.Count()<=0)
					return false;
				currentControl = queue[0];
				queue.RemoveAt(0);
				currentControl.init();
			}
			bool controlReset=currentControl.Update(gameTime);
			if (controlReset)
				currentControl = null;
			return true;
		}
		public bool Draw(TordeNoTime gameTime)
		{
			if (currentControl == null)
				return false;
			currentControl.Draw(gameTime);
			return true;
		}
	}
}
