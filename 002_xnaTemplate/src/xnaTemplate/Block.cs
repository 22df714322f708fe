/*
 * Keeps a physics-driven block's screen rectangles in step with its Farseer body and draws it.
 * Update converts the body's world centre to screen pixels at 10 pixels per world unit, around the
 * point (400,240) with y flipped. It then applies zoom and the horizontal scroll offset, and
 * stores bounds and origins for the body, a shadow and two end caps. Draw and DrawShadow only
 * render those stored values, so Update must run first each frame. Textures are picked from the
 * Type string and the Dynamic flag. Once the body is disabled, Update marks the stuck missiles
 * that are not exploding as dead, a single time.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using FarseerPhysics.Dynamics.Joints;
using FenroNia;

namespace xnaTemplate
{
	public class Block
	{
		/// <summary>
		/// Size in world units; the screen size in pixels is ten times these values, before zoom.
		/// </summary>
		public float Width, Height;
        public FarseerPhysics.Dynamics.Body Physics;
		public Vector2 Origin = new Vector2(0,0);
		public Rectangle Bounds = new Rectangle();
		public Vector2 ShadowOrigin = new Vector2();
		public Rectangle ShadowBounds = new Rectangle();
		public Rectangle TopCap = new Rectangle( );
		public Vector2 TopOrigin = new Vector2(0,0);
		public Rectangle BotCap = new Rectangle( );
		public Vector2 BotOrigin = new Vector2(0,0);
		/// <summary>
		/// Missiles lodged in this block; on the first update after the body is disabled, Update
		/// sets Alive to false on each one that is not exploding.
		/// </summary>
		public List<Missile> StuckMissiles = new List<Missile>();

		public Color capColor = Color.White;
		public Color blockColor = Color.White;
		/// <summary>
		/// Guards the one-time missile cleanup in Update's disabled branch; once cleared it stays
		/// false.
		/// </summary>
		public bool FirstDisabled = true;

        /// <summary>
        /// Copy of the body's rotation in radians, taken in Update; drawing passes it negated
        /// because screen y runs downward while world y runs up.
        /// </summary>
        public float renderRotation;
		public string Type = "";

		public Texture2D capImage;
		public bool Dynamic = false;
		
		public void Update( float xOffset, float zoom )
        {
            if( Physics.Enabled )
            {
                //Adjust our bounds to the new position
                if( Dynamic )
                {
                	// The cap texture is chosen before its size is read for BotOrigin and
                	// TopOrigin below; reading the origins first would dereference a null texture
                	// on the first update.
                	if( this.Type == "METAL" )
                		this.capImage = Resources.Images[ "images/unlockmetaltop" ];
                	else
                		this.capImage = Resources.Images[ "images/unlockblocktop" ];
                }
                else
                {
                	if( this.Type == "METAL" )
                		this.capImage = Resources.Images[ "images/metaltop" ];
                	else
                		this.capImage = Resources.Images[ "images/blocktop" ]; 
                }

                float x = 0;
                float y = 0; 
                
                // World to screen: 10 pixels per unit, shifted to (400,240), y negated, then half
                // the pixel size subtracted to reach the top-left. Example: centre (2,3), Width 4
                // and Height 8 give x = 20+400-20 = 400 and y = -30+240-40 = 170.
                x = Physics.WorldCenter.X * 10 + 400 - this.Width * 10/ 2;
                y = -(Physics.WorldCenter.Y * 10) + 240 - this.Height * 10 / 2;
				Gameplay.ApplyZoom( ref x, ref y, zoom );
				// Height is passed before Width here, and both sizes are scaled by zoom after the
				// position has been zoomed.
				SpriteConfig config = Utilities.SetSpriteParameters( Resources.Images[ "images/blockfronttile" ], new Vector2( x, y ), Height*10*zoom, Width*10*zoom, new Vector2( xOffset, 0 ) );
				Origin = config.Origin;
				Bounds = config.Bounds;

                // Recomputed because ApplyZoom rewrote x and y through ref.
                x = Physics.WorldCenter.X * 10 + 400 - this.Width * 10/ 2;
                y = -(Physics.WorldCenter.Y * 10) + 240 - this.Height * 10 / 2;

				// Shifts the shadow 1.5 pixels left and down before zoom.
				x -= 1.5f;
				y += 1.5f;
				Gameplay.ApplyZoom( ref x, ref y, zoom );
				config = Utilities.SetSpriteParameters( Resources.Images[ "images/shadow" ], new Vector2( x, y ), Height*10*zoom, Width*10*zoom, new Vector2( xOffset, 0 ) );
				ShadowOrigin = config.Origin;
				ShadowBounds = config.Bounds;

                this.renderRotation = this.Physics.Rotation;

				//add caps
				float capOffset = 12; //half the size of the cap (*10 because we're using the game's units of measurement)
				float centerPointX = Physics.WorldCenter.X * 10 + 400;
				float centerPointY = -(Physics.WorldCenter.Y * 10) + 240;
				// Distance from the block centre to each cap centre: half the block's pixel height
				// less 12. A Height of 8 puts the caps 28 pixels from the centre.
				float length = Height * 10 / 2 - capOffset;

				BotOrigin = new Vector2(capImage.Width / 2f, capImage.Height / 2f);

				// At rotation 0, cos(pi/2) is 0 and sin(pi/2) is 1, so this cap sits straight
				// below the centre on screen; rotation swings it around the centre.
				x = centerPointX + length * (float)Math.Cos( (Math.PI / 2) - renderRotation );
				y = centerPointY + length * (float)Math.Sin( (Math.PI / 2) - renderRotation );

				Gameplay.ApplyZoom( ref x, ref y, zoom );

                BotCap.X = (int)x + (int)xOffset;
                BotCap.Y = (int)y;
                BotCap.Height = (int)(25 * zoom);
                BotCap.Width = (int)(25 * zoom);

				centerPointX = Physics.WorldCenter.X * 10 + 400;
				centerPointY = -(Physics.WorldCenter.Y * 10) + 240;
				// The negated length puts this cap at the opposite end, above the centre at
				// rotation 0.
				length = -(Height * 10 / 2 - capOffset);

				TopOrigin = new Vector2(capImage.Width / 2f, capImage.Height / 2f);

				x = centerPointX + length * (float)Math.Cos( (Math.PI / 2) - renderRotation );
				y = centerPointY + length * (float)Math.Sin( (Math.PI / 2) - renderRotation );

				Gameplay.ApplyZoom( ref x, ref y, zoom );

                TopCap.X = (int)x + (int)xOffset;
                TopCap.Y = (int)y;
                TopCap.Height = (int)(25 * zoom);
                TopCap.Width = (int)(25 * zoom);
			}
			else
			{
				// Runs once after the body is disabled; exploding missiles are left to finish.
				if( FirstDisabled )
				{
					foreach( Missile m in this.StuckMissiles )
					{
						if( !m.Exploding )
							m.Alive = false;
					}
					FirstDisabled = false;
				}
			}
		}

		public void DrawShadow( SpriteBatch spriteBatch )
		{
            //If it's still in the game, draw it
            if (Physics.Enabled)
            {
				// White at half alpha, so the shadow is translucent.
				Color color = new Color(Color.White.R, Color.White.G, Color.White.B, .5f );

                spriteBatch.Draw(Resources.Images[ "images/shadow" ], this.ShadowBounds, null, color, -this.renderRotation, this.ShadowOrigin, SpriteEffects.None, 1);
            }
		}

		public void Draw( SpriteBatch spriteBatch )
		{
            //If it's still in the game, draw it
            if ( Physics.Enabled && capImage != null )
            {
            	// The body texture follows the same Dynamic and Type rules as capImage in Update.
            	string buildImg = "";
        	    if (Dynamic)
        	    {
					if( this.Type == "METAL" )
	                	buildImg = "images/unlockmetal";
					else
	                	buildImg = "images/unlockblock";
				}
				else
				{
					if( this.Type == "METAL" )
						buildImg = "images/metalfronttile";
					else
						buildImg = "images/blockfronttile";
				}

				if( this.Type == "METAL" )
				{
                	spriteBatch.Draw(Resources.Images[ buildImg ], this.Bounds, null, Color.White, -this.renderRotation, this.Origin, SpriteEffects.None, 1);
                	spriteBatch.Draw(capImage, this.TopCap, null, Color.White, -this.renderRotation, this.TopOrigin, SpriteEffects.None, 1);
                	spriteBatch.Draw(capImage, this.BotCap, null, Color.White, -this.renderRotation, this.BotOrigin, SpriteEffects.None, 1);
				}
				else
				{
                	spriteBatch.Draw(Resources.Images[ buildImg ], this.Bounds, null, Color.White, -this.renderRotation, this.Origin, SpriteEffects.None, 1);
                	spriteBatch.Draw(capImage, this.TopCap, null, Color.White, -this.renderRotation, this.TopOrigin, SpriteEffects.None, 1);
                	spriteBatch.Draw(capImage, this.BotCap, null, Color.White, -this.renderRotation, this.BotOrigin, SpriteEffects.None, 1);
				}
			}
		}
	}
}
