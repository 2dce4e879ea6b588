/*
 * Stores a float rectangle as its origin and size; edges and center are computed from these on
 * every read.
 */
using Microsoft.Xna.Framework;

namespace Snippets
{
	[System.Diagnostics.DebuggerDisplay("x1={x1} x2={x2} y1={y1} y2={y2}")]
	public struct RectangleF
	{
		public float X;
		public float Y;
		public float Width;
		public float Height;

		public RectangleF(float x, float y, float width, float height)
		{
			X = x; Y = y; Width = width; Height = height;
		}

		public float x1 { get { return X; } }
		public float y1 { get { return Y; } }
		/// <summary>
		/// The far edges are origin plus size, so a negative Width or Height puts x2 or y2 before
		/// x1 or y1.
		/// </summary>
		public float x2 { get { return X + Width; } }
		public float y2 { get { return Y + Height; } }

		/// <summary>
		/// Center is the origin plus half the size; for example, X=10 and Width=4 give 12.
		/// </summary>
		public float centerX { get { return X + Width * 0.5f; } }
		public float centerY { get { return Y + Height * 0.5f; } }
	}
}
