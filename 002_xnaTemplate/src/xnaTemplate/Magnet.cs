/*
 * Places a static circular physics body in the world and attaches a gravity controller to it, and
 * keeps a sprite in step with the body for drawing. Create must run before Update or Draw, since
 * both use the body it builds. Update converts the body's world centre back to screen space with
 * the current zoom. Draw then renders the image at the bounds Update computed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FenroNia;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Controllers;

namespace xnaTemplate
{
    public class Magnet
    {
        private Texture2D Image;

        public float Radius;
        public float Position;
        public float Angle;

        public Rectangle Bounds = new Rectangle();
        public Vector2 Origin = new Vector2(0, 0);

        public Body Physics;
        public GravityController gravityController;

        public void Create(World _world, Vector2 position, float radius)
        {
            // The texture is looked up once here, although Draw fetches the same key from
            // Resources.Images again.
            Image = Resources.Images["images/magnet"];

            this.Radius = radius;

            // Screen pixels map to physics units with (400, 240) as the origin, 10 pixels per unit
            // and Y flipped. A screen point (500, 140) becomes (10, 10).
            float x = ((position.X - 400f) / 10);
            float y = -((position.Y - 240f) / 10);

            // The radius uses the same 10-pixel scale, so 30 pixels gives a 3-unit circle.
            float ___radius = radius / 10f;

            // Create the magnet body
            Physics = BodyFactory.CreateCircle(_world, ___radius, 1f, new Vector2(x, y));
            // The body is static and ignores gravity, so it never moves on its own.
            Physics.BodyType = BodyType.Static;
            Physics.IgnoreGravity = true;
            Physics.SleepingAllowed = false;

            // UserData points back to this Magnet so collision code can recover the object from
            // the body.
            Physics.UserData = this;

            float gravityScale = -2f;
            // The controller strength is the pixel radius times -2, so a radius of 30 gives -60,
            // applied with distance-squared falloff.
            gravityController = new GravityController(radius * gravityScale);
            gravityController.GravityType = GravityType.DistanceSquared;
            gravityController.AddBody(Physics);
            _world.AddController(gravityController);
        }

        public void Update(float xOffset, float zoom)
        {
            float x = 0f, y = 0f, width = 0f, height = 0f;

            // The inverse of the mapping in Create. Subtracting Radius turns the centre into the
            // sprite's top-left corner.
            x = (Physics.WorldCenter.X * 10) + 400 - Radius;
            y = -(Physics.WorldCenter.Y * 10) + 240 - Radius;

            // Zoom scales both the position and the size, so the drawn circle stays over the body.
            Gameplay.ApplyZoom(ref x, ref y, zoom);

            width = Radius * 2 * zoom;
            height = Radius * 2 * zoom;

            SpriteConfig config = Utilities.SetSpriteParameters(Image, new Vector2(x, y), width, height, new Vector2(xOffset, 0));
            Origin = config.Origin;
            Bounds = config.Bounds;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Nothing is drawn while the body is disabled. The rotation passed in is the negated
            // Angle.
            if (Physics.Enabled)
                spriteBatch.Draw(Resources.Images["images/magnet"], Bounds, null, Color.White, -Angle, Origin, SpriteEffects.None, 1f);
        }
    }
}
