/*
 * Computes where and how large a sprite is drawn, using the block tile texture in Resources as the
 * reference size.
 */
namespace FenroNia
{
    public class Utilities
    {
        public Utilities()
        {
        }

        /// <summary>
        /// Needs Resources.Images to hold "images/blockfronttile". Origin is the image centre.
        /// Because scaledOrigin is relativeOrigin times the same scaledSize, it equals Origin
        /// whenever that size is nonzero, so topLeft equals the position. Bounds then hold the
        /// centre of a width-by-height box at that position, shifted by the X offset. For example,
        /// position (100, 50), width 64, height 32 and offset X 4 give X 136, Y 66 and size 64 by
        /// 32.
        /// </summary>
        public static SpriteConfig SetSpriteParameters(Microsoft.Xna.Framework.Graphics.Texture2D _image, Microsoft.Xna.Framework.Vector2 _position, float _height, float _width, Microsoft.Xna.Framework.Vector2 _offset)
        {
            SpriteConfig config = new SpriteConfig();
            config.Origin = new Microsoft.Xna.Framework.Vector2(_image.Width / 2f, _image.Height / 2f);
            float height = _height;
            float width = _width;
            Microsoft.Xna.Framework.Vector2 position = new Microsoft.Xna.Framework.Vector2(_position.X, _position.Y);

            // scale relative to the block tile texture
            float scaleX = width / Resources.Images["images/blockfronttile"].Width;
            float scaleY = height / Resources.Images["images/blockfronttile"].Height;
            Microsoft.Xna.Framework.Vector2 scaledSize = new Microsoft.Xna.Framework.Vector2(_image.Width * scaleX, _image.Height * scaleY);
            Microsoft.Xna.Framework.Vector2 relativeOrigin = config.Origin / scaledSize;
            Microsoft.Xna.Framework.Vector2 scaledOrigin = relativeOrigin * scaledSize;
            Microsoft.Xna.Framework.Vector2 topLeft = position + config.Origin - scaledOrigin;
            float centerX = topLeft.X + width / 2f;
            float centerY = topLeft.Y + height / 2f;

            config.Bounds.X = (int)centerX + (int)_offset.X;
            config.Bounds.Y = (int)centerY;
            config.Bounds.Height = (int)height;
            config.Bounds.Width = (int)width;
            return config;
        }
    }
}
