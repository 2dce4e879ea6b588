/*
 * Value type pairing a Rectangle with two integer deltas; debugger views show only the rectangle.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion
namespace Snippets
{
    [System.Diagnostics.DebuggerDisplay("{rect}")]
    public struct CharacterInfo
    {
        public Rectangle rect;
        public int leftDelta;
        public int rightDelta;
    }
}
