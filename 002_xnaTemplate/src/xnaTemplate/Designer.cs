/*
 * Runs an in-game level editor. It keeps the placed blocks, weights, ropes and targets in static
 * lists, plus one ninja marker, and turns each frame's mouse input into panel commands, object
 * selection, dragging or sideways panning. Update gives the controls form and the three panels
 * first claim on the mouse, then hit-tests and moves objects, recomputes every object's draw
 * rectangles, and syncs the selected object with the controls form. Draw paints from the
 * rectangles Update computed, so it relies on Update having run first. SaveLevel and LoadLevel
 * convert between these objects and a Level in the global custom-level collection, and CurrentIDX
 * decides which entry is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FenroNia;
using Microsoft.Xna.Framework.GamerServices;

namespace xnaTemplate
{
    /// <summary>
    /// Holds the editor state for one level. The object lists and limits are static, so the nested
    /// ObjectPanel can read counts through the class name, and every Designer instance shares them.
    /// </summary>
    public class Designer
    {
        /// <summary>
        /// A wall piece placed by center, size and rotation in degrees. Update turns those values
        /// into a body rectangle and two 25 × 25 cap rectangles for Draw, and Dynamic with Type
        /// picks the textures; any Type other than METAL draws as wood.
        /// </summary>
        public class DesignBlock
        {
            /// <summary>
            /// World position of the block's middle. X includes the scroll offset, because clicks
            /// add DisplayXOffset before the drag code moves the block.
            /// </summary>
            public Vector2 Center = new Vector2(0, 0);
            public float Height;
            public bool Dynamic;
            public string Type = "";
            /// <summary>
            /// Angle in degrees, set from the controls form. Update and ContainsPoint convert it to
            /// radians, and both apply it negated, so the hit area turns with the drawn sprite.
            /// </summary>
            public float Rotation;
            /// <summary>
            /// Rotation in radians, refreshed on every Update; Draw and DrawShadow pass it negated
            /// to SpriteBatch.
            /// </summary>
            public float DrawAngle;
            public float Width;

            /// <summary>
            /// Set by Update from Dynamic and Type. Draw does nothing while it is null, so a newly
            /// added block first appears after its first Update.
            /// </summary>
            public Texture2D capImage;

            /// <summary>
            /// When true, the drag code leaves Center alone; the value is copied from the controls
            /// form's lock setting each frame while the block is selected.
            /// </summary>
            public bool Locked = false;
            /// <summary>
            /// Destination rectangle for the cap at the positive end of the rotated axis. Its X,Y
            /// hold the cap center, because the cap is drawn about a centered origin.
            /// </summary>
            public Microsoft.Xna.Framework.Rectangle BotCap = new Microsoft.Xna.Framework.Rectangle();
            public Vector2 BotOrigin = new Vector2(0, 0);
            /// <summary>
            /// Body destination rectangle. Its X,Y hold the block center rather than a corner,
            /// because Draw rotates the texture about Origin, the texture center.
            /// </summary>
            public Microsoft.Xna.Framework.Rectangle Bounds = new Microsoft.Xna.Framework.Rectangle();
            public Color blockColor = Color.White;
            public Color capColor = Color.White;
            public Vector2 Origin = new Vector2(0, 0);
            /// <summary>
            /// Set by the hit test in Designer.Update. A selected block draws at full opacity while
            /// the rest of the scene uses the dimmed screen opacity.
            /// </summary>
            public bool Selected = false;
            public Microsoft.Xna.Framework.Rectangle ShadowBounds = new Microsoft.Xna.Framework.Rectangle();
            public Vector2 ShadowOrigin = new Vector2();
            public Microsoft.Xna.Framework.Rectangle TopCap = new Microsoft.Xna.Framework.Rectangle();
            public Vector2 TopOrigin = new Vector2(0, 0);

            /// <summary>
            /// Tests a world point against the rotated rectangle. It rotates three corners of the
            /// unrotated box about Center, projects the point onto the top and left edges, and
            /// checks that both projections lie between 0 and the squared edge length. Example:
            /// Center (100,200), 25 × 100, Rotation 0 gives corners (87,150), (112,150) and
            /// (87,250); the point (100,200) projects to 325 of 625 and 5000 of 10000, so it is
            /// inside.
            /// </summary>
            public bool ContainsPoint(float x, float y)
            {
                bool insideRect = false;

                float currentAngle = (float)((Rotation) * (Math.PI / 180f));

                // Casting to int truncates, so a 25-wide block centered at X 100 starts at 87
                // rather than 87.5, and the tested box can sit up to a pixel off the float center.
                Microsoft.Xna.Framework.Rectangle tempBounds = new Microsoft.Xna.Framework.Rectangle((int)(Center.X - (Width / 2f)),(int) (Center.Y - (Height / 2f)), (int)Width, (int)Height);

                Vector2 topLeft = new Vector2(tempBounds.X, tempBounds.Y);
                Vector2 topRight = new Vector2(tempBounds.X + tempBounds.Width, tempBounds.Y);
                Vector2 bottomLeft = new Vector2(tempBounds.X, tempBounds.Y + Height);
                Vector2 point = new Vector2(x, y);

                // Rotating by the negated angle matches the -DrawAngle that Draw hands to
                // SpriteBatch, so the tested area lines up with what is on screen.
                topLeft = RotateAboutOrigin(topLeft, Center, -currentAngle);
                topRight = RotateAboutOrigin(topRight, Center, -currentAngle);
                bottomLeft = RotateAboutOrigin(bottomLeft, Center, -currentAngle);            

                Vector2 topEdge = topRight - topLeft;
                Vector2 leftEdge = bottomLeft - topLeft;
                Vector2 pointInQuestion = point - topLeft;

                // A dot product with an edge gives the point's distance along that edge times the
                // edge length. Comparing it with the edge's squared length keeps the test free of
                // square roots, and it works at any rotation because the two edges stay
                // perpendicular.
                float lineOne = Vector2.Dot(topEdge, pointInQuestion);
                float topLength = Vector2.Dot(topEdge, topEdge);
                float lineTwo = Vector2.Dot(leftEdge, pointInQuestion);
                float leftLength = Vector2.Dot(leftEdge, leftEdge);

                if (0.0f <= lineOne && lineOne <= topLength)
                    if (0.0f <= lineTwo && lineTwo <= leftLength)
                        insideRect = true; // Inside the rotated rectangle

                return insideRect;
            }

            /// <summary>
            /// Rotates point about origin by rotation radians. It converts the offset to polar
            /// form, adds the angle, and converts back. Example: (10,0) about (0,0) by π/2 keeps
            /// length 10 at angle π/2 and gives (0,10), up to float rounding; with screen Y
            /// pointing down, that is a clockwise turn.
            /// </summary>
            private Vector2 RotateAboutOrigin(Vector2 point, Vector2 origin, float rotation)
            {
                //make sure the point is not the same as the origin
                Vector2 newPoint = point - origin;
                // A point lying on the origin stays where it is under any rotation, so it is
                // returned unchanged.
                if (newPoint == Vector2.Zero)
                    return point;

                float theta = (float)Math.Atan2(newPoint.Y, newPoint.X);
                theta = theta + rotation;
                newPoint = newPoint.Length() * new Vector2((float)Math.Cos(theta), (float)Math.Sin(theta));

                //re create the point
                return newPoint + origin;
            }

            public void DrawContainRectangle(SpriteBatch spriteBatch)
            {
            }

            /// <summary>
            /// Recomputes the textures and draw rectangles from Center, Width, Height and Rotation.
            /// Designer.Update calls it for every block each frame, so edits from dragging or from
            /// the controls form show on the next draw.
            /// </summary>
            public void Update()
            {
                // Dynamic blocks get the unlock cap texture that matches their type; static blocks
                // get the bolt.
                if (Dynamic)
                {
                    if (Type == "METAL")
                        capImage = Resources.Images["images/unlockmetaltop"];
                    else
                        capImage = Resources.Images["images/unlockblocktop"];
                }
                else
                {
                    capImage = Resources.Images["images/design/bolt"];
                }

                // Converts degrees to radians; for example, 90 becomes about 1.5708.
                DrawAngle = (float)(Rotation * (Math.PI / 180f));

                float x = 0f;
                float y = 0f;
                float h = 0f;
                float w = 0f;

                x = Center.X - Width / 2f;
                y = Center.Y - Height / 2f;
                h = Height;
                w = Width;

                // Origin is the texture center: integer half size plus 0.5. Draw places and
                // rotates the body around this point, which is why Bounds ends up holding the
                // center.
                Origin = new Microsoft.Xna.Framework.Vector2(Resources.Images["images/blockfronttile"].Width / 2 + 0.5f, Resources.Images["images/blockfronttile"].Height / 2 + 0.5f);

                Vector2 aPoint = new Vector2(x, y);
                float xscale = Width / Resources.Images["images/blockfronttile"].Width;
                float yscale = Height / Resources.Images["images/blockfronttile"].Height;

                Vector2 imageSize = new Vector2(Resources.Images["images/blockfronttile"].Width * xscale, Resources.Images["images/blockfronttile"].Height * yscale);

                // offset multiplied back by imageSize gives Origin again, so offdeVector equals
                // aPoint up to float rounding, and adding half the size returns to Center. For
                // Center (400,280) and Width 25, x goes to 387.5, then back to 400, so Bounds.X is
                // 400.
                Vector2 offset = Origin / imageSize;
                Vector2 currentOffset = offset * imageSize;

                Vector2 offdeVector = (aPoint + Origin) - currentOffset;

                x = offdeVector.X + (Width / 2f);
                y = offdeVector.Y + (Height / 2f);
                w = Width;
                h = Height;

                Bounds.X = (int)x;
                Bounds.Y = (int)y;
                Bounds.Height = (int)h;
                Bounds.Width = (int)w;

                //Get line data
                float newX = Center.X;
                float newY = Center.Y;
                // Distance from the block center to each cap center: half the height less half of
                // the 25-pixel cap, so the caps sit just inside the ends. A 100-high block gives
                // 37.5.
                float length = Height / 2f - 12.5f;

                BotOrigin = new Microsoft.Xna.Framework.Vector2(capImage.Width / 2 + 0.5f, capImage.Height / 2 + 0.5f);

                // cos(π/2 − a) and sin(π/2 − a) equal sin a and cos a, which is the vector (0,
                // length) turned by −a, the same turn Draw applies. At Rotation 0 and Center
                // (400,280), the bottom cap lands at (400,317).
                x = newX + length * (float)Math.Cos(MathHelper.PiOver2 - DrawAngle);
                y = newY + length * (float)Math.Sin(MathHelper.PiOver2 - DrawAngle);

                BotCap.X = (int)x;
                BotCap.Y = (int)y;
                BotCap.Height = 25;
                BotCap.Width = 25;

                newX = Center.X;
                newY = Center.Y;
                // The negated length puts this cap the same distance the other way along the axis:
                // 280 − 37.5 gives Y 242 at Rotation 0.
                length = -(Height / 2f - 12.5f);

                TopOrigin = new Microsoft.Xna.Framework.Vector2(capImage.Width / 2 + 0.5f, capImage.Height / 2 + 0.5f);

                x = newX + length * (float)Math.Cos(MathHelper.PiOver2 - DrawAngle);
                y = newY + length * (float)Math.Sin(MathHelper.PiOver2 - DrawAngle);

                TopCap.X = (int)x;
                TopCap.Y =(int) y;
                TopCap.Height = 25;
                TopCap.Width = 25;
            }

            /// <summary>
            /// Draws the shadow texture at half alpha with the block's rotation, using ShadowBounds
            /// and ShadowOrigin as they stand.
            /// </summary>
            public void DrawShadow(SpriteBatch spriteBatch)
            {
                Color shadowColor = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, 0.5f);
                spriteBatch.Draw(Resources.Images["images/shadow"], ShadowBounds, null, shadowColor, -DrawAngle, ShadowOrigin, SpriteEffects.None, 1f);
            }

            /// <summary>
            /// Draws the body, then the top cap, then the bottom cap, so the caps overlap the body.
            /// Only X is shifted by xOffset, which turns world positions into screen positions;
            /// Designer.Draw passes −DisplayXOffset.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, float _opacity, float xOffset)
            {
                if (capImage != null)
                {
                    // A selected block ignores the dimming, so it stands out while the rest of the
                    // scene is faded.
                    float customOpacity = 1f;
                    if (!Selected)
                        customOpacity = _opacity;

                    // Color.White's channels are 255, which the float constructor clamps to 1, so
                    // this is white with customOpacity as its alpha.
                    blockColor = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, customOpacity);
                    capColor = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, customOpacity);

                    string path = "";

                    // Body texture: dynamic blocks use the unlock image for their type, static
                    // ones the front tile.
                    if (Dynamic)
                    {
                        if (Type == "METAL")
                            path = "images/unlockmetal";
                        else
                            path = "images/unlockblock";
                    }
                    else if (Type == "METAL")
                        path = "images/metalfronttile";
                    else
                        path = "images/blockfronttile";

                    // Only X is shifted, because the designer scrolls horizontally only.
                    Microsoft.Xna.Framework.Rectangle BlockBounds = new Microsoft.Xna.Framework.Rectangle((int)(Bounds.X + xOffset), Bounds.Y, Bounds.Width, Bounds.Height);
                    Microsoft.Xna.Framework.Rectangle tbounds = new Microsoft.Xna.Framework.Rectangle((int)(TopCap.X + xOffset), TopCap.Y, TopCap.Width, TopCap.Height);
                    Microsoft.Xna.Framework.Rectangle bbounds = new Microsoft.Xna.Framework.Rectangle((int)(BotCap.X + xOffset), BotCap.Y, BotCap.Width, BotCap.Height);

                    if (Type == "METAL")
                    {
                        spriteBatch.Draw(Resources.Images[path], BlockBounds, null, blockColor, -DrawAngle, Origin, SpriteEffects.None, 1f);
                        spriteBatch.Draw(capImage, tbounds, null, capColor, -DrawAngle, TopOrigin, SpriteEffects.None, 1f);
                        spriteBatch.Draw(capImage, bbounds, null, capColor, -DrawAngle, BotOrigin, SpriteEffects.None, 1f);
                    }
                    else
                    {
                        spriteBatch.Draw(Resources.Images[path], BlockBounds, null, blockColor, -DrawAngle, Origin, SpriteEffects.None, 1f);
                        spriteBatch.Draw(capImage, tbounds, null, capColor, -DrawAngle, TopOrigin, SpriteEffects.None, 1f);
                        spriteBatch.Draw(capImage, bbounds, null, capColor, -DrawAngle, BotOrigin, SpriteEffects.None, 1f);
                    }

                    DrawContainRectangle(spriteBatch);
                }
            }
        }

        /// <summary>
        /// The single player start marker. X,Y is its saved position, and Update derives a
        /// fixed-size sprite box from it.
        /// </summary>
        public class DesignNinja
        {
            public bool Locked = false;
            public Microsoft.Xna.Framework.Rectangle Bounds = new Microsoft.Xna.Framework.Rectangle();
            public bool Selected;
            public float X, Y;

            /// <summary>
            /// Builds a box 110 high and 110 × 0.74917 ≈ 82 wide, placed 40 left of and 40 below
            /// X,Y. With the default position (400,300) the box is (360,340,82,110). Selection
            /// tests this box, so a click must land inside it to pick the ninja.
            /// </summary>
            public void Update()
            {
                float x = X - 40;
                float y = Y + 40;
                float h = 110;
                float w = h * 0.74917f;

                Bounds.X = (int)x;
                Bounds.Y = (int)y;
                Bounds.Height = (int)h;
                Bounds.Width = (int)w;                
            }

            /// <summary>
            /// Draws the first throw frame, unrotated, into Bounds shifted by xOffset. It uses full
            /// opacity when selected and the screen opacity otherwise.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, float _opacity, float xOffset)
            {
                float customOpacity = 1f;
                if (!Selected)
                    customOpacity = _opacity;

                Color drawColor = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, customOpacity);
                Microsoft.Xna.Framework.Rectangle NinjaBounds = new Microsoft.Xna.Framework.Rectangle((int)(Bounds.X + xOffset), Bounds.Y, Bounds.Width, Bounds.Height);

                spriteBatch.Draw(Resources.Images["sprites/throw/0"],NinjaBounds, null, drawColor);
            }
        }

        /// <summary>
        /// A chain defined like a block, by center, width, height and rotation. Update splits its
        /// length into tiles of at most 30 pixels and stores them in lstBounds and lstOrigins for
        /// Draw.
        /// </summary>
        public class DesignRope
        {
            public Vector2 Center = new Vector2(0, 0);
            public float Height;
            public bool Locked = false;
            public Microsoft.Xna.Framework.Rectangle Bounds = new Microsoft.Xna.Framework.Rectangle();
            public Vector2 Origin = new Vector2(0, 0);
            public float Rotation;
            public bool Selected = false;
            public float Width;
            /// <summary>
            /// Same rotated-rectangle test as DesignBlock.ContainsPoint, against the rope's full
            /// Width × Height box.
            /// </summary>
            public bool ContainsPoint(float x, float y)
            {
                bool insideRect = false;

                float currentAngle = (float)((Rotation) * (Math.PI / 180f));

                Microsoft.Xna.Framework.Rectangle tempBounds = new Microsoft.Xna.Framework.Rectangle((int)(Center.X - (Width / 2f)), (int)(Center.Y - (Height / 2f)), (int)Width, (int)Height);

                Vector2 topLeft = new Vector2(tempBounds.X, tempBounds.Y);
                Vector2 topRight = new Vector2(tempBounds.X + tempBounds.Width, tempBounds.Y);
                Vector2 bottomLeft = new Vector2(tempBounds.X, tempBounds.Y + Height);
                Vector2 point = new Vector2(x, y);

                topLeft = RotateAboutOrigin(topLeft, Center, -currentAngle);
                topRight = RotateAboutOrigin(topRight, Center, -currentAngle);
                bottomLeft = RotateAboutOrigin(bottomLeft, Center, -currentAngle);

                Vector2 topEdge = topRight - topLeft;
                Vector2 leftEdge = bottomLeft - topLeft;
                Vector2 pointInQuestion = point - topLeft;

                float lineOne = Vector2.Dot(topEdge, pointInQuestion);
                float topLength = Vector2.Dot(topEdge, topEdge);
                float lineTwo = Vector2.Dot(leftEdge, pointInQuestion);
                float leftLength = Vector2.Dot(leftEdge, leftEdge);

                if (0.0f <= lineOne && lineOne <= topLength)
                    if (0.0f <= lineTwo && lineTwo <= leftLength)
                        insideRect = true; // Inside the rotated rectangle

                return insideRect;
            }

            /// <summary>
            /// Polar rotation about origin, the same as the block version.
            /// </summary>
            private Vector2 RotateAboutOrigin(Vector2 point, Vector2 origin, float rotation)
            {
                //make sure the point is not the same as the origin
                Vector2 newPoint = point - origin;
                if (newPoint == Vector2.Zero)
                    return point;

                float theta = (float)Math.Atan2(newPoint.Y, newPoint.X);
                theta = theta + rotation;
                newPoint = newPoint.Length() * new Vector2((float)Math.Cos(theta), (float)Math.Sin(theta));

                //re create the point
                return newPoint + origin;
            }

            public void DrawContainRectangle(SpriteBatch spriteBatch)
            {
            }
            /// <summary>
            /// Tile destination rectangles, each holding a tile center. Update rebuilds them all
            /// each frame, and they pair by index with lstOrigins.
            /// </summary>
            public List<Microsoft.Xna.Framework.Rectangle> lstBounds = new List<Microsoft.Xna.Framework.Rectangle>();
            public List<Vector2> lstOrigins = new List<Vector2>();


            /// <summary>
            /// Finds the end points p1 and p2 on the rotated axis, then walks from p1 toward p2 in
            /// 30-pixel steps, emitting one tile per step and shortening the last one. Example:
            /// Height 100 at Rotation 0 gives p1 (cx, cy+50), p2 (cx, cy−50) and tiles of 30, 30,
            /// 30 and 10 pixels, four in all. With Height 0 the loop never runs and both lists come
            /// out empty.
            /// </summary>
            public void Update()
            {
                float currentAngle = (float)((Rotation) * (Math.PI / 180f));

                float x = 0f;
                float y = 0f;
                float h = 0f;
                float w = 0f;

                x = Center.X - Width / 2f;
                y = Center.Y - Height / 2f;
                h = Height;
                w = Width;

                //Get line data
                float length = Height / 2f;

                Vector2 p1 = new Vector2();
                Vector2 p2 = new Vector2();

                // The ends are center ± half the height along (sin a, cos a), the same axis the
                // block caps use.
                p1.X = Center.X + length * (float)Math.Cos(MathHelper.PiOver2 - currentAngle);
                p1.Y = Center.Y + length * (float)Math.Sin(MathHelper.PiOver2 - currentAngle);

                p2.X = Center.X + -length * (float)Math.Cos(MathHelper.PiOver2 - currentAngle);
                p2.Y = Center.Y + -length * (float)Math.Sin(MathHelper.PiOver2 - currentAngle);

                // Unit step from p1 toward p2. It is read only inside the loop, which runs only
                // when the two ends differ.
                Vector2 direction = Vector2.Normalize(p2 - p1);
                //get length
                float lengthOfChain = Vector2.Distance(p2, p1);
                // How far along the chain the tiling has reached so far.
                float theCursor = 0;

                //Ready to do draw piece
                float chainRecSize = 30f;
                List<Microsoft.Xna.Framework.Rectangle> bounds = new List<Microsoft.Xna.Framework.Rectangle>();
                List<Vector2> origins = new List<Vector2>();

                while (theCursor < lengthOfChain)
                {
                    // Clamping the final tile to the leftover length makes the tiles sum exactly
                    // to the chain length. chainRecSize stays clamped afterwards, but the loop
                    // ends right after that tile.
                    if(lengthOfChain - theCursor < chainRecSize)
                    {
                        chainRecSize = lengthOfChain - theCursor;
                    }

                    float newImageHeight = chainRecSize;

                    // The anchor is the tile center: half a tile plus the distance already
                    // covered, measured from p1. With the cursor at 60 and a size of 30, it is 75
                    // pixels from p1.
                    Vector2 anchor = p1 + direction * (newImageHeight / 2f);
                    anchor = anchor + direction * theCursor;

                    x = anchor.X - (Width / 2f);
                    y = anchor.Y - (newImageHeight / 2f);
                    h = newImageHeight;
                    w = Width;

                    Vector2 ImageOrigin = new Microsoft.Xna.Framework.Vector2(Resources.Images["images/rope"].Width / 2, Resources.Images["images/rope"].Height / 2);
                    Vector2 aPoint = new Vector2(x, y);
                    float xscale = Width / Resources.Images["images/rope"].Width;
                    float yscale = Height / Resources.Images["images/rope"].Height;

                    Vector2 imageSize = new Vector2(Resources.Images["images/rope"].Width * xscale, Resources.Images["images/rope"].Height * yscale);

                    // As in DesignBlock.Update, offset × imageSize gives back ImageOrigin, so x
                    // and y return to the anchor. The rectangle holds the tile center, which
                    // matches drawing the tile about the texture center.
                    Vector2 offset = ImageOrigin / imageSize;
                    Vector2 currentOffset = offset * imageSize;

                    Vector2 offdeVector = (aPoint + ImageOrigin) - currentOffset;


                    x = offdeVector.X + (w / 2f);
                    y = offdeVector.Y + (h / 2f);

                    Microsoft.Xna.Framework.Rectangle rect = new Microsoft.Xna.Framework.Rectangle();
                    rect.X = (int)x;
                    rect.Y = (int)y;
                    rect.Height = (int)h;
                    rect.Width = (int)w;

                    // Bounds and origins are added together, so their indexes stay paired.
                    bounds.Add(rect);
                    origins.Add(ImageOrigin);                    

                    theCursor = theCursor + chainRecSize;
                }

                // Assigning the new lists replaces last frame's tiles in one step.
                lstBounds = bounds;
                lstOrigins = origins;
            }

            /// <summary>
            /// Draws every tile with the rope texture, turned by the negated rotation about the
            /// texture center, with X shifted by xOffset.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, float _opacity, float xOffset)
            {
                // lstOrigins and lstBounds are built in step, so their counts match.
                for (int i = 0; i < lstOrigins.Count; i++)
                {
                    float customOpacity = 1f;
                    if (!Selected)
                        customOpacity = _opacity;

                    float DrawAngle = (float)(Rotation * (Math.PI / 180f));
                    Color blockColor = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, customOpacity);

                    Microsoft.Xna.Framework.Rectangle BlockBounds = new Microsoft.Xna.Framework.Rectangle((int)(lstBounds[i].X + xOffset), lstBounds[i].Y, lstBounds[i].Width, lstBounds[i].Height);

                    spriteBatch.Draw(Resources.Images["images/rope"], BlockBounds, null, blockColor, -DrawAngle, lstOrigins[i], SpriteEffects.None, 1f);
                }

                DrawContainRectangle(spriteBatch);
            }
        }

        /// <summary>
        /// One projectile entry in the star panel; StarPanel.Update sets Bounds for its icon.
        /// SaveLevel writes a star according to the list that holds it, not by StarType or Type.
        /// </summary>
        public class DesignStar
        {
            public enum TypeOfStar
            {
                NORMAL,
                SPLIT,
                BOMB
            }
            public TypeOfStar StarType = TypeOfStar.NORMAL;

            /// <summary>
            /// Icon rectangle, laid out by StarPanel.Update each frame.
            /// </summary>
            public Rectangle Bounds = new Rectangle(0, 0, 0, 0);
            public string Type = "normal";
        }

        /// <summary>
        /// A round target with a resting CenterPoint. When Range and Speed are both positive, its
        /// drawn box slides back and forth along Angle while CenterBounds stays at the rest spot.
        /// </summary>
        public class DesignTarget
        {
            public enum TypeOfTarget
            {
                NORMAL,
                WOOD,
                STONE
            }

            /// <summary>
            /// Direction of travel in degrees. Update moves along (sin, cos) of it, so 0 moves
            /// along +Y.
            /// </summary>
            public float Angle;
            /// <summary>
            /// Ring drawn behind static targets in PHYSICS mode, 10 pixels larger than CenterBounds
            /// on each side.
            /// </summary>
            public Microsoft.Xna.Framework.Rectangle BoltBounds = new Microsoft.Xna.Framework.Rectangle();
            public Vector2 BoltOrigin = new Vector2(0, 0);
            public Rectangle Bounds = new Rectangle();
            public bool Alive = true;
            public bool Animating;
            public int AnimationPhase = 0;
            /// <summary>
            /// Box at the rest position. Designer.Update hit-tests targets against it, so a click
            /// selects a target where it rests, not where its moving box is drawn.
            /// </summary>
            public Microsoft.Xna.Framework.Rectangle CenterBounds = new Microsoft.Xna.Framework.Rectangle();
            public Vector2 CenterPoint = new Vector2(0, 0);
            public bool Fading = false;
            public int FadeDirection = -1;
            public bool Locked;
            public float Opacity = 1f;
            public Vector2 Origin = new Vector2(0, 0);
            /// <summary>
            /// Base size. The drawn box uses 1.1 × Radius as its half-width, or 1.7 × for WOOD.
            /// </summary>
            public float Radius;
            /// <summary>
            /// Largest ShiftDistance, in either direction, that the target passes before it
            /// reverses.
            /// </summary>
            public float Range;
            public bool Selected = false;
            /// <summary>
            /// +1 or −1; it multiplies Speed on each Update.
            /// </summary>
            public float ShiftDirection = 1;
            /// <summary>
            /// Current offset from the rest spot along Angle, advanced by Speed on each Update.
            /// </summary>
            public float ShiftDistance = 0;
            public float Speed;
            public string Text = "";
            public TypeOfTarget TargetType = TypeOfTarget.NORMAL;

            /// <summary>
            /// True until the first Update, which always places the target at rest before any
            /// movement begins.
            /// </summary>
            bool first_set = true;
            public Texture2D currentImage;
            public bool Dynamic;

            /// <summary>
            /// Sets the moving Bounds, the fixed CenterBounds and, for static PHYSICS targets,
            /// BoltBounds; with motion enabled, each call also advances ShiftDistance. Example:
            /// Range 50 and Speed 10 give offsets 0, 10, … 60; the target turns at 60 &gt; 50 and
            /// runs down to −60 before turning again, so the travel passes Range by up to one step.
            /// </summary>
            public void Update()
            {
                float x = 0f;
                float y = 0f;
                float r = Radius * 1.1f;
                if (TargetType == TypeOfTarget.WOOD)
                    r = Radius * 1.7f;

                // Motion needs both Range and Speed positive and never runs on the first call, so
                // a new target appears at rest first.
                if (Range > 0 && Speed > 0 && !first_set)
                {
                    x = CenterPoint.X - r;
                    y = CenterPoint.Y - r;
                    double newAngle = Angle * (Math.PI / 180.0);
                    // The box uses the distance from before this frame's step. sin goes to X and
                    // cos to Y, so Angle 90 slides the target along X.
                    x = x + ShiftDistance * (float)Math.Sin(newAngle);
                    y = y + ShiftDistance * (float)Math.Cos(newAngle);

                    ShiftDistance = ShiftDistance + (ShiftDirection * Speed);

                    // The target turns only after passing Range; at exactly Range it keeps going
                    // one more step.
                    if (ShiftDistance > 0)
                    {
                        if (ShiftDistance > Range)
                        {
                            ShiftDirection = -1f;
                        }
                    }
                    else if (ShiftDistance < 0)
                    {
                        if (ShiftDistance < -Range)
                        {
                            ShiftDirection = 1f;
                        }
                    }
                }
                else
                {
                    x = CenterPoint.X - r;
                    y = CenterPoint.Y - r;
                    first_set = false;
                }


                CenterBounds.X = (int)(CenterPoint.X - r);
                CenterBounds.Y = (int)(CenterPoint.Y - r);
                // The cast applies to r before the doubling, so r 22.5 gives 22 × 2 = 44. Radius
                // 20 gives r of about 22 and a 44-pixel box, or 68 for WOOD.
                CenterBounds.Height = (int)r * 2;
                CenterBounds.Width = (int)r * 2;

                // Only static targets in PHYSICS mode get a bolt; Draw checks the same condition
                // before drawing it.
                if (Dynamic == false && Globals.SelectedMode == VersionOfGame.PHYSICS)
                {
                    BoltBounds.X = CenterBounds.X - 10;
                    BoltBounds.Y = CenterBounds.Y - 10;
                    BoltBounds.Width = CenterBounds.Width + 20;
                    BoltBounds.Height = CenterBounds.Height + 20;
                }

                Bounds.X = (int)x;
                Bounds.Y = (int)y;
                Bounds.Height = (int)r * 2;
                Bounds.Width = (int)r * 2;
            }

            /// <summary>
            /// Draws the moving box tinted blue, then the bolt for static normal targets in PHYSICS
            /// mode, then the rest-position box in white on top. WOOD and STONE targets use their
            /// own textures and no bolt. Every color carries the selection-aware opacity.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, float _opacity, float xOffset)
            {
                float customOpacity = 1f;
                if (!Selected)
                    customOpacity = _opacity;

                // Color.Blue's 255 blue channel clamps to 1 in the float constructor, giving pure
                // blue with customOpacity as its alpha.
                Color color = new Color((float)Color.Blue.R, (float)Color.Blue.G, (float)Color.Blue.B, customOpacity);
                Rectangle walltarget = new Rectangle((int)(Bounds.X + xOffset), Bounds.Y, Bounds.Width, Bounds.Height);
                Rectangle centertarget = new Rectangle((int)(CenterBounds.X + xOffset), CenterBounds.Y, CenterBounds.Width, CenterBounds.Height);
                switch (TargetType)
                {
                    case TypeOfTarget.NORMAL:
                        color = new Color((float)Color.Blue.R, (float)Color.Blue.G, (float)Color.Blue.B, customOpacity);
                        spriteBatch.Draw(Resources.Images["images/design/target"], walltarget, null, color);
                        if (Dynamic == false && Globals.SelectedMode == VersionOfGame.PHYSICS)
                        {
                            Rectangle boltbounds = new Rectangle((int)(BoltBounds.X + xOffset), BoltBounds.Y, BoltBounds.Width, BoltBounds.Height);
                            color = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, customOpacity);
                            spriteBatch.Draw(Resources.Images["images/design/bolt"], boltbounds, null, color);
                        }
                        color = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, customOpacity);
                        spriteBatch.Draw(Resources.Images["images/design/target"], centertarget, null, color);
                        break;
                    case TypeOfTarget.WOOD:
                        color = new Color((float)Color.Blue.R, (float)Color.Blue.G, (float)Color.Blue.B, customOpacity);
                        spriteBatch.Draw(Resources.Images["images/design/woodtarget"], walltarget, null, color);

                        color = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, customOpacity);
                        spriteBatch.Draw(Resources.Images["images/design/woodtarget"], centertarget, null, color);
                        break;
                    case TypeOfTarget.STONE:
                        color = new Color((float)Color.Blue.R, (float)Color.Blue.G, (float)Color.Blue.B, customOpacity);
                        spriteBatch.Draw(Resources.Images["images/design/stonetarget"], walltarget, null, color);

                        color = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, customOpacity);
                        spriteBatch.Draw(Resources.Images["images/design/stonetarget"], centertarget, null, color);
                        break;
                }
            }
        }

        /// <summary>
        /// A weight placed by center, size and rotation. It uses the block's hit test and body
        /// layout, but with one texture and no caps.
        /// </summary>
        public class DesignWeight
        {
            public Vector2 Center = new Vector2(0, 0);
            public float Height;
            public bool Locked;
            public Microsoft.Xna.Framework.Rectangle Bounds = new Microsoft.Xna.Framework.Rectangle();
            public Color blockColor = Color.White;
            public Vector2 Origin = new Vector2(0, 0);
            public Microsoft.Xna.Framework.Rectangle ShadowBounds = new Microsoft.Xna.Framework.Rectangle();
            public Vector2 ShadowOrigin = new Vector2();
            public float Rotation;
            public float DrawAngle;
            public bool Selected = false;
            public float Width;
            /// <summary>
            /// Same rotated-rectangle test as DesignBlock.ContainsPoint.
            /// </summary>
            public bool ContainsPoint(float x, float y)
            {
                bool insideRect = false;

                float currentAngle = (float)((Rotation) * (Math.PI / 180f));

                Microsoft.Xna.Framework.Rectangle tempBounds = new Microsoft.Xna.Framework.Rectangle((int)(Center.X - (Width / 2f)), (int)(Center.Y - (Height / 2f)), (int)Width, (int)Height);

                Vector2 topLeft = new Vector2(tempBounds.X, tempBounds.Y);
                Vector2 topRight = new Vector2(tempBounds.X + tempBounds.Width, tempBounds.Y);
                Vector2 bottomLeft = new Vector2(tempBounds.X, tempBounds.Y + Height);
                Vector2 point = new Vector2(x, y);

                topLeft = RotateAboutOrigin(topLeft, Center, -currentAngle);
                topRight = RotateAboutOrigin(topRight, Center, -currentAngle);
                bottomLeft = RotateAboutOrigin(bottomLeft, Center, -currentAngle);

                Vector2 topEdge = topRight - topLeft;
                Vector2 leftEdge = bottomLeft - topLeft;
                Vector2 pointInQuestion = point - topLeft;

                float lineOne = Vector2.Dot(topEdge, pointInQuestion);
                float topLength = Vector2.Dot(topEdge, topEdge);
                float lineTwo = Vector2.Dot(leftEdge, pointInQuestion);
                float leftLength = Vector2.Dot(leftEdge, leftEdge);

                if (0.0f <= lineOne && lineOne <= topLength)
                    if (0.0f <= lineTwo && lineTwo <= leftLength)
                        insideRect = true; // Inside the rotated rectangle

                return insideRect;
            }

            private Vector2 RotateAboutOrigin(Vector2 point, Vector2 origin, float rotation)
            {
                //make sure the point is not the same as the origin
                Vector2 newPoint = point - origin;
                if (newPoint == Vector2.Zero)
                    return point;

                float theta = (float)Math.Atan2(newPoint.Y, newPoint.X);
                theta = theta + rotation;
                newPoint = newPoint.Length() * new Vector2((float)Math.Cos(theta), (float)Math.Sin(theta));

                //re create the point
                return newPoint + origin;
            }

            public void DrawContainRectangle(SpriteBatch spriteBatch)
            {
            }

            /// <summary>
            /// Recomputes DrawAngle, Origin and Bounds. The same offset arithmetic as
            /// DesignBlock.Update brings Bounds' X,Y back to Center, so Center (400,280) gives
            /// Bounds (400,280,50,50) for a 50 × 50 weight.
            /// </summary>
            public void Update()
            {
                DrawAngle = (float)(Rotation * (Math.PI / 180f));

                float x = 0f;
                float y = 0f;
                float h = 0f;
                float w = 0f;

                x = Center.X - Width / 2f;
                y = Center.Y - Height / 2f;
                h = Height;
                w = Width;

                // Integer division drops an odd half pixel: a 65-pixel-wide texture gives an
                // origin X of 32.
                Origin = new Microsoft.Xna.Framework.Vector2(Resources.Images["images/weight"].Width / 2, Resources.Images["images/weight"].Height / 2);

                Vector2 aPoint = new Vector2(x, y);
                float xscale = Width / Resources.Images["images/weight"].Width;
                float yscale = Height / Resources.Images["images/weight"].Height;

                Vector2 imageSize = new Vector2(Resources.Images["images/weight"].Width * xscale, Resources.Images["images/weight"].Height * yscale);

                Vector2 offset = Origin / imageSize;
                Vector2 currentOffset = offset * imageSize;

                Vector2 offdeVector = (aPoint + Origin) - currentOffset;

                x = offdeVector.X + (Width / 2f);
                y = offdeVector.Y + (Height / 2f);
                w = Width;
                h = Height;

                Bounds.X = (int)x;
                Bounds.Y = (int)y;
                Bounds.Height = (int)h;
                Bounds.Width = (int)w;
            }

            /// <summary>
            /// Same half-alpha shadow draw as the block's.
            /// </summary>
            public void DrawShadow(SpriteBatch spriteBatch)
            {
                Color shadowColor = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, 0.5f);
                spriteBatch.Draw(Resources.Images["images/shadow"], ShadowBounds, null, shadowColor, -DrawAngle, ShadowOrigin, SpriteEffects.None, 1f);
            }

            /// <summary>
            /// Draws the weight texture rotated about its center and shifted by xOffset, dimmed
            /// unless selected.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, float _opacity, float xOffset)
            {
                float customOpacity = 1f;
                if (!Selected)
                    customOpacity = _opacity;

                blockColor = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, customOpacity);

                Microsoft.Xna.Framework.Rectangle BlockBounds = new Microsoft.Xna.Framework.Rectangle((int)(Bounds.X + xOffset), Bounds.Y, Bounds.Width, Bounds.Height);

                spriteBatch.Draw(Resources.Images["images/weight"], BlockBounds, null, blockColor, -DrawAngle, Origin, SpriteEffects.None, 1f);

                DrawContainRectangle(spriteBatch);
            }
        }

        #region variables
        /// <summary>
        /// Object limits. ObjectPanel compares them with the list counts to enable its add buttons;
        /// metal and wood walls share MAXIMUM_WALLS because both go into Blocks.
        /// </summary>
        public static int MAXIMUM_WALLS = 20;
        public static int MAXIMUM_TARGETS = 10;
        public static int MAXIMUM_WEIGHTS = 10;
        public static int MAXIMUM_CHAINS = 10;        

        /// <summary>
        /// Static lists of placed objects, shared across instances and read directly by
        /// ObjectPanel; InitializeDesigner clears them.
        /// </summary>
        public static List<DesignBlock> Blocks = new List<DesignBlock>();
        public static List<DesignWeight> Weights = new List<DesignWeight>();
        public static List<DesignRope> Ropes = new List<DesignRope>();
        public static List<DesignTarget> Targets = new List<DesignTarget>();

        /// <summary>
        /// Side form for editing the selected object's size, angle, lock and delete state. Update
        /// copies values between it and the selection each frame.
        /// </summary>
        private readonly DesignControls frmControls;

        /// <summary>
        /// Horizontal scroll of the world, kept within 0..800 by the pan code. It is added to the
        /// mouse X for hit tests and subtracted when drawing.
        /// </summary>
        private float DisplayXOffset = 0f;
        /// <summary>
        /// True while some object is picked. It drives the controls form's visibility and the
        /// dimming of the scene.
        /// </summary>
        private bool ObjectSelected = false;

        private readonly DesignNinja Ninja = new DesignNinja();

        private readonly MenuPanel pnlMenu = new MenuPanel();

        private readonly ObjectPanel pnlObject = new ObjectPanel();

        public bool Visible = false;

        /// <summary>
        /// After each click pass over the scene, at most one of the _selected_ fields is non-null.
        /// The drag and form code test them in a fixed order.
        /// </summary>
        public DesignBlock _selected_block;

        public DesignNinja _selected_ninja;

        public DesignRope _selected_rope;

        public DesignTarget _selected_target;

        public DesignWeight _selected_weight;

        /// <summary>
        /// Index into the custom level collection, −1 until NewLevel or LoadLevel sets it. A value
        /// equal to the collection count means the level is not yet stored, so SaveLevel appends
        /// it.
        /// </summary>
        int CurrentIDX = -1;

        /// <summary>
        /// Mouse state from the previous Update, used to find press edges and the pan distance.
        /// </summary>
        MouseState pms;

        private StarPanel pnlStar = new StarPanel();

        /// <summary>
        /// Pointer position minus the object's center at grab time. Subtracting it while dragging
        /// keeps the grabbed spot under the pointer instead of snapping the center to it.
        /// </summary>
        Vector2 selection_offset = new Vector2(0, 0);
        #endregion variables

        /// <summary>
        /// Creates the controls form once; it persists across every level edited with this
        /// instance.
        /// </summary>
        public Designer()
        {
            frmControls = new DesignControls();
        }

        /// <summary>
        /// Makes the designer visible with all panels closed, leaving the loaded level as it is.
        /// </summary>
        public void Show()
        {
            Visible = true;
            pnlObject.Expanded = false;
            pnlMenu.Expanded = false;
            pnlStar.Visible = false;
        }

        /// <summary>
        /// Hides the designer and the controls form together, so the form is not left on screen.
        /// </summary>
        public void Hide()
        {
            Visible = false;
            frmControls.Visible = false;
        }

        /// <summary>
        /// Resets to an empty level: scroll 0, panels closed, a fresh StarPanel with three normal
        /// stars and Difficulty 1, the ninja at (400,300), selections cleared and object lists
        /// emptied; it also stops the music. CurrentIDX is left as it is, so a reset level saves
        /// over the same slot.
        /// </summary>
        public void InitializeDesigner()
        {
            DisplayXOffset = 0f;
            pnlObject.Expanded = false;
            pnlMenu.Expanded = false;
            pnlStar.Visible = false;
            // The old panel is hidden, then replaced by a new one holding the default stars.
            pnlStar = new StarPanel();

            Ninja.X = 400f;
            Ninja.Y = 300f;
            ObjectSelected = false;
            _selected_block = null;
            _selected_weight = null;
            _selected_target = null;
            _selected_ninja = null;
            Blocks.Clear();
            Weights.Clear();
            Ropes.Clear();
            Targets.Clear();

            Globals.g_sounds.StopSong();
        }

        /// <summary>
        /// Points CurrentIDX one past the last stored level, for example 3 when three exist. The
        /// first SaveLevel then appends at index 3, and later saves update that entry.
        /// </summary>
        public void NewLevel()
        {
            CurrentIDX = Globals._CustomLevels.Collection.Count;
            InitializeDesigner();
        }
        /// <summary>
        /// Writes the editor contents into a Level. When CurrentIDX equals the collection count, it
        /// builds a new Level and appends it; otherwise it clears and refills the stored one's
        /// lists. Y values are saved 80 less than in the designer and angles are negated and cut to
        /// int, the reverse of LoadLevel. Callers follow it with GameLevels.SaveCustom.
        /// </summary>
        public void SaveLevel()
        {
            if (CurrentIDX == Globals._CustomLevels.Collection.Count)
            {
                Level level = new Level();

                level.Version = Globals.DesignerVersion;
                level.NinjaX = Ninja.X;
                level.NinjaY = Ninja.Y;

                foreach (DesignBlock block in Blocks)
                {
                    // Center X,Y go into the rectangle's X,Y, so the saved rectangle is not a
                    // corner box: Center (400,280) at 25 × 100 saves as (400,200,25,100).
                    level.Blocks.Add(new Microsoft.Xna.Framework.Rectangle((int)block.Center.X, (int)block.Center.Y - 80, (int)block.Width, (int)block.Height));
                    level.BlockTypes.Add(block.Type);
                    // Rotation is negated and truncated: 30.7 degrees saves as −30, and LoadLevel
                    // negates it back to 30.
                    level.BlockAngles.Add(-(int)block.Rotation);
                    level.BlockDynamics.Add(block.Dynamic);
                }
                foreach (DesignWeight weight in Weights)
                {
                    level.Weights.Add(new Microsoft.Xna.Framework.Rectangle((int)weight.Center.X, (int)weight.Center.Y - 80, (int)weight.Width, (int)weight.Height));
                    level.WeightAngles.Add(-(int)weight.Rotation);
                }
                foreach (DesignRope rope in Ropes)
                {
                    level.Ropes.Add(new Microsoft.Xna.Framework.Rectangle((int)rope.Center.X, (int)rope.Center.Y - 80, (int)rope.Width, (int)rope.Height));
                    level.RopeAngles.Add(-(int)rope.Rotation);
                }
                foreach (DesignTarget tar in Targets)
                {
                    level.Targets.Add(new Point((int)tar.CenterPoint.X, (int)tar.CenterPoint.Y - 80));
                    level.TargetRadius.Add((int)tar.Radius);
                    // Target angle, range and speed keep their float values and sign.
                    level.TargetAngles.Add(tar.Angle);
                    level.TargetRanges.Add(tar.Range);
                    level.TargetSpeeds.Add(tar.Speed);
                    // Target type is stored by enum name (NORMAL, WOOD or STONE), which LoadLevel
                    // matches by string.
                    level.TargetTypes.Add(tar.TargetType.ToString());
                    level.TargetDynamics.Add(tar.Dynamic);
                }

                // Stars are saved as one string per entry: all normal stars, then bombs, then
                // splits.
                level.Difficulty = pnlStar.Difficulty;
                level.Stars.Clear();
                foreach (DesignStar star in pnlStar.Stars)
                {
                    level.Stars.Add("normal");
                }
                foreach (DesignStar bombstar in pnlStar.BombStars)
                {
                    level.Stars.Add("bomb");
                }
                foreach (DesignStar splitstar in pnlStar.SplitStars)
                {
                    level.Stars.Add("split");
                }

                // After the append the count grows by one, so CurrentIDX now names this entry and
                // the next save takes the update branch.
                Globals._CustomLevels.Collection.Add(level);
            }
            else
            {
                // Updates the stored Level object in place. Every list the save writes is cleared
                // first, so removed objects do not linger.
                Level level = Globals._CustomLevels.Collection[CurrentIDX];
                level.Version = Globals.DesignerVersion;
                level.NinjaX = Ninja.X;
                level.NinjaY = Ninja.Y;
                level.Ropes.Clear();
                level.RopeAngles.Clear();
                level.Weights.Clear();
                level.WeightAngles.Clear();
                level.Blocks.Clear();
                level.BlockTypes.Clear();
                level.BlockAngles.Clear();
                level.BlockDynamics.Clear();
                level.Targets.Clear();
                level.TargetRadius.Clear();
                level.TargetAngles.Clear();
                level.TargetRanges.Clear();
                level.TargetSpeeds.Clear();
                level.TargetTypes.Clear();
                level.TargetDynamics.Clear();

                foreach (DesignBlock block in Blocks)
                {
                    level.Blocks.Add(new Microsoft.Xna.Framework.Rectangle((int)block.Center.X, (int)block.Center.Y - 80, (int)block.Width, (int)block.Height));
                    level.BlockTypes.Add(block.Type);
                    level.BlockAngles.Add(-(int)block.Rotation);
                    level.BlockDynamics.Add(block.Dynamic);
                }
                foreach (DesignWeight weight in Weights)
                {
                    level.Weights.Add(new Microsoft.Xna.Framework.Rectangle((int)weight.Center.X, (int)weight.Center.Y - 80, (int)weight.Width, (int)weight.Height));
                    level.WeightAngles.Add(-(int)weight.Rotation);
                }
                foreach (DesignRope rope in Ropes)
                {
                    level.Ropes.Add(new Microsoft.Xna.Framework.Rectangle((int)rope.Center.X, (int)rope.Center.Y - 80, (int)rope.Width, (int)rope.Height));
                    level.RopeAngles.Add(-(int)rope.Rotation);
                }
                foreach (DesignTarget tar in Targets)
                {
                    level.Targets.Add(new Point((int)tar.CenterPoint.X, (int)tar.CenterPoint.Y - 80));
                    level.TargetRadius.Add((int)tar.Radius);
                    level.TargetAngles.Add(tar.Angle);
                    level.TargetRanges.Add(tar.Range);
                    level.TargetSpeeds.Add(tar.Speed);
                    level.TargetTypes.Add(tar.TargetType.ToString());
                    level.TargetDynamics.Add(tar.Dynamic);
                }

                level.Difficulty = pnlStar.Difficulty;
                level.Stars.Clear();
                foreach (DesignStar star in pnlStar.Stars)
                {
                    level.Stars.Add("normal");
                }
                foreach (DesignStar bombstar in pnlStar.BombStars)
                {
                    level.Stars.Add("bomb");
                }
                foreach (DesignStar splitstar in pnlStar.SplitStars)
                {
                    level.Stars.Add("split");
                }
            }
        }

        /// <summary>
        /// Resets the designer, then rebuilds the objects and the star panel from the stored Level
        /// at idx, undoing SaveLevel's 80-pixel Y shift and angle negation. Entries with shorter
        /// BlockDynamics, TargetDynamics or TargetTypes lists are first padded with false or
        /// NORMAL, and the stored Level keeps that padding. The other per-object lists are indexed
        /// up to the object count, so they must be at least that long.
        /// </summary>
        public void LoadLevel(int idx)
        {
            InitializeDesigner();
            CurrentIDX = idx;
            Level level = Globals._CustomLevels.Collection[idx];
            Ninja.X = level.NinjaX;
            Ninja.Y = level.NinjaY;

            // Padding makes index i valid for every block in the loop below.
            while (level.BlockDynamics.Count < level.Blocks.Count)
            {
                level.BlockDynamics.Add(false);
            }

            while (level.TargetDynamics.Count < level.Targets.Count)
            {
                level.TargetDynamics.Add(false);
            }

            for (int i = 0; i < level.Blocks.Count; i++)
            {
                DesignBlock block = new DesignBlock();
                // Adds the 80 back: a saved Y of 200 loads as 280.
                block.Center = new Vector2(level.Blocks[i].X, level.Blocks[i].Y + 80);
                block.Width = level.Blocks[i].Width;
                block.Height = level.Blocks[i].Height;
                block.Rotation = -level.BlockAngles[i];
                block.Type = level.BlockTypes[i];
                block.Dynamic = level.BlockDynamics[i];
                Blocks.Add(block);
            }
            for (int j = 0; j < level.Weights.Count; j++)
            {
                DesignWeight weight = new DesignWeight();
                weight.Center = new Vector2(level.Weights[j].X, level.Weights[j].Y + 80);
                weight.Width = level.Weights[j].Width;
                weight.Height = level.Weights[j].Height;
                weight.Rotation = -level.WeightAngles[j];
                Weights.Add(weight);
            }
            for (int k = 0; k < level.Ropes.Count; k++)
            {
                DesignRope rope = new DesignRope();
                rope.Center = new Vector2(level.Ropes[k].X, level.Ropes[k].Y + 80);
                rope.Width = level.Ropes[k].Width;
                rope.Height = level.Ropes[k].Height;
                rope.Rotation = -level.RopeAngles[k];
                Ropes.Add(rope);
            }

            while (level.TargetTypes.Count < level.Targets.Count)
            {
                level.TargetTypes.Add("NORMAL");
            }

            for (int k = 0; k < level.Targets.Count; k++)
            {
                DesignTarget target = new DesignTarget();
                target.CenterPoint = new Vector2(level.Targets[k].X, level.Targets[k].Y + 80);
                target.Radius = level.TargetRadius[k];
                target.Angle = level.TargetAngles[k];
                target.Range = level.TargetRanges[k];
                target.Speed = level.TargetSpeeds[k];
                target.Dynamic = level.TargetDynamics[k];

                // A type name that matches no case leaves the target at its NORMAL default.
                switch (level.TargetTypes[k])
                {
                    case "NORMAL":
                        target.TargetType = DesignTarget.TypeOfTarget.NORMAL;
                        break;
                    case "WOOD":
                        target.TargetType = DesignTarget.TypeOfTarget.WOOD;
                        break;
                    case "STONE":
                        target.TargetType = DesignTarget.TypeOfTarget.STONE;
                        break;

                    default:
                        break;
                }
                Targets.Add(target);
            }

            pnlStar.Stars.Clear();
            pnlStar.BombStars.Clear();
            pnlStar.SplitStars.Clear();
            for (int l = 0; l < level.Stars.Count; l++)
            {
                DesignStar star = new DesignStar();
                // Star names other than normal, bomb and split are skipped.
                switch (level.Stars[l])
                {
                    case "normal":
                        star.StarType = DesignStar.TypeOfStar.NORMAL;
                        pnlStar.Stars.Add(star);
                        break;
                    case "bomb":
                        star.StarType = DesignStar.TypeOfStar.BOMB;
                        pnlStar.BombStars.Add(star);
                        break;
                    case "split":
                        star.StarType = DesignStar.TypeOfStar.SPLIT;
                        pnlStar.SplitStars.Add(star);
                        break;
                    default:
                        break;
                }
            }
            pnlStar.Difficulty = level.Difficulty;
        }

        /// <summary>
        /// Handles one frame of editor input and state. Order matters: the controls form, star
        /// panel, menu panel and object panel each see the mouse before the scene, and any of them
        /// can set ignoreSelection so the same click does not also select or move objects. The
        /// scene then selects on a press edge, drags while the button is held, or pans the view.
        /// pms is stored before the per-object updates so the next frame can find edges, and
        /// finally the form and the selection are synced.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Mouse position in screen coordinates; world X is found later by adding
            // DisplayXOffset.
            MouseState cms = Manager.Input.mouse_state;
            bool dragged = false;
            bool mouseSelect = false;

            bool ignoreSelection = false;
            #region controls_form                
            if (frmControls.Visible)
            {
                // A pointer over the form's rectangle belongs to the form, so the panels and the
                // scene skip this frame's input.
                frmControls.UpdateScreen();

                Rectangle frmRect = new Rectangle(frmControls.Location.X, frmControls.Location.Y, frmControls.Size.Width, frmControls.Size.Height);

                if(frmRect.Contains(cms.X,cms.Y))
                {
                    ignoreSelection = true;
                }
            }
            #endregion controls_form

            if (!ignoreSelection)
            {
                // Star panel input runs before the menus and does not change ignoreSelection.
                pnlStar.HandleInput(cms);
            }

            #region menu_panel
            if (!ignoreSelection)
            {
                // Created each frame to reach SaveCustom for the Save, Test and Exit commands.
                GameLevels gamelevels = new GameLevels();

                switch (pnlMenu.HandleInput(cms))
                {
                    // Save stores the editor into the collection, then writes the custom level
                    // set.
                    case MenuPanel.RESULT.Save:
                        Globals.g_sounds.PlaySound("sfx/thud1");
                        SaveLevel();
                        gamelevels.SaveCustom();

                        pnlMenu.Expanded = false;
                        break;
                    // Test saves, makes the custom set the game's level list, hides the designer,
                    // and starts the saved level at CurrentIDX in test mode.
                    case MenuPanel.RESULT.Test:
                        Globals.g_sounds.PlaySound("sfx/thud1");
                        SaveLevel();
                        gamelevels.SaveCustom();

                        Globals.scrGame._SelectedLevels = Globals._CustomLevels;
                        Hide();

                        Globals.scrGame.StartGame(CurrentIDX, true);
                        Globals.scrGame.IsTestMode = true;
                        Globals.scrGame.Show();
                        pnlMenu.Expanded = false;
                        break;
                    // Reset and Delete only open a yes/no box; the work happens in resetClicked or
                    // deleteClicked when the answer comes back.
                    case MenuPanel.RESULT.Clear:
                        Globals.g_sounds.PlaySound("sfx/warning");
                        FenroNia.MessageBox.ShowYesNoBox(null, "Reset Level", "Are you sure you want to reset this entire level?", resetClicked);
                        ignoreSelection = true;
                        pnlMenu.Expanded = false;
                        break;
                    case MenuPanel.RESULT.Delete:
                        Globals.g_sounds.PlaySound("sfx/warning");
                        FenroNia.MessageBox.ShowYesNoBox(null, "Delete Set", "Are you sure you want to delete this entire level?", deleteClicked);
                        ignoreSelection = true;
                        pnlMenu.Expanded = false;
                        break;
                    // Exit saves before leaving, so changes are kept on the way out.
                    case MenuPanel.RESULT.Exit:

                        SaveLevel();
                        gamelevels.SaveCustom();
                        Globals.HandleBackButton();
                        break;
                }
            }
            #endregion menu_panel

            #region object_panel
            if (!ignoreSelection)
            {
                switch (pnlObject.HandleInput(cms))
                {
                    // Each add command plays a sound, appends a default object at screen X 400
                    // (shifted into world space by DisplayXOffset) and Y 280, closes the panel and
                    // blocks selection for this frame. The panel returns an add command only when
                    // the matching limit leaves room.
                    case ObjectPanel.RESULT.AddTarget:
                        Globals.g_sounds.PlaySound("sfx/thud1");
                        ignoreSelection = true;
                        DesignTarget t = new DesignTarget();
                        t.Radius = 20f;
                        t.CenterPoint = new Vector2(400 + DisplayXOffset, 280);
                        t.TargetType = DesignTarget.TypeOfTarget.NORMAL;
                        Targets.Add(t);

                        pnlObject.Expanded = false;

                        break;
                    case ObjectPanel.RESULT.AddWoodTarget:
                        Globals.g_sounds.PlaySound("sfx/thud1");
                        ignoreSelection = true;
                        DesignTarget t2 = new DesignTarget();
                        t2.Radius = 20f;
                        t2.CenterPoint = new Vector2(400 + DisplayXOffset, 280);
                        t2.TargetType = DesignTarget.TypeOfTarget.WOOD;
                        Targets.Add(t2);

                        pnlObject.Expanded = false;
                        break;
                    case ObjectPanel.RESULT.AddStoneTarget:
                        Globals.g_sounds.PlaySound("sfx/tink1");
                        ignoreSelection = true;
                        DesignTarget t3 = new DesignTarget();
                        t3.Radius = 20f;
                        t3.CenterPoint = new Vector2(400 + DisplayXOffset, 280);
                        t3.TargetType = DesignTarget.TypeOfTarget.STONE;
                        Targets.Add(t3);

                        pnlObject.Expanded = false;
                        break;
                    // Walls start at 25 × 100; only the Type string separates metal from wood.
                    case ObjectPanel.RESULT.AddMetal:
                        Globals.g_sounds.PlaySound("sfx/tink1");
                        ignoreSelection = true;
                        DesignBlock B = new DesignBlock();
                        B.Width = 25f;
                        B.Height = 100f;
                        B.Center = new Vector2(400 + DisplayXOffset, 280);
                        B.Type = "METAL";
                        Blocks.Add(B);

                        pnlObject.Expanded = false;
                        break;
                    case ObjectPanel.RESULT.AddWood:
                        Globals.g_sounds.PlaySound("sfx/thud1");
                        ignoreSelection = true;
                        DesignBlock A = new DesignBlock();
                        A.Width = 25f;
                        A.Height = 100f;
                        A.Center = new Vector2(400 + DisplayXOffset, 280);
                        A.Type = "WOOD";
                        Blocks.Add(A);

                        pnlObject.Expanded = false;
                        break;
                    // Weights start at 50 × 50, and later edits keep them square.
                    case ObjectPanel.RESULT.AddWeight:
                        Globals.g_sounds.PlaySound("sfx/thud1");
                        ignoreSelection = true;
                        DesignWeight C = new DesignWeight();
                        C.Width = 50f;
                        C.Height = 50f;
                        C.Center = new Vector2(400 + DisplayXOffset, 280);
                        Weights.Add(C);

                        pnlObject.Expanded = false;
                        break;
                    case ObjectPanel.RESULT.AddRope:
                        Globals.g_sounds.PlaySound("sfx/thud1");
                        ignoreSelection = true;
                        DesignRope r = new DesignRope();
                        r.Width = 25f;
                        r.Height = 100f;
                        r.Center = new Vector2(400 + DisplayXOffset, 280);
                        Ropes.Add(r);

                        pnlObject.Expanded = false;
                        break;

                    // Star setup opens the star panel and closes the other two panels.
                    case ObjectPanel.RESULT.StarSetup:
                        Globals.g_sounds.PlaySound("sfx/thud1");
                        ignoreSelection = true;

                        pnlObject.Expanded = false;
                        pnlMenu.Expanded = false;

                        pnlStar.Visible = true;

                        break;
                }
            }
            #endregion object_panel

            #region designer
            if (!ignoreSelection)
            {
                bool ignore = false;
                // An open panel blocks clicks on the scene, though dragging an already selected
                // object in the branch below still works.
                if (pnlObject.Expanded || pnlMenu.Expanded || pnlStar.Visible)
                {
                    ignore = true;
                }
                // Converts the pointer to world X so it compares with object positions.
                int mX = cms.X + (int)DisplayXOffset;
                int mY = cms.Y;

                // A press edge: down now, up last frame. Checks run ninja, blocks, weights, ropes,
                // then targets, and the first hit wins because every later check requires selected
                // to be false.
                if (cms.LeftButton == ButtonState.Pressed && pms.LeftButton == ButtonState.Released && !ignore)
                {
                    bool selected = false;

                    #region SelectingNinja
                    // The ninja uses its plain Bounds box; the others use their rotated tests or,
                    // for targets, CenterBounds.
                    if (Ninja.Bounds.Contains(mX, mY))
                    {
                        Globals.g_sounds.PlaySound("sfx/thud1");
                        selected = true;
                        _selected_block = null;
                        _selected_weight = null;
                        _selected_target = null;
                        _selected_rope = null;
                        _selected_ninja = Ninja;

                        selection_offset = new Vector2(mX - _selected_ninja.X, mY - _selected_ninja.Y);

                        // Hiding the form makes the sync code below show it again with the new
                        // object's values.
                        frmControls.Visible = false;

                        Ninja.Selected = true;
                    }
                    else
                    {
                        Ninja.Selected = false;
                        _selected_ninja = null;
                    }
                    #endregion SelectingNinja

                    #region SelectingBlocks
                    {
                        bool selectedBlock = false;
                        // Every block is visited so the ones not hit get unselected; where blocks
                        // overlap, the earliest in the list wins.
                        for (int i = 0; i < Blocks.Count; i++)
                        {
                            if (!ignoreSelection && !selected && Blocks[i].ContainsPoint(mX, mY))
                            {
                                selectedBlock = true;
                                Globals.g_sounds.PlaySound("sfx/thud1");
                                selected = true;
                                Blocks[i].Selected = true;
                                _selected_block = Blocks[i];
                                _selected_target = null;
                                _selected_rope = null;
                                _selected_ninja = null;
                                _selected_weight = null;

                                frmControls.Visible = false;

                                selection_offset = new Vector2(mX - _selected_block.Center.X, mY - _selected_block.Center.Y);
                            }
                            else
                            {
                                Blocks[i].Selected = false;
                            }
                        }
                        if (!selectedBlock)
                        {
                            _selected_block = null;
                        }
                    }
                    #endregion SelectingBlocks

                    #region SelectingWeights
                    {
                        bool selectedWeight = false;
                        for (int i = 0; i < Weights.Count; i++)
                        {
                            if (!ignoreSelection && !selected && Weights[i].ContainsPoint(mX, mY))
                            {
                                selectedWeight = true;
                                Globals.g_sounds.PlaySound("sfx/thud1");
                                selected = true;
                                Weights[i].Selected = true;
                                _selected_weight = Weights[i];
                                _selected_block = null;
                                _selected_target = null;
                                _selected_rope = null;
                                _selected_ninja = null;

                                frmControls.Visible = false;

                                selection_offset = new Vector2(mX - _selected_weight.Center.X, mY - _selected_weight.Center.Y);
                            }
                            else
                            {
                                Weights[i].Selected = false;
                            }
                        }
                        if (!selectedWeight)
                        {
                            _selected_weight = null;
                        }
                    }
                    #endregion SelectingWeights

                    #region SelectingRopes
                    {
                        bool selectedRope = false;
                        for (int i = 0; i < Ropes.Count; i++)
                        {
                            if (!ignoreSelection && !selected && Ropes[i].ContainsPoint(mX, mY))
                            {
                                selectedRope = true;
                                Globals.g_sounds.PlaySound("sfx/thud1");
                                selected = true;
                                Ropes[i].Selected = true;
                                _selected_rope = Ropes[i];
                                _selected_block = null;
                                _selected_target = null;
                                _selected_ninja = null;
                                _selected_weight = null;

                                frmControls.Visible = false;

                                selection_offset = new Vector2(mX - _selected_rope.Center.X, mY - _selected_rope.Center.Y);
                            }
                            else
                            {
                                Ropes[i].Selected = false;
                            }
                        }
                        if (!selectedRope)
                        {
                            _selected_rope = null;
                        }
                    }
                    #endregion SelectingRopes

                    #region SelectingTargets
                    {
                        bool selectedTarget = false;
                        for (int i = 0; i < Targets.Count; i++)
                        {
                            if (!ignoreSelection && !selected && Targets[i].CenterBounds.Contains(mX, mY))
                            {
                                selectedTarget = true;
                                Globals.g_sounds.PlaySound("sfx/thud1");
                                selected = true;
                                Targets[i].Selected = true;
                                _selected_block = null;
                                _selected_ninja = null;
                                _selected_rope = null;
                                _selected_weight = null;

                                frmControls.Visible = false;
                                _selected_target = Targets[i];

                                selection_offset = new Vector2(mX - _selected_target.CenterPoint.X, mY - _selected_target.CenterPoint.Y);
                            }
                            else
                            {
                                Targets[i].Selected = false;
                            }
                        }
                        if (!selectedTarget)
                        {
                            _selected_target = null;
                        }
                    }
                    #endregion SelectingTargets

                    // Clicking empty space leaves selected false, which clears ObjectSelected and
                    // lets the form close below.
                    ObjectSelected = selected; //if there is a selected object

                    if (ObjectSelected)
                    {
                        // mouseSelect lets the form be placed away from the pointer on this frame.
                        mouseSelect = true;
                    }
                }
                else if (cms.LeftButton == ButtonState.Pressed && ObjectSelected)
                {
                    #region DraggingSelect
                    // With the button held after a selection, the selected object follows the
                    // pointer; locked objects stay put.
                    dragged = true;

                    Vector2 measuredPoint = new Vector2(mX, mY);

                    if (_selected_block != null) //drag block
                    {
                        if (!_selected_block.Locked)
                        {
                            // Keeps the grab offset: grabbing 5 pixels right of center and moving
                            // the pointer to world X 300 puts Center.X at 295.
                            _selected_block.Center = measuredPoint - selection_offset;
                        }
                    }
                    else if (_selected_weight != null) //drag weight
                    {
                        if (!_selected_weight.Locked)
                        {
                            _selected_weight.Center = measuredPoint - selection_offset;
                        }
                    }
                    else if (_selected_rope != null) //drag rope
                    {
                        if (!_selected_rope.Locked)
                        {
                            _selected_rope.Center = measuredPoint - selection_offset;
                        }
                    }
                    else if (_selected_target != null) //drag target
                    {
                        if (!_selected_target.Locked)
                        {
                            _selected_target.CenterPoint = measuredPoint - selection_offset;
                        }
                    }
                    else if (_selected_ninja != null) //drag ninja
                    {
                        if (!_selected_ninja.Locked)
                        {
                            _selected_ninja.X = measuredPoint.X - selection_offset.X;
                            _selected_ninja.Y = measuredPoint.Y - selection_offset.Y;
                        }
                    }
                    #endregion DraggingSelect
                }
            }
            #endregion designer

            #region playing_screen_drag
            // Panning exists only in PHYSICS mode, whose background is 1600 wide. It needs the
            // button held across two frames and nothing selected.
            if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                if (cms.LeftButton == ButtonState.Pressed && pms.LeftButton == ButtonState.Pressed)
                {
                    //move the screen to the right
                    float difference = cms.X - pms.X;

                    // Moving the pointer right lowers the offset, so the world follows the
                    // pointer: an offset of 200 and a 30-pixel move right gives 170.
                    if (difference != 0 && _selected_block == null && _selected_ninja == null && _selected_rope == null && _selected_target == null && _selected_weight == null)
                    {
                        float final = DisplayXOffset - difference;
                        // The 1600-wide PHYSICS background minus the 800-wide area drawn in the
                        // other mode gives the 800 upper limit.
                        if (final < 0) //farthest left of the screen to work with
                        {
                            final = 0;
                        }
                        else if (final > 800) //farthest to the right of the screen to work with
                        {
                            final = 800;
                        }
                        DisplayXOffset = final;
                    }
                }
            }
            #endregion playing_screen_drag

            #region animations

            #region MouseState_Processed
            // Saving here, before the object updates, makes this frame's state the previous state
            // for the next frame's edge checks.
            pms = cms;
            #endregion MouseState_Processed
            // Every object refreshes its draw rectangles each frame, and targets also advance
            // their motion.
            for (int i = 0; i < Targets.Count; i++)
            {
                Targets[i].Update();
            }
            for (int i = 0; i < Blocks.Count; i++)
            {
                Blocks[i].Update();
            }
            for (int i = 0; i < Weights.Count; i++)
            {
                Weights[i].Update();
            }
            for (int i = 0; i < Ropes.Count; i++)
            {
                Ropes[i].Update();
            }

            Ninja.Update();

            #endregion animations

            #region control_bits
            // Syncs the form with the selection: it shows the form when hidden, switches its page
            // when it shows another kind of object, and otherwise copies its values into the
            // object each frame.
            if (ObjectSelected)
            {
                if (!frmControls.Visible)
                {
                    // Opening the form closes the panels so they do not cover it.
                    frmControls.Show();

                    pnlMenu.Expanded = false;
                    pnlObject.Expanded = false;
                    pnlStar.Visible = false;
                    if (_selected_ninja != null)
                    {
                        frmControls.ShowNinjaControls(_selected_ninja.Locked);
                    }
                    else if (_selected_target != null)
                    {
                        frmControls.ShowTargetControls(_selected_target.Radius, _selected_target.Angle, _selected_target.Range, _selected_target.Speed, _selected_target.Locked);
                    }
                    else if (_selected_block != null)
                    {
                        frmControls.ShowBlockControls(_selected_block.Height, _selected_block.Rotation, _selected_block.Locked);
                    }
                    else if (_selected_weight != null)
                    {
                        frmControls.ShowWeightControls(_selected_weight.Height, _selected_weight.Rotation, _selected_weight.Locked);
                    }
                    else if (_selected_rope != null)
                    {
                        frmControls.ShowRopeControls(_selected_rope.Height, _selected_rope.Rotation, _selected_rope.Locked);
                    }
                }
                else
                {
                    // CurrentlyShowing names the form's page; a mismatch means the selection
                    // changed kind while the form stayed open.
                    if (frmControls.CurrentlyShowing != "Ninja" && _selected_ninja != null)
                    {
                        frmControls.ShowNinjaControls(_selected_ninja.Locked);
                    }
                    else if (frmControls.CurrentlyShowing != "Target" && _selected_target != null)
                    {
                        frmControls.ShowTargetControls(_selected_target.Radius, _selected_target.Angle, _selected_target.Range, _selected_target.Speed, _selected_target.Locked);
                    }
                    else if (frmControls.CurrentlyShowing != "Block" && _selected_block != null)
                    {
                        frmControls.ShowBlockControls(_selected_block.Height, _selected_block.Rotation, _selected_block.Locked);
                    }
                    else if (frmControls.CurrentlyShowing != "Weight" && _selected_weight != null)
                    {
                        frmControls.ShowWeightControls(_selected_weight.Height, _selected_weight.Rotation, _selected_weight.Locked);
                    }
                    else if (frmControls.CurrentlyShowing != "Rope" && _selected_rope != null)
                    {
                        frmControls.ShowRopeControls(_selected_rope.Height, _selected_rope.Rotation, _selected_rope.Locked);
                    }
                    else
                    {
                        // The form already shows this kind of object, so its lock, delete and
                        // value fields are written into the object.
                        if (_selected_ninja != null)
                        {
                            _selected_ninja.Locked = frmControls.LockObject;
                        }
                        else if (_selected_target != null)
                        {
                            _selected_target.Locked = frmControls.LockObject;
                            // Delete removes the object, clears the selection and resets the flag
                            // so it fires only once. The form then hides on the next Update
                            // through the else branch below.
                            if (frmControls.DeleteClicked)
                            {
                                Targets.Remove(_selected_target);
                                _selected_target = null;
                                ObjectSelected = false;
                                frmControls.DeleteClicked = false;
                            }
                            else
                            {
                                _selected_target.Radius = frmControls.GetTargetRadius();
                                _selected_target.Angle = frmControls.GetTargetAngle();
                                _selected_target.Range = frmControls.GetTargetRange();
                                _selected_target.Speed = frmControls.GetTargetSpeed();
                            }
                        }
                        else if (_selected_block != null)
                        {
                            _selected_block.Locked = frmControls.LockObject;
                            if (frmControls.DeleteClicked)
                            {
                                Blocks.Remove(_selected_block);
                                _selected_block = null;
                                ObjectSelected = false;
                                frmControls.DeleteClicked = false;
                            }
                            else
                            {
                                _selected_block.Height = frmControls.GetBlockSize();
                                _selected_block.Rotation = frmControls.GetBlockAngle();
                            }
                        }
                        else if (_selected_weight != null)
                        {
                            _selected_weight.Locked = frmControls.LockObject;
                            if (frmControls.DeleteClicked)
                            {
                                Weights.Remove(_selected_weight);
                                _selected_weight = null;
                                ObjectSelected = false;
                                frmControls.DeleteClicked = false;
                            }
                            else
                            {
                                // Width copies Height, so a weight stays square.
                                _selected_weight.Height = frmControls.GetBlockSize();
                                _selected_weight.Width = _selected_weight.Height;
                                _selected_weight.Rotation = frmControls.GetBlockAngle();
                            }
                        }
                        else if (_selected_rope != null)
                        {
                            _selected_rope.Locked = frmControls.LockObject;
                            if (frmControls.DeleteClicked)
                            {
                                Ropes.Remove(_selected_rope);
                                _selected_rope = null;
                                ObjectSelected = false;
                                frmControls.DeleteClicked = false;
                            }
                            else
                            {
                                _selected_rope.Height = frmControls.GetRopeSize();
                                _selected_rope.Rotation = frmControls.GetRopeAngle();
                            }
                        }
                    }
                }

                // Places the form on the half of the screen away from the pointer: a pointer X
                // under 380 puts the form at X 450, otherwise at 0. Every selection kind uses the
                // screen pointer, not world X.
                if (dragged || mouseSelect)
                {
                    // Show the controls on the opposite side of the screen from the pointer
                    Vector2 sPoint = new Vector2(0, 0);

                    if (_selected_ninja != null)
                    {
                        sPoint = new Vector2(cms.X, cms.Y);
                    }
                    else if (_selected_target != null)
                    {
                        sPoint = new Vector2(cms.X, cms.Y);
                    }
                    else if (_selected_block != null)
                    {
                        sPoint = new Vector2(cms.X, cms.Y);
                    }
                    else if (_selected_weight != null)
                    {
                        sPoint = new Vector2(cms.X, cms.Y);
                    }
                    else if (_selected_rope != null)
                    {
                        sPoint = new Vector2(cms.X, cms.Y);
                    }

                    if (sPoint.X < 380)
                    {
                        frmControls.Location.X = 450;
                    }
                    else
                    {
                        frmControls.Location.X = 0;
                    }
                }
            }
            else
            {
                // With nothing selected, the form is hidden.
                if (frmControls.Visible)
                {
                    frmControls.Hide();
                }
            }
            #endregion control_bits

            // StarPanel.Update lays out the star panel's buttons for the next frame's HandleInput
            // and Draw; the other two Update methods are empty.
            pnlMenu.Update();
            pnlObject.Update();
            pnlStar.Update();
        }

        #region message_boxes
        /// <summary>
        /// Callback for the Reset yes/no box. Button index 1 clears the level through
        /// InitializeDesigner and keeps CurrentIDX.
        /// </summary>
        private void resetClicked(int buttonIndex)
        {
            if (buttonIndex == 1) //yes
            {
                InitializeDesigner();
            }
        }
        /// <summary>
        /// Callback for the Delete yes/no box. When CurrentIDX names a stored level, it removes
        /// that level's score and throw entries, saves the scores, removes the level and saves the
        /// level set; a level not yet stored (CurrentIDX equal to the count) skips this. Either
        /// way, the designer closes and the level list opens.
        /// </summary>
        private void deleteClicked(int buttonIndex)
        {
            if (buttonIndex == 1) //yes
            {
                if (CurrentIDX < Globals._CustomLevels.Collection.Count)
                {
                    //delete the record files first
                    Globals._CustomScores.DeleteScoreEntry(CurrentIDX);
                    Globals._CustomScores.DeleteThrowEntry(CurrentIDX);
                    Serializers s = new Serializers();
                    s.SaveCustomScores(Globals._CustomScores);

                    Globals._CustomLevels.Collection.RemoveAt(CurrentIDX);
                    GameLevels gl = new GameLevels();
                    gl.SaveCustom();
                }
                Hide();
                Globals.frmDesignLevels.Show();
            }
        }
        #endregion message_boxes

        /// <summary>
        /// Async callback for the Guide keyboard. It ends the input to get the typed text, stops
        /// with a placeholder when the text is null or empty, and otherwise trims it and keeps only
        /// letters and digits.
        /// </summary>
        protected void GetTypedChars(IAsyncResult r)
        {
            string result = Guide.EndShowKeyboardInput(r); // The text typed

            if(String.IsNullOrEmpty(result))
            {
                result = "Unknown";
                return;
            }

            result = result.Trim();
            result = RemoveSpecialCharacters(result);
        }

        /// <summary>
        /// Copies only the characters that char.IsLetterOrDigit accepts, in their original order,
        /// so spaces and punctuation are dropped: "Level 1-A!" becomes "Level1A". A null str throws
        /// when str.Length is read.
        /// </summary>
        public static string RemoveSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                if (char.IsLetterOrDigit(str[i]))
                {
                    sb.Append(str[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Draws the scene in one batch scaled by the screen manager: background, faint level
        /// number, targets, blocks, weights, ropes, ninja, the PHYSICS scroll bar, and then the
        /// three panels so they sit on top. Objects receive −DisplayXOffset to turn world X back
        /// into screen X.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // NonPremultiplied blending makes colors built with a plain fourth-channel alpha, such
            // as the half-alpha white used here, fade as expected.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, FenroNia.Internal.Manager.screenManager.Scale);
            if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                // In PHYSICS mode the 1600-wide grid is shifted left by the scroll offset;
                // otherwise an 800-wide grid stays still.
                spriteBatch.Draw(Resources.Images["images/v2background/gridbackground"], new Rectangle(-(int)DisplayXOffset, 0, 1600, 480), Color.White);
            }
            else
            {
                spriteBatch.Draw(Resources.Images["images/v2background/gridbackground"], new Rectangle(0, 0, 800, 480), Color.White);
            }
            Color dColor;


            dColor = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, 0.15f);
            // The level number is shown as CurrentIDX + 1 at 15% alpha, so index 0 reads 1 and an
            // unset −1 shows 0.
            spriteBatch.DrawString(Resources.Fonts["fonts/JingJing100"], (CurrentIDX + 1).ToString(), new Vector2(340, 150), dColor);


            float screenOpacity = 1f;
            if (ObjectSelected)
            {
                // While something is selected, everything else is drawn at half opacity; each
                // object's Draw keeps full opacity for itself when Selected.
                screenOpacity = 0.5f;
            }
            #region draw_targets
            for (int i = 0; i < Targets.Count; i++)
            {
                Targets[i].Draw(spriteBatch, screenOpacity, -DisplayXOffset);
            }
            #endregion draw_targets
            
            #region draw_blocks
            for (int i = 0; i < Blocks.Count; i++)
            {
                Blocks[i].Draw(spriteBatch, screenOpacity, -DisplayXOffset);
            }
            #endregion draw_blocks

            #region draw_weights
            for (int i = 0; i < Weights.Count; i++)
            {
                Weights[i].Draw(spriteBatch, screenOpacity, -DisplayXOffset);
            }
            #endregion draw_weights

            #region draw_ropes
            for (int i = 0; i < Ropes.Count; i++)
            {
                Ropes[i].Draw(spriteBatch, screenOpacity, -DisplayXOffset);
            }
            #endregion draw_ropes

            #region draw_ninja
            Ninja.Draw(spriteBatch, screenOpacity, -DisplayXOffset);
            #endregion draw_ninja

            #region drawing_dots
            if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                dColor = new Color((float)Color.Yellow.R, (float)Color.Yellow.G, (float)Color.Yellow.B, 0.75f);
                // Scroll indicator: a 400-wide bar at X = offset / 2, so offset 0 covers 0..400
                // and offset 800 covers 400..800, showing which half of the world is on screen.
                Microsoft.Xna.Framework.Rectangle destRect = new Microsoft.Xna.Framework.Rectangle((int)(DisplayXOffset / 2), 475, 400, 5);
                spriteBatch.Draw(FenroNia.Manager.Resources.pixel, destRect, dColor);
            }
            #endregion drawing_dots

            pnlMenu.Draw(spriteBatch);
            pnlObject.Draw(spriteBatch);
            pnlStar.Draw(spriteBatch);
            spriteBatch.End();
        }

        /// <summary>
        /// Top-left dropdown with Save, Test, Reset, Delete and Exit. HandleInput turns a click
        /// into a RESULT that Designer.Update acts on; rectangles are written in tens of pixels.
        /// </summary>
        private class MenuPanel
        {
            private const int backingOffset = 0;
            private const int controlOffset = 0;
            public bool Expanded;
            private float rotation;

            // image section
            private readonly Vector2 imageOffset = new Vector2(0, 0);
            /// <summary>
            /// These names are appended to "images/design/" to pick the arrow image for each state.
            /// </summary>
            private string expandedImage = "up";
            private string unexpandedImage = "down";

            #region rectangles
            /// <summary>
            /// Toggle area at (0,0), 160 × 80; clicking it opens or closes the menu.
            /// </summary>
            private Rectangle Bounds = new Rectangle(0, 0, 16 * 10, 8 * 10);
            private readonly Rectangle ButtonBounds = new Rectangle(4 * 10, 0, 8 * 10, 8 * 10);
            private readonly Rectangle Background = new Rectangle(0, 8 * 10, 24 * 10, 40 * 10);

            /// <summary>
            /// Buttons are 200 × 60 at Y 90, 160, 230, 300 and 370: 70 apart, leaving 10-pixel
            /// gaps.
            /// </summary>
            private Rectangle SaveRect = new Rectangle(2 * 10, 9 * 10, 20 * 10, 6 * 10); // buttons are 20x6
            private Rectangle TestRect = new Rectangle(2 * 10, 16 * 10, 20 * 10, 6 * 10);
            private Rectangle ResetRect = new Rectangle(2 * 10, 23 * 10, 20 * 10, 6 * 10);
            private Rectangle DeleteRect = new Rectangle(2 * 10, 30 * 10, 20 * 10, 6 * 10);
            private Rectangle ExitRect = new Rectangle(2 * 10, 37 * 10, 20 * 10, 6 * 10);
            #endregion rectangles
            
            /// <summary>
            /// Previous mouse state, kept per panel so each panel finds its own release edge.
            /// </summary>
            private Microsoft.Xna.Framework.Input.MouseState pms;
            /// <summary>
            /// Acts on a release edge (up now, down before). Inside Bounds it toggles Expanded;
            /// otherwise, when expanded, the first button containing the point gives the result,
            /// and a point on no button returns None. pms is updated on every call.
            /// </summary>
            public RESULT HandleInput(MouseState ms)
            {
                RESULT result = RESULT.None;
                if (ms.LeftButton == ButtonState.Released && pms.LeftButton == ButtonState.Pressed)
                {
                    int mX = ms.X;
                    int mY = ms.Y;
                    {
                        if (Bounds.Contains(mX, mY))
                        {
                            Expanded = !Expanded;
                        }
                        else if (Expanded)
                        {
                            if (SaveRect.Contains(mX, mY))
                            {
                                result = RESULT.Save;
                            }
                            else if (TestRect.Contains(mX, mY))
                            {
                                result = RESULT.Test;
                            }
                            else if (ResetRect.Contains(mX, mY))
                            {
                                result = RESULT.Clear;
                            }
                            else if (DeleteRect.Contains(mX, mY))
                            {
                                result = RESULT.Delete;
                            }
                            else if (ExitRect.Contains(mX, mY))
                            {
                                result = RESULT.Exit;
                            }
                        }
                    }
                }
                pms = ms;
                return result;
            }
            public void Update()
            {
            }
            /// <summary>
            /// Always darkens the toggle area. When expanded, it draws the up arrow, a dark
            /// background and the five buttons; otherwise only the down arrow.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch)
            {
                Color darken = new Color((float)Color.Black.R, (float)Color.Black.G, (float)Color.Black.B, 0.5f);
                spriteBatch.Draw(FenroNia.Manager.Resources.pixel, Bounds, darken);
                if (Expanded)
                {
                    spriteBatch.Draw(Resources.Images["images/design/" + expandedImage], ButtonBounds, null, Color.White, rotation, imageOffset, SpriteEffects.None, 1f);
                    spriteBatch.Draw(FenroNia.Manager.Resources.pixel, Background, darken);
                    spriteBatch.Draw(Resources.Images["images/buttonup"], SaveRect, Color.White);
                    DrawButtonText("Save", spriteBatch, SaveRect, Color.LimeGreen);
                    spriteBatch.Draw(Resources.Images["images/buttonup"], TestRect, Color.White);
                    DrawButtonText("Test", spriteBatch, TestRect, Color.White);
                    spriteBatch.Draw(Resources.Images["images/buttonup"], ResetRect, Color.White);
                    DrawButtonText("Reset", spriteBatch, ResetRect, Color.Red);
                    spriteBatch.Draw(Resources.Images["images/buttonup"], DeleteRect, Color.White);
                    DrawButtonText("Delete", spriteBatch, DeleteRect, Color.Red);
                    spriteBatch.Draw(Resources.Images["images/buttonup"], ExitRect, Color.White);
                    DrawButtonText("Exit", spriteBatch, ExitRect, Color.White);
                }
                else
                {
                    spriteBatch.Draw(Resources.Images["images/design/" + unexpandedImage], ButtonBounds, null, Color.White, rotation, imageOffset, SpriteEffects.None, 1f);
                }
            }

            /// <summary>
            /// Centers the text in bounds and first draws a black copy 2 pixels down and right as a
            /// shadow. Example: SaveRect (20,90,200,60) with text measuring 50 × 20 places it at
            /// (95,110).
            /// </summary>
            private void DrawButtonText(string buttonString, SpriteBatch spriteBatch, Rectangle bounds, Color color)
            {
                Vector2 size = Resources.Fonts["fonts/LastNinja18"].MeasureString(buttonString);
                Vector2 vec = new Vector2(bounds.X + (bounds.Width / 2) - size.X / 2, bounds.Y + (bounds.Height / 2) - size.Y / 2);
                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja18"], buttonString, vec + new Vector2(2, 2), Color.Black);
                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja18"], buttonString, vec, color);
            }

            public enum RESULT
            {
                None,
                Save,
                Test,
                Clear,
                Delete,
                Exit
            }
        }

        /// <summary>
        /// Top-right dropdown for adding objects and opening star setup. Which buttons respond and
        /// show depends on Globals.SelectedMode and on how many of each object remain under the
        /// limits.
        /// </summary>
        private class ObjectPanel
        {
            private const int controlOffset = 0;
            public bool Expanded;
            private float rotation;

            // image section
            private readonly Vector2 imageOffset = new Vector2(0, 0);
            private string expandedImage = "up";
            private string unexpandedImage = "down";

            #region rectangles
            /// <summary>
            /// The toggle area spans X 640..800 at the top. It is checked before the buttons, so
            /// where MetalBounds overlaps it (Y 70..80) a click toggles the panel.
            /// </summary>
            private Rectangle Bounds = new Rectangle(64 * 10, 0, 16 * 10, 8 * 10);
            private readonly Rectangle ButtonBounds = new Rectangle(68 * 10, 0, 8 * 10, 8 * 10);

            private readonly Rectangle Background = new Rectangle(42 * 10, 8 * 10, 38 * 10, 40 * 10);

            private Rectangle MetalBounds = new Rectangle(42 * 10, 7 * 10, 30 * 10, 7 * 10);
            private Rectangle WoodBounds = new Rectangle(42 * 10, 14 * 10, 30 * 10, 7 * 10);
            private Rectangle RopeBounds = new Rectangle(42 * 10, 21 * 10, 30 * 10, 7 * 10);
            /// <summary>
            /// Target choice cells are 100 × 100 at X 420, 520 and 620. WeightBounds (X 610..710)
            /// overlaps the wood and stone cells, and the mode checks decide which applies: wood
            /// and stone need MASTER, weights need PHYSICS.
            /// </summary>
            private Rectangle TargetBounds = new Rectangle(42 * 10, 28 * 10, 10 * 10, 10 * 10); // icon choice buttons 10x10 each
            private Rectangle TargetWoodBounds = new Rectangle(52 * 10, 28 * 10, 10 * 10, 10 * 10);
            private Rectangle TargetStoneBounds = new Rectangle(62 * 10, 28 * 10, 10 * 10, 10 * 10);
            private Rectangle WeightBounds = new Rectangle(61 * 10, 28 * 10, 10 * 10, 10 * 10);
            private Rectangle StarBounds = new Rectangle(42 * 10, 38 * 10, 30 * 10, 10 * 10);
            #endregion rectangles

            private MouseState pms;
            /// <summary>
            /// Release-edge click handling like MenuPanel's: it toggles on Bounds or, when
            /// expanded, returns an add command only if the limit leaves room and the mode matches.
            /// A full limit returns None, so the click does nothing.
            /// </summary>
            public RESULT HandleInput(MouseState ms)
            {
                RESULT result = RESULT.None;
                if (ms.LeftButton == ButtonState.Released && pms.LeftButton == ButtonState.Pressed)
                {
                    int mX = ms.X;
                    int mY = ms.Y;
                    {
                        if (Bounds.Contains(mX, mY))
                        {
                            Expanded = !Expanded;
                        }
                        else if (Expanded)
                        {
                            if (MetalBounds.Contains(mX, mY))
                            {
                                // Metal and wood both use MAXIMUM_WALLS minus the Blocks count;
                                // with 20 blocks, both report 0.
                                int remainder = Designer.MAXIMUM_WALLS - Designer.Blocks.Count;
                                if (remainder > 0)
                                {
                                    result = RESULT.AddMetal;
                                }
                            }
                            else if (WoodBounds.Contains(mX, mY))
                            {
                                int remainder = Designer.MAXIMUM_WALLS - Designer.Blocks.Count;
                                if (remainder > 0)
                                {
                                    result = RESULT.AddWood;
                                }
                            }
                            else if (RopeBounds.Contains(mX, mY) && Globals.SelectedMode == VersionOfGame.PHYSICS)
                            {
                                int remainder = Designer.MAXIMUM_CHAINS - Designer.Ropes.Count;
                                if (remainder > 0)
                                {
                                    result = RESULT.AddRope;
                                }
                            }
                            else if (TargetBounds.Contains(mX, mY))
                            {
                                int remainder = Designer.MAXIMUM_TARGETS - Designer.Targets.Count;
                                if (remainder > 0)
                                {
                                    result = RESULT.AddTarget;
                                }
                            }
                            else if (TargetWoodBounds.Contains(mX, mY) && Globals.SelectedMode == VersionOfGame.MASTER)
                            {
                                int remainder = Designer.MAXIMUM_TARGETS - Designer.Targets.Count;
                                if (remainder > 0)
                                {
                                    result = RESULT.AddWoodTarget;
                                }
                            }
                            else if (TargetStoneBounds.Contains(mX, mY) && Globals.SelectedMode == VersionOfGame.MASTER)
                            {
                                int remainder = Designer.MAXIMUM_TARGETS - Designer.Targets.Count;
                                if (remainder > 0)
                                {
                                    result = RESULT.AddStoneTarget;
                                }
                            }
                            else if (StarBounds.Contains(mX, mY))
                            {
                                result = RESULT.StarSetup;
                            }
                            else if (WeightBounds.Contains(mX, mY) && Globals.SelectedMode == VersionOfGame.PHYSICS)
                            {
                                int remainder = Designer.MAXIMUM_WEIGHTS - Designer.Weights.Count;
                                if (remainder > 0)
                                {
                                    result = RESULT.AddWeight;
                                }
                            }
                        }
                    }
                }
                pms = ms;
                return result;
            }
            public void Update()
            {
            }
            /// <summary>
            /// When expanded, lists each button with its remaining count, greyed when none are
            /// left, plus a small icon. The rope and weight rows appear only in PHYSICS mode, the
            /// wood and stone targets only in MASTER mode.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch)
            {
                Color darken = new Color((float)Color.Black.R, (float)Color.Black.G, (float)Color.Black.B, 0.5f);
                spriteBatch.Draw(FenroNia.Manager.Resources.pixel, Bounds, darken);
                if (Expanded)
                {
                    spriteBatch.Draw(Resources.Images["images/design/" + expandedImage], ButtonBounds, null, Color.White, rotation, imageOffset, SpriteEffects.None, 1f);
                    spriteBatch.Draw(FenroNia.Manager.Resources.pixel, Background, darken);

                    #region buttons
                    // The remaining count is clamped at 0 for display, and the same value labels
                    // both wall rows.
                    int remainder = Designer.MAXIMUM_WALLS - Designer.Blocks.Count;
                    Color disabled = Color.White;
                    if (remainder <= 0)
                    {
                        disabled = Color.DimGray;
                        remainder = 0;
                    }
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Metal Wall x" + remainder, new Vector2(MetalBounds.X + 22, MetalBounds.Y + 22), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Metal Wall x" + remainder, new Vector2(MetalBounds.X + 20, MetalBounds.Y + 20), disabled);
                    spriteBatch.Draw(Resources.Images["images/metalfronttile"], new Rectangle(MetalBounds.X + 100, MetalBounds.Y + 60, 25, 150), null, disabled, MathHelper.PiOver2, new Vector2(13, 13), SpriteEffects.None, 1f);

                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Wood Wall x" + remainder, new Vector2(WoodBounds.X + 22, WoodBounds.Y + 22), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Wood Wall x" + remainder, new Vector2(WoodBounds.X + 20, WoodBounds.Y + 20), disabled);
                    spriteBatch.Draw(Resources.Images["images/blockfronttile"], new Rectangle(WoodBounds.X + 100, WoodBounds.Y + 60, 25, 150), null, disabled, MathHelper.PiOver2, new Vector2(13, 13), SpriteEffects.None, 1f);

                    if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                    {
                        remainder = Designer.MAXIMUM_CHAINS - Designer.Ropes.Count;
                        disabled = Color.White;
                        if (remainder <= 0)
                        {
                            disabled = Color.DimGray;
                            remainder = 0;
                        }
                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Chain x" + remainder, new Vector2(RopeBounds.X + 22, RopeBounds.Y + 22), Color.Black);
                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Chain x" + remainder, new Vector2(RopeBounds.X + 20, RopeBounds.Y + 20), disabled);

                        int size = 40;
                        // Four rope tiles at 40-pixel steps (0, 40, 80 and 120) make up the chain
                        // icon.
                        for (int i = 0; i < 160; i += size)
                        {
                            spriteBatch.Draw(Resources.Images["images/rope"], new Rectangle(RopeBounds.X + 50 + i, RopeBounds.Y + 60, 25, size), null, disabled, MathHelper.PiOver2, new Vector2(13, 13), SpriteEffects.None, 1f);
                        }
                    }

                    remainder = Designer.MAXIMUM_TARGETS - Designer.Targets.Count;
                    disabled = Color.White;
                    if (remainder <= 0)
                    {
                        disabled = Color.DimGray;
                        remainder = 0;
                    }
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Target x" + remainder, new Vector2(TargetBounds.X + 22, TargetBounds.Y + 12), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Target x" + remainder, new Vector2(TargetBounds.X + 20, TargetBounds.Y + 10), disabled);


                    spriteBatch.Draw(Resources.Images["images/design/target"], new Rectangle(TargetBounds.X + 30, TargetBounds.Y + 50, 40, 40), null, disabled);

                    if (Globals.SelectedMode == VersionOfGame.MASTER)
                    {
                        spriteBatch.Draw(Resources.Images["images/design/woodtarget"], new Rectangle(TargetWoodBounds.X + 30, TargetWoodBounds.Y + 50, 40, 40), null, disabled);
                        spriteBatch.Draw(Resources.Images["images/design/stonetarget"], new Rectangle(TargetStoneBounds.X + 30, TargetStoneBounds.Y + 50, 40, 40), null, disabled);
                    }
                    else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                    {
                        remainder = Designer.MAXIMUM_WEIGHTS - Designer.Weights.Count;
                        disabled = Color.White;
                        if (remainder <= 0)
                        {
                            disabled = Color.DimGray;
                            remainder = 0;
                        }
                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Weight x" + remainder, new Vector2(WeightBounds.X + 22, WeightBounds.Y + 12), Color.Black);
                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Weight x" + remainder, new Vector2(WeightBounds.X + 20, WeightBounds.Y + 10), disabled);
                        spriteBatch.Draw(Resources.Images["images/weight"], new Rectangle(WeightBounds.X + 30, WeightBounds.Y + 50, 40, 40), null, disabled);
                    }

                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Star Setup", new Vector2(StarBounds.X + 22, StarBounds.Y + 12), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Star Setup", new Vector2(StarBounds.X + 20, StarBounds.Y + 10), Color.White);
                    spriteBatch.Draw(Resources.Images["images/staricon"], new Rectangle(StarBounds.X + 30, StarBounds.Y + 50, 40, 40), null, Color.White);
                    #endregion buttons
                }
                else
                {
                    spriteBatch.Draw(Resources.Images["images/design/" + unexpandedImage], ButtonBounds, null, Color.White, rotation, imageOffset, SpriteEffects.None, 1f);
                }
            }

            public enum RESULT
            {
                None,
                AddTarget,
                AddWood,
                AddMetal,
                AddRope,
                StarSetup,
                AddWoodTarget,
                AddStoneTarget,
                AddWeight
            }
        }

        /// <summary>
        /// Popup for the level's projectile counts and its optimal-throw Difficulty. Update lays
        /// out the star icons and add buttons from the list sizes, and HandleInput and Draw use
        /// those rectangles, so a change shows in the layout after the next Update.
        /// </summary>
        private class StarPanel
        {
            /// <summary>
            /// One small rectangle per laid-out star, rebuilt by every Update.
            /// </summary>
            public readonly List<Rectangle> AllBounds = new List<Rectangle>();
            public readonly List<DesignStar> BombStars = new List<DesignStar>();
            public Rectangle Bounds = new Rectangle(0, 80, 400, 400);

            public Rectangle DecreaseOptimal = new Rectangle(10, 120, 50, 50);
            /// <summary>
            /// Optimal throw count. The − button stops at 1, and the + button stops at the total
            /// number of stars.
            /// </summary>
            public int Difficulty = 1;

            public Rectangle IncreaseOptimal = new Rectangle(110, 120, 50, 50);
            public Rectangle NewBombBounds;
            public Rectangle NewNormalBounds;

            public Rectangle NewSplitBounds;
            public Rectangle RemoveBombBounds;
            public Rectangle RemoveNormalBounds;

            public Rectangle RemoveSplitBounds;
            public readonly List<DesignStar> SplitStars = new List<DesignStar>();
            public readonly List<DesignStar> Stars = new List<DesignStar>();
            public bool Visible = false;

            private MouseState pms;

            /// <summary>
            /// Starts with three normal stars.
            /// </summary>
            public StarPanel()
            {
                for (int i = 0; i < 3; i++)
                {
                    DesignStar star = new DesignStar();
                    star.Type = "normal";
                    Stars.Add(star);
                }
            }

            /// <summary>
            /// Works only while Visible. On a release edge inside Bounds it applies the first
            /// control hit, and a release outside Bounds closes the panel. Bomb and split controls
            /// need MASTER mode and are capped at 7 each, while normal stars have no cap; the
            /// method always returns false.
            /// </summary>
            public bool HandleInput(MouseState ms)
            {
                bool result = false;
                if (Visible)
                {
                    if (ms.LeftButton == ButtonState.Released && pms.LeftButton == ButtonState.Pressed)
                    {
                        if (Bounds.Contains(ms.X, ms.Y))
                        {
                            if (IncreaseOptimal.Contains(ms.X, ms.Y))
                            {
                                // Raising stops at the total count: with 3 normal stars and 1
                                // bomb, Difficulty can reach 4.
                                if (Difficulty < Stars.Count + BombStars.Count + SplitStars.Count)
                                {
                                    Difficulty++;
                                }
                            }
                            else if (DecreaseOptimal.Contains(ms.X, ms.Y))
                            {
                                if (Difficulty > 1)
                                {
                                    Difficulty--;
                                }
                            }
                            else if (NewNormalBounds.Contains(ms.X, ms.Y))
                            {
                                Globals.g_sounds.PlaySound("sfx/thud1");
                                DesignStar newStar = new DesignStar();
                                Stars.Add(newStar);
                            }
                            else if (RemoveNormalBounds.Contains(ms.X, ms.Y))
                            {
                                if (Stars.Count > 0)
                                {
                                    Globals.g_sounds.PlaySound("sfx/thud1");
                                    // Removal takes the first entry; entries in a list are saved
                                    // alike, so which one goes does not change what is saved.
                                    Stars.RemoveAt(0);
                                }
                            }
                            else if (NewBombBounds.Contains(ms.X, ms.Y) && Globals.SelectedMode == VersionOfGame.MASTER)
                            {
                                if (BombStars.Count < 7)
                                {
                                    Globals.g_sounds.PlaySound("sfx/thud1");
                                    DesignStar newBomb = new DesignStar();
                                    BombStars.Add(newBomb);
                                }
                            }
                            else if (RemoveBombBounds.Contains(ms.X, ms.Y) && Globals.SelectedMode == VersionOfGame.MASTER)
                            {
                                if (BombStars.Count > 0)
                                {
                                    Globals.g_sounds.PlaySound("sfx/thud1");
                                    BombStars.RemoveAt(0);
                                }
                            }
                            else if (NewSplitBounds.Contains(ms.X, ms.Y) && Globals.SelectedMode == VersionOfGame.MASTER)
                            {
                                if (SplitStars.Count < 7)
                                {
                                    Globals.g_sounds.PlaySound("sfx/thud1");
                                    DesignStar newSplit = new DesignStar();
                                    SplitStars.Add(newSplit);
                                }
                            }
                            else if (RemoveSplitBounds.Contains(ms.X, ms.Y) && Globals.SelectedMode == VersionOfGame.MASTER)
                            {
                                if (SplitStars.Count > 0)
                                {
                                    Globals.g_sounds.PlaySound("sfx/thud1");
                                    SplitStars.RemoveAt(0);
                                }
                            }
                        }
                        else
                        {
                            Visible = false;
                        }
                    }
                    pms = ms;
                }
                return result;
            }

            /// <summary>
            /// Positions the remove buttons at X 5, then each row's icons from X 50 in 40-pixel
            /// steps, with the add button after the last icon. Normal stars lay out at most 7:
            /// three stars sit at 50, 90 and 130 with the add button at 170, and seven or more put
            /// it at 330.
            /// </summary>
            public void Update()
            {
                //Set up the bounds boxes
                AllBounds.Clear();
                int xOffset = 10;
                RemoveNormalBounds = new Rectangle(xOffset - 5, 220, 100, 40);
                RemoveBombBounds = new Rectangle(xOffset - 5, 320, 100, 40);
                RemoveSplitBounds = new Rectangle(xOffset - 5, 420, 100, 40);

                xOffset = xOffset + 40;
                int idx = 0;
                foreach(DesignStar star in Stars)
                {
                    if(idx<7)
                    {
                        // Each entry sits 18 pixels above the previous one, starting from Y 450.
                        AllBounds.Add(new Rectangle(10, 450-(AllBounds.Count*18), 30, 12));
                        star.Bounds = new Rectangle(xOffset, 230, 30, 30);
                        xOffset = xOffset + 40;
                        idx++;
                    }
                }

                NewNormalBounds = new Rectangle(xOffset, 220, 100, 40);


                // Bomb and split rows have no 7 check here; HandleInput keeps each of them at 7 or
                // fewer.
                xOffset = 50;                
                foreach(DesignStar star in BombStars)
                {
                    AllBounds.Add(new Rectangle(10, 450-(AllBounds.Count*18), 30, 12));
                    star.Bounds = new Rectangle(xOffset, 330, 30, 30);
                    xOffset = xOffset + 40;
                }

                NewBombBounds = new Rectangle(xOffset, 320, 100, 40);                

                xOffset = 50;
                foreach (DesignStar star in SplitStars)
                {
                    AllBounds.Add(new Rectangle(10, 450 - (AllBounds.Count * 18), 30, 12));
                    star.Bounds = new Rectangle(xOffset, 430, 30, 30);
                    xOffset = xOffset + 40;
                }

                NewSplitBounds = new Rectangle(xOffset, 420, 100, 40);
            }

            /// <summary>
            /// When visible, draws the dark backing, the Difficulty with its + and − controls, up
            /// to 7 normal stars with their buttons, and, in MASTER mode, the bomb and split rows.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch)
            {
                if (Visible)
                {
                    Color darken = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, 0.5f);
                    darken = new Color((float)Color.Black.R, (float)Color.Black.G, (float)Color.Black.B, 0.5f);
                    spriteBatch.Draw(FenroNia.Manager.Resources.pixel, Bounds, darken);

                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Optimal Throws", new Vector2(12, 92), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Optimal Throws", new Vector2(10, 90), Color.White);
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Normal Stars (" + Stars.Count + ")", new Vector2(12, 192), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Normal Stars (" + Stars.Count + ")", new Vector2(10, 190), Color.White);
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja20"], Difficulty.ToString(), new Vector2(82, 127), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja20"], Difficulty.ToString(), new Vector2(80, 125), Color.Gold);
                    // the +,- buttons
                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "-", new Vector2(DecreaseOptimal.X + 22, DecreaseOptimal.Y + 2), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "-", new Vector2(DecreaseOptimal.X + 20, DecreaseOptimal.Y), Color.Red);
                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "+", new Vector2(IncreaseOptimal.X + 22, IncreaseOptimal.Y + 2), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "+", new Vector2(IncreaseOptimal.X + 20, IncreaseOptimal.Y), Color.LimeGreen);

                    int idx = 0;

                    foreach (DesignStar star in Stars)
                    {
                        // Only the first 7 normal stars are drawn, matching the 7 that Update lays
                        // out; the label still shows the full count.
                        if (idx < 7)
                        {
                            Color starColor = Color.White;
                            spriteBatch.Draw(Resources.Images["images/star"], star.Bounds, starColor);
                        }
                        idx++;
                    }
                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "-", new Vector2(RemoveNormalBounds.X + 22, RemoveNormalBounds.Y + 2), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "-", new Vector2(RemoveNormalBounds.X + 20, RemoveNormalBounds.Y), Color.Red);
                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "+", new Vector2(NewNormalBounds.X + 22, NewNormalBounds.Y + 2), Color.Black);
                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "+", new Vector2(NewNormalBounds.X + 20, NewNormalBounds.Y), Color.LimeGreen);

                    if (Globals.SelectedMode == VersionOfGame.MASTER)
                    {
                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Bomb Stars (" + BombStars.Count + ")", new Vector2(12, 292), Color.Black);
                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Bomb Stars (" + BombStars.Count + ")", new Vector2(10, 290), Color.White);
                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Split Stars (" + SplitStars.Count + ")", new Vector2(12, 392), Color.Black);
                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Split Stars (" + SplitStars.Count + ")", new Vector2(10, 390), Color.White);

                        foreach (DesignStar star in BombStars)
                        {
                            Color starColor = Color.White;
                            spriteBatch.Draw(Resources.Images["images/kunaibomb"], star.Bounds, starColor);
                        }
                        foreach (DesignStar star in SplitStars)
                        {
                            Color starColor = Color.White;
                            spriteBatch.Draw(Resources.Images["images/splitstar"], star.Bounds, starColor);
                        }

                        spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "-", new Vector2(RemoveBombBounds.X + 22, RemoveBombBounds.Y + 2), Color.Black);
                        spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "-", new Vector2(RemoveBombBounds.X + 20, RemoveBombBounds.Y), Color.Red);
                        spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "+", new Vector2(NewBombBounds.X + 22, NewBombBounds.Y + 2), Color.Black);
                        spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "+", new Vector2(NewBombBounds.X + 20, NewBombBounds.Y), Color.LimeGreen);

                        spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "-", new Vector2(RemoveSplitBounds.X + 22, RemoveSplitBounds.Y + 2), Color.Black);
                        spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "-", new Vector2(RemoveSplitBounds.X + 20, RemoveSplitBounds.Y), Color.Red);
                        spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "+", new Vector2(NewSplitBounds.X + 22, NewSplitBounds.Y + 2), Color.Black);
                        spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], "+", new Vector2(NewSplitBounds.X + 20, NewSplitBounds.Y), Color.LimeGreen);

                    }
                }
            }
        }
    }
}
