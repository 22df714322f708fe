/*
 * Places and draws the thrower sprite with its belt overlay. Each frame, Update works out the
 * screen rectangle from X, Y, the horizontal offset and zoom. On first use it picks the belt for
 * the selected game mode and loads the throw frames, then chooses the image: an idle pose by
 * ThrowType, the ninja image when no chucks remain, or the next frame while Animating. Draw
 * renders currentImage and the belt into the Bounds and beltBounds that the last Update set, so
 * Update must run before anything appears.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FenroNia;

namespace xnaTemplate
{
    public class Character
    {
        public float X, Y;
        public Rectangle Bounds = new Rectangle();
        /// <summary>
        /// Right edge in screen pixels, read from the Bounds set by the most recent Update.
        /// </summary>
        public float RightMostX
        {
            get { return (float)Bounds.X + Bounds.Width; }
        }
        public Vector2 Position = new Vector2(0, 0);
        public bool Flip = false;
        public float Facing = 1;
        public string ThrowType = "normal";
        public List<Texture2D> AnimationImages = new List<Texture2D>();
        public bool Animating;
        public int AnimationPhase;
        public bool ResetAnimation;
        public Belt currentBelt;
        public Texture2D currentImage;

        public Rectangle beltBounds = new Rectangle();
        public void Update(int chucks_left, float xOffset, float zoom)
        {
            // The sprite is 110 units tall and about 0.749 of that wide; at zoom 1 that gives 110
            // by 82.41, cast to 82 pixels.
            float height = 110f;
            float width = (height * 0.74917f) * zoom;
            height = height * zoom;

            // Shifts 40 left and 40 down from the stored position; here xOffset is added before
            // zoom, while Missile and ThrowTracker add it after.
            float x = (this.X - 40f) + xOffset;
            float y = this.Y + 40f;
            Gameplay.ApplyZoom(ref x, ref y, zoom);

            // The belt is chosen once; a mode other than the three listed leaves it null, and Draw
            // then skips the belt.
            if (currentBelt == null)
            {
                switch (Globals.SelectedMode)
                {
                    case VersionOfGame.CLASSIC:
                        currentBelt = Globals.ClassicBelt;
                        break;
                    case VersionOfGame.MASTER:
                        currentBelt = Globals.MasterBelt;
                        break;
                    case VersionOfGame.PHYSICS:
                        currentBelt = Globals.PhysicsBelt;
                        break;
                }
            }

            // Frames load once: indices 0 to 7 are the throw sequence and index 8 is the ninja
            // image, so the later indexing depends on these nine entries.
            if(AnimationImages.Count == 0)
            {
                this.AnimationImages.Clear();
                for (int j = 0; j < 8; j++)
                {
                    this.AnimationImages.Add(Resources.Images["sprites/throw/" + j]);
                }

                this.AnimationImages.Add(Resources.Images["sprites/throw/ninja"]);
                ResetAnimation = false;
            }
            if (!this.Animating)
            {
                // When idle, bomb and split throws show their own pose and any other ThrowType
                // shows frame 0; with no chucks left, index 8 is shown.
                if (chucks_left > 0)
                {
                    switch (this.ThrowType)
                    {
                        case "bomb":
                            currentImage = Resources.Images["sprites/throw/bomb"];
                            break;
                        case "split":
                            currentImage = Resources.Images["sprites/throw/split"];
                            break;
                        default:
                            currentImage = this.AnimationImages[0];
                            break;
                    }
                }
                else
                {
                    currentImage = this.AnimationImages[8];
                }
            }
            else if (this.Animating)
            {
                // The phase steps through indices 0 to 7, one per Update; at 8 the phase resets
                // and Animating clears without changing the image, so frame 7 stays for one more
                // Update and index 8 is never shown from here.
                if (this.AnimationPhase < this.AnimationImages.Count - 1)
                {
                    currentImage = this.AnimationImages[this.AnimationPhase];
                    this.AnimationPhase++;
                }
                else
                {
                    this.AnimationPhase = 0;
                    this.Animating = false;
                }
            }

            Bounds.X = (int)x;
            Bounds.Y = (int)y;
            Bounds.Height = (int)height;
            Bounds.Width = (int)width;

            // The belt sits 25 pixels in when flipped and 31 when not, scaled by zoom, so it
            // follows the mirrored body; it is 27 by 22 and 65 down.
            if (Flip)
            {
                beltBounds.X = (Bounds.X + (int)(25 * zoom));
            }
            else
            {
                beltBounds.X = (Bounds.X + (int)(31 * zoom));
            }
            beltBounds.Y = (Bounds.Y + (int)(65 * zoom));
            beltBounds.Width = (int)(27 * zoom);
            beltBounds.Height = (int)(22 * zoom);
        }

        /// <summary>
        /// Nothing is drawn until Update has chosen an image; the flipped path uses the overload
        /// taking SpriteEffects to mirror both sprite and belt, and the belt is tinted with its
        /// OverlayColor.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (currentImage != null)
            {
                if (Flip)
                {
                    spriteBatch.Draw(currentImage, Bounds, null, Color.White, 0, new Vector2(0, 0), SpriteEffects.FlipHorizontally, 1);
                    if (this.currentBelt != null)
                    {
                        spriteBatch.Draw(this.currentBelt.gameImage, beltBounds, null, this.currentBelt.OverlayColor, 0, new Vector2(0, 0), SpriteEffects.FlipHorizontally, 1);
                    }
                }
                else
                {
                    spriteBatch.Draw(currentImage, Bounds, Color.White);
                    if (this.currentBelt != null)
                    {
                        spriteBatch.Draw(this.currentBelt.gameImage, beltBounds, this.currentBelt.OverlayColor);
                    }
                }

            }
        }
    }
}
