/*
 * Plain holder for a sprite's bounds rectangle and draw origin, both zero until
 * Utilities.SetSpriteParameters fills them.
 */
namespace FenroNia
{
    public class SpriteConfig
    {
        public Microsoft.Xna.Framework.Rectangle Bounds = default(Microsoft.Xna.Framework.Rectangle);
        public Microsoft.Xna.Framework.Vector2 Origin = new Microsoft.Xna.Framework.Vector2(0f, 0f);

        public SpriteConfig()
        {
        }
    }
}
