/*
 * Keeps the previous and current keyboard snapshots so queries can detect changes between frames;
 * update must run once per frame before any query.
 */
using Microsoft.Xna.Framework.Input;

namespace Snippets
{
	public class Keyb
	{
		KeyboardState lastKeyboardState;
		KeyboardState currentKeyboardState;

		/// <summary>
		/// Becomes true once and nothing in this class resets it.
		/// </summary>
		bool _hasKeybBeenUsed;

		public Keyb()
		{
			lastKeyboardState = Keyboard.GetState();
			currentKeyboardState = Keyboard.GetState();
		}

		public bool hasKeybBeenUsed()
		{
			return _hasKeybBeenUsed;
		}

		public void update()
		{
			lastKeyboardState = currentKeyboardState;
			currentKeyboardState = Keyboard.GetState();

			if (!_hasKeybBeenUsed)
			{
				Microsoft.Xna.Framework.Input.Keys[] pressedKeys = currentKeyboardState.GetPressedKeys();
				foreach (Microsoft.Xna.Framework.Input.Keys key in pressedKeys)
				{
					int kkey = (int)key;
					// Only keys whose enum value is below 123 set the flag; any other pressed key
					// is ignored.
					if (kkey < 123)
					{
						_hasKeybBeenUsed = true;
					}
				}
			}
		}

		public bool isKeyDown(Microsoft.Xna.Framework.Input.Keys key)
		{
			return currentKeyboardState.IsKeyDown(key);
		}

		/// <summary>
		/// True only on the first frame a key is down, for example when it was up last frame and is
		/// down now.
		/// </summary>
		public bool isKeyPressed(Microsoft.Xna.Framework.Input.Keys key)
		{
			if (!currentKeyboardState.IsKeyDown(key)) return false;
			if (!lastKeyboardState.IsKeyDown(key)) return true;
			return false;
		}

		/// <summary>
		/// True only on the frame after the key goes up.
		/// </summary>
		public bool isKeyReleased(Microsoft.Xna.Framework.Input.Keys key)
		{
			if (currentKeyboardState.IsKeyDown(key)) return false;
			if (lastKeyboardState.IsKeyDown(key)) return true;
			return false;
		}

		public Keys[] getPressedKeys()
		{
			return currentKeyboardState.GetPressedKeys();
		}
	}
}
