/*
 * A rotary knob: pressing on it starts a twist, and on each later frame Rotation turns by the
 * direction the cursor moved since the previous frame. That turn is scaled down by Sensitivity and
 * clamped between MinimumAngle and MaximumAngle. Draw spins BackgroundImage by Rotation about the
 * control's centre and draws nothing when there is no image.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FenroNia
{
    public class Dial : Control
    {
        //Floats
        public float MinimumAngle = 0;
        public float MaximumAngle = (float)(Math.PI / 2);
        public float Rotation = 0;
        /// <summary>
        /// Each frame's angle is divided by this value, so larger values make the knob turn more
        /// slowly.
        /// </summary>
        public float Sensitivity = 10;

        //Images
        public Texture2D BackgroundImage = null;

        //Vectors
        private Vector2 twist_start = new Vector2(0,0);

        //Booleans
        private bool twisting = false;

        //Functions
        public void Update()
        {
            base.Update();

            if (this.twisting == true)
            {
                Vector2 twist;
                twist = new Vector2(Manager.Input.mouse_state.X, Manager.Input.mouse_state.Y);
                // The step depends only on the direction of movement, not its distance. With
                // Sensitivity 10, moving right by any amount adds -π/2 / 10 (about -0.157), moving
                // left adds about +0.157, and moving down adds 0. No movement also adds 0, because
                // Atan2(0, 0) is 0.
                float twisting = this.Rotation + Dial.RadianAngle(this.twist_start, twist) / this.Sensitivity;
                if (twisting > this.MaximumAngle)
                    twisting = this.MaximumAngle;
                else if (twisting < this.MinimumAngle)
                    twisting = this.MinimumAngle;
                this.Rotation = twisting;
                // Moving the start point to the current position makes each frame's step relative
                // to the previous frame.
                this.twist_start = twist;
            }
            else if (this.mouse_pressed == true && this.twisting == false)
            {
                //Start twisting.
                this.twist_start = new Vector2(Manager.Input.mouse_state.X, Manager.Input.mouse_state.Y);
                // The pressing frame only records the start point; rotation begins on the next
                // frame.
                this.twisting = true;
            }
            // The base update clears mouse_pressed when the cursor leaves the bounds, so dragging
            // off the dial also ends the twist.
            if (this.mouse_pressed == false)
                this.twisting = false;
        }
        /// <summary>
        /// Returns the negated angle, in radians, of the direction from v1 to v2.
        /// </summary>
        private static float RadianAngle(Vector2 v1, Vector2 v2)
        {
            // Atan2 receives the X difference first, so the angle is measured from the +Y
            // direction toward +X before it is negated.
            return -(float)Math.Atan2(v2.X - v1.X, v2.Y - v1.Y);
        }
        public void Draw(SpriteBatch sprite_batch)
        {
            if (this.BackgroundImage != null)
            {
                Color newBackcolor = new Color(new Vector4(Backcolor.ToVector3(), this.Opacity));
                // The image turns about its own centre, which is drawn at the rectangle's centre.
                Vector2 rectOrigin = new Vector2(this.BackgroundImage.Width / 2, this.BackgroundImage.Height / 2);
                Rectangle centred = new Rectangle(this.rectangle.X + this.rectangle.Width / 2, this.rectangle.Y + this.rectangle.Height / 2, this.rectangle.Width, this.rectangle.Height);
                sprite_batch.Draw(this.BackgroundImage, centred, null, newBackcolor, this.Rotation, rectOrigin, SpriteEffects.None, 0);
            }
        }
    }
}
