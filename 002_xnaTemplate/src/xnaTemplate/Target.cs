/*
 * Models a breakable target tied to a Farseer body, with optional back-and-forth motion, opacity
 * fading, destruction debris, smoke and a text popup. Update drives everything: it moves the body
 * and chooses a texture. It also breaks the target once physics has disabled the body, computes
 * screen bounds for the target and smoke, and advances the Shard list. Draw and DrawText only read
 * what Update stored. A target goes from alive, to animating while debris flies, to dead once
 * every shard has left the screen. Screen and world coordinates relate by 10 pixels per unit
 * around (400,240) with y flipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using FarseerPhysics.Dynamics.Joints;
using FenroNia;

namespace xnaTemplate
{
	public class Target
	{
		#region Members
		
		/// <summary>
		/// Angle is in degrees and sets the movement axis; Speed drives both movement and the fade
		/// rate; Range is in pixels and is divided by 10 to compare with world distance; Radius is
		/// in world units.
		/// </summary>
		public float Angle, Speed, Range, ShiftDistance, Radius;
		
		public int AnimationPhase = 0;

		public bool Alive = true, Fading = false;
		/// <summary>
		/// -1 while Opacity falls and 1 while it rises; Update flips it once Opacity passes -1 or
		/// 1.
		/// </summary>
		public int FadeDirection = -1; 
		public Rectangle Bounds = new Rectangle();
		/// <summary>
		/// Home position in screen pixels; Update converts it to world coordinates to place the
		/// body and to measure how far it has shifted.
		/// </summary>
		public Vector2 CenterPoint = new Vector2(0, 0);
		public FarseerPhysics.Dynamics.Body Physics;
		public Vector2 Origin = new Vector2(0, 0);

        /// <summary>
        /// Stays true until the first Update has positioned the body, so a moving target starts
        /// from home before any velocity is applied.
        /// </summary>
        private bool first_set = true;
		public bool IsOffScreen = false;

		public bool FontPosSet = false;

		public float Opacity = 1;
		public Vector2 FontPos = new Vector2(0, 0);
		/// <summary>
		/// Read in Update to pick between the two wood textures; 1 or less shows wood1.
		/// </summary>
		public int HitPoints = 1;

		/// <summary>
		/// Missiles stuck to this target; Update keeps each live one at the body position plus its
		/// StuckDirection.
		/// </summary>
		public List<xnaTemplate.Missile> StuckMissiles = new List<Missile>();

		public string TargetType = "NORMAL"; //default, reinforced
		public PowerUp Type = PowerUp.NONE;

		public bool Animating = false;

		public float ShiftDirection = 1;

		public string Text = "";
		public string pointFont = "fonts/LastNinja14";
		/// <summary>
		/// fontDisplayAt is -1 until Update positions the text, then holds Environment.TickCount;
		/// DrawText shows the text for fontDisplayDuration milliseconds after that.
		/// </summary>
		public long fontDisplayAt = -1, fontDisplayDuration = 1000;
		public int id = -1;
        public Color DrawColor = Color.White;
		#endregion

		/// <summary>
        /// Updates the enemy's movement, animation, and box.
        /// </summary>
		public void Update( float xOffset, float zoom )
        {
            if( Alive )
            {
				if( this.Fading )
				{
					// Opacity moves by Speed/100 per update and overshoots past -1 or 1 before
					// turning, so it is below zero for part of each cycle. Speed 5 steps by 0.05.
					float temp = Speed / 100;
					if( this.FadeDirection < 0 )
					{
						this.Opacity -= temp;
						if( this.Opacity < -1 )
							this.FadeDirection = 1;
					}
					else if( this.FadeDirection > 0 )
					{
						this.Opacity += temp;
						if( this.Opacity > 1 )
							this.FadeDirection = -1;
					}
				}

				foreach( Missile m in StuckMissiles )
				{
					if( m.Alive )
                    	m.Physics.Position = this.Physics.Position + m.StuckDirection;
				}

				// width and height stay 0 until the bounds block below, so the point passed to
				// BreakTarget is the body centre in unzoomed screen pixels.
				float width = 0, height = 0, diameter = Radius * 10;
				{
			        // Moving targets take this branch once first_set is cleared; targets with
			        // Range or Speed of 0 go to the else branch on every update.
			        if (Range > 0 && Speed > 0 && !first_set)
			        {
						Vector2 original = new Vector2( Physics.Position.X, Physics.Position.Y );
						float centerX = CenterPoint.X - diameter;
						float centerY = CenterPoint.Y - diameter;
						// Converts home to world units, subtracting diameter in pixels and adding
						// Radius, with an extra -8 on y. Example: CenterPoint (500,200) and Radius
						// 2 give diameter 20, x = 8+2 = 10 and y = 6-2-8 = -4.
						float x = ((centerX - 400) / 10) + (float)Radius;
                		float y = -((centerY - 240) / 10) - (float)Radius;
						y -= 8;
						Vector2 next = new Vector2( x, y );
                        float distance = Vector2.Distance(original, next);

						if( this.ShiftDirection > 0 )
						{
							// Direction flips whenever the body is more than Range/10 world units
							// from home, whichever way it is moving.
							if( distance > Range / 10 * 1 )
								this.ShiftDirection = -1;
						}
						else if( this.ShiftDirection < 0 )
							if( distance > Range / 10 * 1 )
								this.ShiftDirection = 1;
						
			            //Determine our velocity angle
                        double dangle = ( Angle ) * ( Math.PI / 180.0f);
                        // Rotates the unit y vector by Angle about z, so Angle 0 moves along world
                        // y, which is up on screen.
                        Vector2 direction = Vector2.Transform(Vector2.UnitY, Matrix.CreateRotationZ((float)dangle));

						// ShiftDirection reverses travel along the same axis; the velocity is set
						// directly on the body at a magnitude of Speed*2.5, replacing whatever the
						// simulation gave it.
						Vector2 velocity = direction * ShiftDirection * (Speed * 2.5f);

						Physics.LinearVelocity = velocity;
			        }
			        else
			        {
						float centerX = CenterPoint.X - diameter;
						float centerY = CenterPoint.Y - diameter; 
						// In PHYSICS mode the body stays wherever the simulation puts it; in other
						// modes, stationary targets are snapped back home on every update.
						if ( Globals.SelectedMode != VersionOfGame.PHYSICS )	//for physics mode, we never put it back
						{
							float x = ((centerX - 400) / 10) + (float)Radius;
                			float y = -((centerY - 240) / 10) - (float)Radius;
							y -= 8;
							Physics.Position = new Vector2( x,  y ); 
						}
						first_set = false;	
			        }	

					// Texture selection is skipped while animating, which keeps the last texture.
					// With PowerUp.NONE, an unlisted TargetType leaves currentImage as it was, and
					// the power-up cases leave DrawColor unchanged.
					if( !Animating )
				{
					switch( Type )
					{
						case PowerUp.NONE:
							switch( TargetType )
							{
								case "NORMAL":
									DrawColor = Color.Red;
									currentImage = Resources.Images[ "sprites/target/0" ];
									break;
								case "WOOD":
									DrawColor = Color.Brown;
									if( HitPoints <= 1 )
										currentImage = Resources.Images[ "sprites/target/wood1" ];
									else
										currentImage = Resources.Images[ "sprites/target/wood0" ];
									break;
								case "STONE":
									DrawColor = Color.DimGray;
									currentImage = Resources.Images[ "sprites/target/stone0" ];
									break;
							}
							break;
						case PowerUp.FAST:
							currentImage = Resources.Images[ "sprites/target/speed0" ];
							break;
						case PowerUp.SPREAD:
							currentImage = Resources.Images[ "sprites/target/split0" ];
							break;
					}
				}

				// The target dies here once the last shard has been removed, which happens as
				// shards fall past the bottom of the screen.
				if( Animating && BreakShards.Count <= 0 )
				{
					Animating = false;
					Alive = false;
				}

                // A disabled body is the signal to break the target; Animating then prevents a
                // second break.
                if (!Physics.Enabled && !Animating && Alive)
                {
                    float x = Physics.Position.X * 10 + 400 - (float)width / 2;
                    float y = -(Physics.Position.Y * 10) + 240 - (float)(height) / 2;
                    BreakTarget( new Vector2( x, y ) , Radius );
                }


					{
                		//Adjust our bounds to the new position
                		float x = 0;
                		float y = 0; 

						if( !Animating && Globals.SelectedMode == VersionOfGame.PHYSICS )
                		{
							// Below world y -30 the target counts as off screen, but only in
							// PHYSICS mode and while it is not breaking apart.
							if( Physics.Position.Y < -30)
								IsOffScreen = true;
                		}

						// Pixel size before zoom is diameter times 10.5 wide and 11.9175 high, so
						// Radius 2 gives 210 by about 238 pixels.
						width = diameter * 2 * 5.25f;
						height = diameter * 2 * 5.95875f;

                		x = Physics.Position.X * 10 + 400 - width / 2;
                		y = -(Physics.Position.Y * 10) + 240 - height / 2;

						Gameplay.ApplyZoom( ref x, ref y, zoom );
						
						width = width * zoom;
						height = height * zoom;

                		// Integer division truncates the origin when the texture size is odd.
                		Origin = new Vector2(currentImage.Width / 2, currentImage.Height / 2);
						{
	            			Vector2 mPosition = new Vector2(x, y);
							{
		                		float scaleX = (width * 10) / currentImage.Width;
		                		float scaleY = (height * 10) / currentImage.Height;
								Vector2 scaledDim = new Vector2( currentImage.Width*scaleX, currentImage.Height*scaleY );

								// percent*scaledDim equals Origin again, so drawTo is the zoomed
								// top-left; adding half the size gives the centre, which matches
								// drawing with Origin at the texture centre.
								Vector2 percent = Origin / scaledDim;
								Vector2 change  = percent * scaledDim;
	            				Vector2 drawTo = (mPosition + Origin) - change;
								x = drawTo.X + width / 2;
								y = drawTo.Y + height / 2;

		                		Bounds.X = (int)x + (int)xOffset;
		                		Bounds.Y = (int)y;
		                		Bounds.Height = (int)height;
		                		Bounds.Width = (int)width;

								// smokeImage is set by BreakTarget; after that, each update grows
								// the smoke by 0.05 scale and fades it by 0.025, so it stops
								// drawing after about 40 updates.
								if( smokeImage != null )
								{
									float tempScale = 0.75f;
	            					width = diameter * tempScale * 5.25f * smokeScale;
	            					height = diameter * tempScale * 5.95875f * smokeScale;

									smokeScale += .05f;

                					x = Physics.Position.X * 10 + 400 - width / 2;
                					y = -(Physics.Position.Y * 10) + 240 - height / 2;

									Gameplay.ApplyZoom( ref x, ref y, zoom );
						
									width = width * zoom;
									height = height * zoom;

									SpriteConfig config = Utilities.SetSpriteParameters( smokeImage, new Vector2( x, y ), height, width, new Vector2( xOffset, 0 ) );
									SmokeOrigin = config.Origin;
									SmokeBounds = config.Bounds;

									smokeColor = new Color( 255, 255, 255, smokeOpacity );
									smokeOpacity -= .025f;

									if( smokeOpacity <= 0 )
										drawSmoke = false;
									else
										drawSmoke = true;
								}
	            				// The text is anchored once, at the bounds point less half the
	            				// measured string plus 10 pixels, and its display timer starts at
	            				// the same moment.
	            				if ( Text != "" && Globals.SelectedMode != VersionOfGame.PHYSICS )
	            				{
	            					if( FontPosSet == false )
	            					{
		            					Vector2 center = Resources.Fonts[pointFont].MeasureString(Text);
			            				{
				            				x = this.Bounds.X - center.X / 2;
				            				y = this.Bounds.Y - center.Y / 2;
				            				FontPos = new Vector2(x + 10, y + 10);
									    	FontPosSet = true;

						    				//Time to display it
						    				fontDisplayAt = Environment.TickCount;

				            			}
				            		}
			            		}
							}
						}
					}
                }
            }
			else
				Animating = false;
            // Shards advance even after the target is dead; iterating backwards lets RemoveAt drop
            // finished shards without skipping any.
            for (int i = BreakShards.Count - 1; i >= 0; i--)
            {
                BreakShards[i].Update(zoom);

                if (!BreakShards[i].isAlive)
                    BreakShards.RemoveAt(i);
            }
		}

		public Texture2D currentImage;

		private bool drawSmoke = false;
		private Rectangle SmokeBounds = new Rectangle();
		private Vector2 SmokeOrigin = new Vector2(0, 0);
		/// <summary>
		/// Starts at half size and grows by 0.05 per update after destruction.
		/// </summary>
		private float smokeScale = 0.5f;
		private float smokeOpacity = 1;
		public Texture2D smokeImage;
		private float smokeAngle = 0;
		private Color smokeColor = Color.White;

		#region Destruction

		public List<Shard> BreakShards = new List<Shard>();

        //A debris piece, which can be variably sized and colored
        public class Shard
        {
	        readonly Texture2D image = Resources.Images[ "sprites/target/shard" ];
            readonly Color color;
            Vector2 position;
            public Rectangle Bounds = new Rectangle();
            public float height = 1;
            public float width = 1;
            public float Angle;
            public Vector2 Origin = new Vector2( 0, 0 );
            public bool isAlive;
            public float Rotation = 0.1f;
            /// <summary>
            /// Added to the velocity each update; a positive y pulls shards down the screen.
            /// </summary>
            public Vector2 _gravity = new Vector2( 0, 0.25f );
            Vector2 currentVelocity;

            public Shard(  Vector2 _position, Color _color, float _height, float _width, Vector2 direction, float velocity )
            {
                height = _height;
                width = _width;

                color = _color;
                position = _position;
                currentVelocity = direction * velocity;
                isAlive = true;
                // A random spin per update from -1.5 to 1.4 radians: Next(0,30) gives 0 to 29,
                // minus 15, then divided by 10.
                Rotation = ((float)Gameplay.rnd.Next(0, 30) - 15) / 10;
            }

            public void Update( float zoom )
            {
				float x = 0;
				float y = 0;
				float height2 = 0;
				float width2 = 0;

				x = position.X;
				y = position.Y;

				Gameplay.ApplyZoom( ref x, ref y, zoom );
						
				// position is in unzoomed screen pixels; the size is scaled by 10 and by zoom,
				// like the other sprites.
				height2 = height * 10 * zoom;
				width2 = width * 10 * zoom;

                Origin = new Vector2(Resources.Images["images/blockfronttile"].Width / 2f, Resources.Images["images/blockfronttile"].Height / 2f);
				{
	            	Vector2 mPosition = new Vector2( x, y );
					{
                		float scaleX = width2 / Resources.Images["images/blockfronttile"].Width;
                		float scaleY = height2 / Resources.Images["images/blockfronttile"].Height;
						Vector2 scaledDim = new Vector2( Resources.Images["images/blockfronttile"].Width*scaleX, Resources.Images["images/blockfronttile"].Height*scaleY );
						// As in Target.Update, percent*scaledDim cancels Origin, so Bounds lands
						// at the zoomed position plus half the size.
						Vector2 percent = Origin / scaledDim;
						Vector2 change  = percent * scaledDim;
						{
	            			Vector2 drawTo = (mPosition + Origin) - change;
							x = drawTo.X + width2 / 2;
							y = drawTo.Y + height2 / 2;

		                		Bounds.X = (int)x;
		                		Bounds.Y = (int)y;
		                		Bounds.Height = (int)height2;
		                		Bounds.Width = (int)width2;
						}
					}
				}

                // Bounds were computed from the position before this move, so the drawn shard lags
                // its motion by one update.
                position += currentVelocity;
                currentVelocity += _gravity;

                Angle += Rotation;

                // Past screen y 490 the shard dies, and Target.Update removes it.
                if (position.Y > 490)
                    isAlive = false;
            }

			public void Draw( SpriteBatch spriteBatch )
			{
                spriteBatch.Draw(image, Bounds, null, color, Angle, Origin, SpriteEffects.None, 1);
			}
        }
        #endregion
		/// <summary>
		/// Puts the target into its animating state, starts the smoke, and spawns 15 shards spread
		/// around a circle.
		/// </summary>
		private void BreakTarget(Vector2 position, float targetSize)
        {
            //Generate chunks of debris for a destroyed enemy
            this.Animating = true;
            int numChunks = 15;
            List<Color> possibilities = new List<Color>();
			switch( this.TargetType )
			{
				case "WOOD":
					possibilities.Add( Color.SandyBrown );
					possibilities.Add( Color.Brown );
 		           	break;
				case "STONE":
					possibilities.Add( Color.Gray );
					possibilities.Add( Color.Black );
					break;
				default:
					possibilities.Add( Color.Red );
					possibilities.Add( Color.White );
 		           	break;
			}

			smokeImage = Resources.Images[ "sprites/bomb/smoke" ];
			smokeAngle = MathHelper.ToRadians( (float)Gameplay.rnd.Next( 0, 360 ) ); 

            // Shards are 2π/15 radians apart, and each gets a random extra angle from -2.5 to 2.4
            // radians, so the spread is uneven.
            float radian = (float)(2 * Math.PI) / numChunks;
            float targetAngle = 0;
            for (int i = 0; i < numChunks; i++)
            {
                int colorIndex = Gameplay.rnd.Next(0, possibilities.Count);

                float power = ((float)Gameplay.rnd.Next(0, 50) - 25) / 10;
                // GetDirection maps angle 0 to (0,1), straight down on screen, and increasing
                // angles turn toward +x.
                Vector2 direction = GetDirection(targetAngle + power);
                // Each shard is targetSize tall and half as wide, and starts at 5 pixels per
                // update.
                Shard shard = new Shard(position, possibilities[colorIndex], targetSize, targetSize / 2, direction, 5f);
                this.BreakShards.Add(shard);
                targetAngle += radian;
            }
        }

		public Vector2 GetDirection( float angle )
		{
			// Sine and cosine already give a unit vector; Normalize keeps it at unit length.
			float x = (float) Math.Sin( (double) angle );
			float y = (float) Math.Cos( (double) angle );

			return Vector2.Normalize( new Vector2( x, y ) );
		}

		#region Drawing
        /// <summary>
        /// Draws the enemy and any exploding debris/smoke.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // The target itself is hidden while it breaks; the smoke and shards below still draw.
            if (Alive && !Animating)
            {
				if( this.currentImage != null )
				{
					// White tinted by Opacity, so the fade in Update changes this alpha.
					Color color = new Color(Color.White.R, Color.White.G, Color.White.B, Opacity );
					switch( this.TargetType )
					{
						case "WOOD":
							if( Animating )
                    			spriteBatch.Draw(this.currentImage, this.Bounds, null, Color.Brown, -this.Physics.Rotation, this.Origin, SpriteEffects.None, 1);
							else
                    			spriteBatch.Draw(this.currentImage, this.Bounds, null, color, -this.Physics.Rotation, this.Origin, SpriteEffects.None, 1);
 		                   	break;
						case "STONE":
							if( Animating )
                    			spriteBatch.Draw(this.currentImage, this.Bounds, null, Color.Gray, -this.Physics.Rotation, this.Origin, SpriteEffects.None, 1);
							else
                    			spriteBatch.Draw(this.currentImage, this.Bounds, null, color, -this.Physics.Rotation, this.Origin, SpriteEffects.None, 1);
                    		break;
						default:
							if( Animating )
                    			spriteBatch.Draw(this.currentImage, this.Bounds, null, Color.Red, -this.Physics.Rotation, this.Origin, SpriteEffects.None, 1);
							else
                    			spriteBatch.Draw(this.currentImage, this.Bounds, null, new Color((float)Color.White.R,(float)Color.White.G,(float)Color.White.B, Opacity ) , -this.Physics.Rotation, this.Origin, SpriteEffects.None, 1);
 		                   	break;
					}
				}
			}

			if( drawSmoke )
				spriteBatch.Draw( smokeImage, SmokeBounds, null, smokeColor, smokeAngle, SmokeOrigin, SpriteEffects.None, 1 );

			for (int i = BreakShards.Count - 1; i >= 0; i--)
				BreakShards[i].Draw( spriteBatch );
		}

		public void DrawText( SpriteBatch spriteBatch )
		{
            // The text appears only during the break animation, within fontDisplayDuration
            // milliseconds of being positioned, and only when the game screen's LevelIDX is -999.
            if (Alive && Text != "" && Globals.scrGame.LevelIDX == -999 && FontPosSet && Animating && Environment.TickCount - fontDisplayAt < fontDisplayDuration )
			{
    	    	// A black copy offset by 2 pixels is drawn first as a drop shadow, then the gold
    	    	// text on top.
    	    	spriteBatch.DrawString( Resources.Fonts[pointFont], Text, this.FontPos + new Vector2(2,2) , Color.Black);
    	    	spriteBatch.DrawString( Resources.Fonts[pointFont], Text, this.FontPos, Color.Gold);
			}
		}
		#endregion
    }
}
