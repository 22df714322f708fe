/*
 * Records the finger's path for a throw as a capped trail of dots and draws it with the tap point.
 * Clear empties the list and restarts the timer; AddDot then appends a position only while fewer
 * than MaxDots exist and more than interval milliseconds have passed since the last add or Clear.
 * Draw shows nothing until a dot exists, then draws a 21-pixel circle at Tap and a 3-pixel square
 * per dot, all through zoom and the horizontal offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace xnaTemplate
{
    public class ThrowTracker
    {
        public List<Vector2> Dots = new List<Vector2>();
        public int MaxDots = 75;
        public long interval;
        public Vector2 Tap = new Vector2();
        public DateTime lastAdd;

        public void Clear()
        {
            lastAdd = DateTime.Now;
            Dots.Clear();
        }

        public void AddDot(Vector2 pos)
        {
            if (this.Dots.Count < MaxDots)
            {
                bool add = DateTime.Now.Subtract(lastAdd).TotalMilliseconds > interval;
                if (add)
                {
                    Dots.Add(pos);
                    lastAdd = DateTime.Now;
                }
            }
        }

        public void SetTap(Vector2 pos)
        {
            this.Tap = pos;
        }

        public void Draw(SpriteBatch spriteBatch, float xOffset, float zoom)
        {
            if (this.Dots.Count > 0)
            {
                Color meterColor = Color.DarkGray;
                int tapSize = 21;
                float x = Tap.X;
                float y = Tap.Y;
                Gameplay.ApplyZoom(ref x, ref y, zoom);
                // (21 - 1) / 2 = 10 pixels on each side centres the circle on the zoomed tap
                // point.
                Rectangle TapBounds = new Rectangle((int)x - (tapSize - 1) / 2 + (int)xOffset, (int)y - (tapSize - 1) / 2, tapSize, tapSize);
                spriteBatch.Draw(FenroNia.Resources.Images["images/circle"], TapBounds, meterColor);
                for (int iC = 0; iC < Dots.Count; iC++)
                {
                    // Opacity is 1 - iC / Count, capped at 0.25, so only the last quarter of the
                    // trail fades: with 8 dots, dot 6 gets 0.25 (alpha 63) and dot 7 gets 0.125
                    // (alpha 31).
                    float opacity = ((float)(iC) / (float)(Dots.Count) - 1f) * -1f;
                    if (opacity > .25f)
                    {
                        opacity = .25f;
                    }

                    meterColor = new Color(60, 60, 60, (int)(opacity * 255));
                    if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                    {
                        // In physics mode, when the local hour is 19 or earlier, dots are a darker
                        // grey and 0.2 more opaque, so a capped 0.25 becomes alpha 114.
                        if (DateTime.Now.Hour <= 19)
                        {
                            meterColor = new Color(50, 50, 50, (int)((opacity + .2f) * 255));
                        }
                    }
                    x = this.Dots[iC].X;
                    y = this.Dots[iC].Y;
                    Gameplay.ApplyZoom(ref x, ref y, zoom);
                    // Each dot is a 3 by 3 square starting one pixel up and left, so it is centred
                    // on the zoomed point.
                    spriteBatch.Draw(FenroNia.Manager.Resources.pixel, new Rectangle((int)x - 1 + (int)xOffset, (int)y - 1, 3, 3), meterColor);
                }
            }
        }
    }
}
