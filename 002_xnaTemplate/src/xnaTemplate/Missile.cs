/*
 * Turns a physics body into screen rectangles for a thrown star, kunai or bomb and draws it. In
 * flight, Update maps the body's world centre to pixels at ten per unit, with the origin at
 * 400,240 and y flipped, then applies zoom and the horizontal offset and sizes Bounds from Radius.
 * Once Exploding is set, each Update advances ExplodeIdx through a 16-step explosion that grows
 * then shrinks and spins its explosion and smoke images, then clears Exploding at the end. Draw
 * reads the rectangles and rotations that Update left, so it relies on Update having run for the
 * current state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FenroNia;

namespace xnaTemplate
{
    public class Missile
    {
        public bool Alive = true;
        public FarseerPhysics.Dynamics.Body Physics;
        public bool Exploding;
        public bool BlowUp;
        /// <summary>
        /// Explosion step: Update zeroes the rotations at 0 and ends the explosion when the step
        /// reaches 16.
        /// </summary>
        public int ExplodeIdx = 0;
        public int Kills = 0;
        public string StarType = "normal";
        public bool IsFast = false;
        /// <summary>
        /// Current texture; Update replaces it by StarType in flight and with the explosion image
        /// at step 0.
        /// </summary>
        private Texture2D image = Resources.Images["images/star"];
        private readonly Texture2D smokeImage = Resources.Images["sprites/bomb/smoke"];
        /// <summary>
        /// Same anchor as Bounds but 4 pixels wider and taller; drawn in black with a normal star
        /// as an outline.
        /// </summary>
        public Rectangle BorderBounds = new Rectangle();
        public int CollisionsLeft = 5;
        public Rectangle Bounds = new Rectangle();
        public Vector2 Origin = new Vector2(0, 0);
        public Rectangle SmokeBounds = new Rectangle();
        public Vector2 SmokeOrigin = new Vector2(0, 0);
        public Color color = Color.White;
        public float ExplosionRotation = 0f;
        public float SmokeRotation = 0f;
        /// <summary>
        /// Radius in physics units; Update multiplies it by 10 to get pixels before zoom.
        /// </summary>
        public float Radius = 1f;
        public bool Stopped;
        public bool Stuck;
        public Vector2 StuckDirection = new Vector2(0, 0);
        public bool SplitNow;
        public void Update(float xOffset, float zoom)
        {
            float width = 0;
            float height = 0;
            float x = 0;
            float y = 0;
            if (!this.Exploding)
            {
                // A StarType outside these four cases keeps the previous image.
                switch (this.StarType)
                {
                    case "normal":
                        this.image = Resources.Images["images/star"];
                        break;
                    case "bomb":
                        this.image = Resources.Images["images/kunaibomb"];
                        break;
                    case "split":
                        this.image = Resources.Images["images/splitstar"];
                        break;
                    case "dart":
                        this.image = Resources.Images["images/kunai"];
                        break;
                }
                // This local Radius hides the field and is in pixels. Example: Radius 1 at world
                // centre (2, -3) gives x = 20 + 400 - 10 = 410 and y = 30 + 240 - 10 = 260 before
                // zoom.
                float Radius = this.Radius * 10;
                x = (this.Physics.WorldCenter.X * 10f) + 400 - Radius;
                y = (-this.Physics.WorldCenter.Y * 10f) + 240 - Radius;
                Gameplay.ApplyZoom(ref x, ref y, zoom);
                Radius = Radius * zoom;
                // Origin is the texture's centre in texels, so Draw rotates about the middle and
                // places that middle at Bounds.X, Bounds.Y.
                this.Origin = new Vector2(this.image.Width / 2, this.image.Height / 2);
                Vector2 referenceImagePos = new Vector2(x, y);
                float scale = (Radius * 2f) / image.Width;
                Vector2 spriteSize = new Vector2(this.image.Width * scale, this.image.Height * scale);

                //divide by sprite at referenceing
                Vector2 spriteOriginCoords = Origin / spriteSize;

                //multiply by actual sprite size
                Vector2 resultingFarSeerCoords = spriteOriginCoords * spriteSize;

                //combine these
                Vector2 spritePos = referenceImagePos + Origin - resultingFarSeerCoords;

                // Adding the zoomed radius back moves the point from the top-left to the centre
                // where Origin lands; it equals the radius subtracted earlier only when zoom is 1.
                x = spritePos.X + (Radius * 2f / 2);
                y = spritePos.Y + (Radius * 2f / 2);
                width = Radius * 2;
                height = Radius * 2;
                // xOffset is added after zoom, as a whole-pixel shift.
                this.Bounds.X = (int)x + (int)xOffset;
                this.Bounds.Y = (int)y;
                this.Bounds.Height = (int)height;
                this.Bounds.Width = (int)width;

                this.BorderBounds.X = this.Bounds.X;
                this.BorderBounds.Y = this.Bounds.Y;
                this.BorderBounds.Width = this.Bounds.Width + 4;
                this.BorderBounds.Height = this.Bounds.Height + 4;
            }
            else
            {
                // Step 0 swaps in the explosion texture and zeroes both rotations; each later step
                // turns the explosion back 30 degrees and the smoke forward 15, so they spin
                // opposite ways.
                if (this.ExplodeIdx == 0)
                {
                    this.image = Resources.Images["sprites/bomb/explosion"];
                    this.ExplosionRotation = 0f;
                    this.SmokeRotation = 0f;
                }
                else
                {
                    this.ExplosionRotation -= (float)((30 * Math.PI) / 180.0);
                    this.SmokeRotation += (float)((15 * Math.PI) / 180.0);
                }
                int totalCount = 16;
                // ratio = ExplodeIdx / 8 rises to 1 at step 8, and 2 - ratio brings it back down:
                // step 4 gives 0.5, step 12 gives 1.5 folded to 0.5, step 15 gives 0.125.
                float ratio = (float)this.ExplodeIdx / (float)((float)totalCount / 2);

                if (ratio > 1)
                {
                    ratio = 2f - ratio;
                }

                // The explosion radius peaks at 150 pixels at step 8, a 300-pixel square; this
                // path never calls ApplyZoom, so only xOffset shifts it.
                float Radius = (300f) * ratio / 2f;
                this.Origin = new Vector2(this.image.Width / 2, this.image.Height / 2);

                x = (this.Physics.WorldCenter.X * 10f) + 400 - Radius;
                y = (-this.Physics.WorldCenter.Y * 10f) + 240 - Radius;
                Vector2 referenceImagePos = new Vector2(x, y);
                float scale = (Radius * 2f) / image.Width;
                Vector2 spriteSize = new Vector2(this.image.Width * scale, this.image.Height * scale);

                //divide by sprite at referenceing
                Vector2 spriteOriginCoords = Origin / spriteSize;

                //multiply by actual sprite size
                Vector2 resultingFarSeerCoords = spriteOriginCoords * spriteSize;

                //combine these
                Vector2 spritePos = referenceImagePos + Origin - resultingFarSeerCoords;

                x = spritePos.X + (Radius * 2f / 2);
                y = spritePos.Y + (Radius * 2f / 2);
                width = Radius * 2f;
                height = Radius * 2f;
                this.Bounds.X = (int)x + (int)xOffset;
                this.Bounds.Y = (int)y;
                this.Bounds.Height = (int)height;
                this.Bounds.Width = (int)width;

                this.BorderBounds.X = this.Bounds.X;
                this.BorderBounds.Y = this.Bounds.Y;
                this.BorderBounds.Width = this.Bounds.Width + 4;
                this.BorderBounds.Height = this.Bounds.Height + 4;


                // Smoke is half the explosion's size, peaking at a 150-pixel square, centred on
                // the same world point with its own texture-centre origin.
                Radius = (150f) * ratio / 2f;
                this.SmokeOrigin = new Vector2(this.smokeImage.Width / 2, this.smokeImage.Height / 2);
                x = (this.Physics.WorldCenter.X * 10f) + 400 - Radius;
                y = (-this.Physics.WorldCenter.Y * 10f) + 240 - Radius;
                referenceImagePos = new Vector2(x, y);
                scale = (Radius * 2f) / image.Width;
                spriteSize = new Vector2(this.image.Width * scale, this.image.Height * scale);

                //divide by sprite at referenceing
                spriteOriginCoords = Origin / spriteSize;

                //multiply by actual sprite size
                resultingFarSeerCoords = spriteOriginCoords * spriteSize;

                //combine these
                spritePos = referenceImagePos + Origin - resultingFarSeerCoords;

                x = spritePos.X + (Radius * 2f / 2);
                y = spritePos.Y + (Radius * 2f / 2);
                width = Radius * 2f;
                height = Radius * 2f;
                this.SmokeBounds.X = (int)x + (int)xOffset;
                this.SmokeBounds.Y = (int)y;
                this.SmokeBounds.Height = (int)height;
                this.SmokeBounds.Width = (int)width;
                // Once the incremented step reaches 16 the explosion ends; from then on Draw shows
                // the missile only if Alive.
                this.ExplodeIdx++;
                if (this.ExplodeIdx >= totalCount)
                {
                    this.Exploding = false;
                }
            }
        }
        /// <summary>
        /// A live missile in flight is drawn at the negated body rotation, matching the y flip in
        /// Update, and a normal star gets its black BorderBounds copy first as an outline. While
        /// exploding, the explosion and smoke use their own rotations; a dead missile that is not
        /// exploding draws nothing.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (Alive && !Exploding)
            {
                if (this.StarType == "normal")
                {
                    spriteBatch.Draw(image, this.BorderBounds, null, Color.Black, -Physics.Rotation, Origin, SpriteEffects.None, 1);
                }
                spriteBatch.Draw(image, this.Bounds, null, color, -Physics.Rotation, Origin, SpriteEffects.None, 1);
            }
            else if (this.Exploding)
            {
                spriteBatch.Draw(image, this.Bounds, null, color, this.ExplosionRotation, Origin, SpriteEffects.None, 1);
                spriteBatch.Draw(smokeImage, this.SmokeBounds, null, color, this.SmokeRotation, SmokeOrigin, SpriteEffects.None, 1);
            }
        }
    }
}
