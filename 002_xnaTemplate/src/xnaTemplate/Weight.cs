/*
 * Places and draws one physics body as a weight sprite with a shadow. Update converts the body's
 * world centre, its Width and Height in physics units, the zoom and a horizontal offset into pixel
 * rectangles for the weight and shadow textures. It also records the body's rotation. DrawShadow
 * and Draw only render those stored values. Physics must be assigned before any call, and while
 * the body is disabled nothing is recomputed or drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;
using FenroNia;

namespace xnaTemplate
{
    public class Weight
    {
        public Microsoft.Xna.Framework.Vector2 Origin = new Vector2(0f, 0f);
        public bool FirstDisabled = true;
        public FarseerPhysics.Dynamics.Body Physics;
        /// <summary>
        /// Copied from the body in Update, so both draw calls use the angle that matches the
        /// rectangles computed in that same Update.
        /// </summary>
        public float renderRotation;

        public float Width;

        public float Height;

        public Microsoft.Xna.Framework.Rectangle Bounds = new Rectangle();





        //Shadows
        public Microsoft.Xna.Framework.Rectangle ShadowBounds = new Rectangle();
        public Vector2 ShadowOrigin = new Vector2();
        public void Update(float xOffset, float zoom)
        {
            if (Physics.Enabled == true)
            {
                float tx = 0;
                float ty = 0;
                float theight = 0;
                float twidth = 0;



                // Uses the same mapping as the rope. For example, Width 4 and Height 2 give a 40
                // by 20 pixel image, and a body at (0, 0) gets a top-left corner of 380, 230
                // before ApplyZoom.
                tx = ((Physics.WorldCenter.X * 10f) + 400f) - ((Width * 10f) / 2);
                ty = -(Physics.WorldCenter.Y * 10f) + 240f - ((Height * 10f) / 2);
                Gameplay.ApplyZoom(ref tx, ref ty, zoom);
                theight = (Height * 10f) * zoom;
                twidth = (Width * 10f) * zoom;


                Origin = new Vector2(Resources.Images["images/weight"].Width / 2, Resources.Images["images/weight"].Height / 2);
                Vector2 topLeft = new Vector2(tx, ty);
                float tempScaleWidth = twidth / Resources.Images["images/weight"].Width;
                float tempScaleHeight = theight / Resources.Images["images/weight"].Height;
                Vector2 rotationImageSize = new Vector2(Resources.Images["images/weight"].Width * tempScaleWidth, Resources.Images["images/weight"].Height * tempScaleHeight);
                // Origin divided and multiplied by the same vector is Origin again, so
                // DifferenceVector is topLeft and the next step moves to the centre that Draw
                // anchors on.
                Vector2 rotatedOriginPercent = Origin / rotationImageSize;
                Vector2 tempRotatedOrigin = rotatedOriginPercent * rotationImageSize;
                Vector2 DifferenceVector = (topLeft + Origin) - tempRotatedOrigin;





                tx = DifferenceVector.X + (twidth / 2);
                ty = DifferenceVector.Y + (theight / 2);



                // Bounds is a struct field, so its members are set in place. xOffset is added
                // unzoomed, after the position has been truncated.
                Bounds.X = (int)tx + (int)xOffset;
                Bounds.Y = (int)ty;
                Bounds.Height = (int)theight;
                Bounds.Width = (int)twidth;





                // The shadow repeats the weight's geometry with its own texture's centre as
                // origin, so it shares the weight's size and centre and differs only in Y.
                tx = ((Physics.WorldCenter.X * 10f) + 400f) - ((Width * 10f) / 2);
                ty = -(Physics.WorldCenter.Y * 10f) + 240f - ((Height * 10f) / 2);
                Gameplay.ApplyZoom(ref tx, ref ty, zoom);
                theight = (Height * 10f) * zoom;
                twidth = (Width * 10f) * zoom;






                ShadowOrigin = new Vector2(Resources.Images["images/shadow"].Width / 2, Resources.Images["images/shadow"].Height / 2);
                topLeft = new Vector2(tx, ty);
                tempScaleWidth = twidth / Resources.Images["images/shadow"].Width;
                tempScaleHeight = theight / Resources.Images["images/shadow"].Height;
                rotationImageSize = new Vector2(Resources.Images["images/shadow"].Width * tempScaleWidth, Resources.Images["images/shadow"].Height * tempScaleHeight);
                rotatedOriginPercent = ShadowOrigin / rotationImageSize;
                tempRotatedOrigin = rotatedOriginPercent * rotationImageSize;
                DifferenceVector = (topLeft + ShadowOrigin) - tempRotatedOrigin;


                tx = DifferenceVector.X + (twidth / 2);
                ty = DifferenceVector.Y + (theight / 2);


                ShadowBounds.X = (int)tx + (int)xOffset;
                // The shadow is pushed down by the truncated value of 2*zoom: 3 pixels at zoom
                // 1.5, and 0 at zoom 0.4.
                ShadowBounds.Y = (int)ty + (int)(2f * zoom);
                ShadowBounds.Height = (int)theight;
                ShadowBounds.Width = (int)twidth;

                renderRotation = Physics.Rotation;



            }

        }
        public void DrawShadow(SpriteBatch spriteBatch)
        {
            if (Physics.Enabled == true)
            {
                // A white tint keeps the texture's colours, and alpha 0.5 halves the shadow's
                // strength.
                Microsoft.Xna.Framework.Color ShadowColor = new Microsoft.Xna.Framework.Color(Color.White.R, Color.White.G, Color.White.B, 0.5f);
                Microsoft.Xna.Framework.Rectangle SPT = ShadowBounds;

                spriteBatch.Draw(Resources.Images["images/shadow"], SPT, null, ShadowColor, -renderRotation, ShadowOrigin, SpriteEffects.None, 1f);
            }
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            if (Physics.Enabled == true)
            {
                Microsoft.Xna.Framework.Rectangle SPT = Bounds;


                spriteBatch.Draw(Resources.Images["images/weight"], SPT, null, Color.White, -renderRotation, Origin, SpriteEffects.None, 1f);



            }
        }
    }
}
