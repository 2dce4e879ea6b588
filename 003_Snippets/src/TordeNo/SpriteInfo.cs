/*
 * A sprite's sheet rectangle plus the anchor offset subtracted when drawing.
 */
namespace TordeNo
{
    class SpriteInfo
    {
        public int px, py, width, height, rpx, rpy;
    }
}
