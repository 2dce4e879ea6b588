/*
 * Tests whether one rectangle roughly contains another. The inner rectangle may overhang each edge
 * by less than a tenth of its own width or height.
 */
using Windows.Foundation;

namespace TelvoVan.Controls.Shared.XAML.Helpers
{
    internal static class TelvoVanRectHelper
    {
        public static bool IsRectInsideRectApprox(Rect outerRectangle, Rect innerRectangle)
        {
            // Example: outer (0,0,100,100) and inner at X -4 with width 50. The left test is 0 <
            // -4+5, which passes. At X -5 the strict test 0 < 0 fails.
            if (outerRectangle.X < innerRectangle.X + innerRectangle.Width * 0.1
                && outerRectangle.Y < innerRectangle.Y + innerRectangle.Height * 0.1
                && outerRectangle.X + outerRectangle.Width + innerRectangle.Width * 0.1 > innerRectangle.X + innerRectangle.Width
                && outerRectangle.Y + outerRectangle.Height + innerRectangle.Height * 0.1 > innerRectangle.Y + innerRectangle.Height)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
