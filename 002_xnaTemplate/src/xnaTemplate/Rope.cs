/*
 * Draws a rope made from a chain of physics bodies, with one rope texture per body. SetupImages
 * must run once Bodies is filled; it gives each body a pixel size and slots for its draw origin
 * and rectangle. Update turns each enabled body's position, the zoom and a horizontal offset into
 * a destination rectangle, and Draw renders these rotated by the body's angle. Nothing is updated
 * or drawn once Alive is false.
 */
using System.Collections.Generic;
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
using FarseerPhysics.Dynamics.Joints;
using FenroNia;

namespace xnaTemplate
{
    public class Rope
    {
        public bool Alive = true;
        
        public Microsoft.Xna.Framework.Vector2 Origin = new Vector2(0f, 0f);
        public bool FirstDisabled = true;
        public List<FarseerPhysics.Dynamics.Body> Bodies = new List<FarseerPhysics.Dynamics.Body>();
        public List<FarseerPhysics.Dynamics.Joints.RevoluteJoint> Joints = new List<RevoluteJoint>();
        public FarseerPhysics.Dynamics.Joints.RopeJoint _RopeJoint;

        public float Width;

        public float Height;

        public List<Microsoft.Xna.Framework.Vector2> ImageSizes = new List<Vector2>();

        public List<Microsoft.Xna.Framework.Vector2> DrawOrigins = new List<Vector2>();



        public List<Microsoft.Xna.Framework.Rectangle> DrawBounds = new List<Rectangle>();


        /// <summary>
        /// Appends to three parallel lists that are indexed by body. heights needs at least
        /// Bodies.Count values, each scaled by 10 to pixels, while width is used as given. A
        /// repeated call appends again, and only the first Bodies.Count entries are read.
        /// </summary>
        public void SetupImages(float width, List<float> heights)
        {
            for (int i = 0; i < Bodies.Count; i++)
            {
                float h = heights[i] * 10f;
                ImageSizes.Add(new Microsoft.Xna.Framework.Vector2(width, h));
                DrawBounds.Add(new Rectangle());
                DrawOrigins.Add(new Vector2());
            }
        }
       

        public void Update(float xOffset, float zoom)
        {
            if (Alive == true)
            {
                for (int t = 0; t < Bodies.Count; t++)
                {
                    FarseerPhysics.Dynamics.Body Physics = Bodies[t];
                    if (Physics.Enabled == true)
                    {
                        float tx = 0;
                        float ty = 0;
                        float theight = 0;
                        float twidth = 0;



                        // Maps world to screen at 10 pixels per unit, with Y flipped and the world
                        // origin at (400, 240), less half the image size. For example, a body at
                        // (2, -3) with a 20 by 40 image gives 410 and 250 before ApplyZoom.
                        tx = ((Physics.WorldCenter.X * 10f) + 400f) - (ImageSizes[t].X/ 2);
                        ty = -(Physics.WorldCenter.Y * 10f) + 240f - (ImageSizes[t].Y/ 2);
                        Gameplay.ApplyZoom(ref tx, ref ty, zoom);
                        twidth = ImageSizes[t].X * zoom;
                        theight = ImageSizes[t].Y * zoom;


                        DrawOrigins[t] = new Vector2(Resources.Images["images/rope"].Width / 2, Resources.Images["images/rope"].Height / 2);
                        Vector2 topLeft = new Vector2(tx, ty);
                        float tempScaleWidth = twidth / Resources.Images["images/rope"].Width;
                        float tempScaleHeight = theight / Resources.Images["images/rope"].Height;
                        Vector2 rotationImageSize = new Vector2(Resources.Images["images/rope"].Width * tempScaleWidth, Resources.Images["images/rope"].Height * tempScaleHeight);
                        // Dividing by rotationImageSize and multiplying back returns
                        // DrawOrigins[t], so DifferenceVector is topLeft apart from float
                        // rounding.
                        Vector2 rotatedOriginPercent = DrawOrigins[t] / rotationImageSize;
                        Vector2 tempRotatedOrigin = rotatedOriginPercent * rotationImageSize;
                        Vector2 DifferenceVector = (topLeft + DrawOrigins[t]) - tempRotatedOrigin;





                        // The rectangle's X and Y move to the image centre, because
                        // SpriteBatch.Draw anchors the texture origin, here its centre, at that
                        // point and rotates about it.
                        tx = DifferenceVector.X + (twidth / 2);
                        ty = DifferenceVector.Y + (theight / 2);



                        DrawBounds[t] = new Rectangle((int)tx + (int)xOffset, (int)ty, (int)twidth, (int)theight);
                    }
                }
            }
            else
            {
                if (FirstDisabled == true)
                {
                    FirstDisabled = false;
                }
            }

        }
        public void DrawShadow(SpriteBatch spriteBatch)
        {
        }
        /// <summary>
        /// Uses the rectangles from the last Update. The rotation is negated because screen Y runs
        /// opposite to world Y.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (Alive == true)
            {
                for (int i = 0; i < Bodies.Count; i++)
                {
                    if (Bodies[i].Enabled == true)
                    {
                        Microsoft.Xna.Framework.Rectangle SPT = DrawBounds[i];
                        spriteBatch.Draw(Resources.Images["images/rope"], SPT, null, Color.White, -Bodies[i].Rotation, DrawOrigins[i], SpriteEffects.None, 1f);

                    }
                }
            }
        }
    }
}
