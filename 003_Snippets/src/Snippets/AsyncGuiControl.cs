/*
 * Base class for frame-driven GUI controls: subclasses implement init, Update and Draw, and call
 * controlFinished to send a result through finishedEvent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TordeNo;

namespace Snippets
{
	public class ControlEventArgs
	{
		public Object result;
	}
	abstract class AsyncGuiControl
	{
		/// <summary>
		/// Always returns true, so an Update can end its control with return controlFinished(...).
		/// </summary>
		protected bool controlFinished(Object result)
		{
			ControlEventArgs e = new ControlEventArgs();
            e.result = result;
			if (finishedEvent != null)
				finishedEvent(this, e);
			return true;
		}
		public abstract void init();
		public abstract bool Update(TordeNoTime gameTime);
		public abstract void Draw(TordeNoTime gameTime);

		public event OnControlFinished finishedEvent;
	}
}
