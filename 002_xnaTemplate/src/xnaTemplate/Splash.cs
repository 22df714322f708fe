using FenroNia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;

namespace xnaTemplate
{
	/// <summary>
	/// Splash screen driven by UpdateSplash being called each frame: fade in, hold, fade out, swap
	/// image, fade in, hold, then set DoneDisplaying.
	/// </summary>
	public class Splash : Form
	{

		private const float sm_timeOut_fade_in = 500.0f;				// in milliseconds
		private const float sm_timeOut_fade_out = 500.0f;				// in milliseconds
		/// <summary>
		/// Length of each hold stage; together with the fades the whole sequence lasts about 500 +
		/// 2500 + 500 + 500 + 2500 = 6500 ms.
		/// </summary>
		private const float sm_time_for_pressed = 2500.0f;				// in milliseconds

		public Int64 DisplayStart;
		public bool DoneDisplaying = false;
		private int stage = 0; //each one is a stage of the splash where it's fading in, out, holding etc.
		//stage 0 = fade in
		//stage 1 = hold
		//stage 2 = fade out
		//stage 3 = fade in
		//stage 4 = hold
		//stage 5 = doneDisplaying

		private DateTime refDate;

		public Splash()
			: base()
		{

			this.InitializeComponents();

		}

		public void InitializeComponents()
		{

			//set initial variables that don't require other classes
			this.Opacity = 0;

			this.BorderThickness = 0;
			this.BorderColor = Color.Silver; //this is a special color!
			this.Backcolor = Color.Black; //if alpha = 0, backcolor is off.

			//full screen size
			this.Location = new Point(0, 0);
			this.FormStyle = FormStyle.None;
			this.Size = new Size(480, 800);

			this.OnVisible += new Form.OnVisibleHandler(Splash_OnVisible);

		}


		private void Splash_OnVisible(Form sender)
		{

			this.DisplayStart = Environment.TickCount;
			// refDate is the start time of the current stage; every stage change resets it, so
			// each stage measures only its own elapsed time.
			this.refDate = DateTime.Now;

		}

		public void UpdateSplash()
		{
			// Once DoneDisplaying is set, further calls do nothing, so it is fine for the caller
			// to keep calling.
			if (this.DoneDisplaying == false)
			{
				switch (this.stage)
				{
					case 0:
						{

							// Elapsed time divided by the fade time gives 0 to 1, for example 250
							// ms gives 0.5. Nothing caps it at 1, so a late frame can set a value
							// a little above 1.
							float opac = (float)(DateTime.Now.Subtract(this.refDate).TotalMilliseconds / sm_timeOut_fade_in);
							this.Opacity = opac;

							if (opac >= 1)
							{
								this.stage++;
								this.refDate = DateTime.Now;
							}

							break;
						}

					case 1:
						{
							//holding stage
							TimeSpan span = DateTime.Now.Subtract(this.refDate);
							if (span.TotalMilliseconds > sm_time_for_pressed)
							{
								this.refDate = DateTime.Now;
								this.stage++;
							}

							break;
						}


					case 2:
						{

							// Counts down from 1 to 0; the clamp stops it going negative when a
							// frame arrives late.
							float opac = 1 - (float)(DateTime.Now.Subtract(this.refDate).TotalMilliseconds / sm_timeOut_fade_out);
							if (opac < 0)
								opac = 0;

							this.Opacity = opac;

							if (opac <= 0)
							{

								//change background image
								try
								{
									// The image is swapped while the form is fully transparent, so
									// the change cannot be seen. If the lookup fails, the old
									// image is kept and the sequence still moves on.
									this.BackgroundImage = Resources.Images["images/splash"];
								}
								catch
								{
								}

								this.stage++;
								this.refDate = DateTime.Now;
							}


							break;
						}



					case 3:
						{

							float opac = (float)(DateTime.Now.Subtract(this.refDate).TotalMilliseconds / sm_timeOut_fade_in);
							this.Opacity = opac;

							if (opac >= 1)
							{
								this.stage++;
								this.refDate = DateTime.Now;
							}

							break;
						}

					case 4:
						{
							//holding stage
							TimeSpan span = DateTime.Now.Subtract(this.refDate);
							if (span.TotalMilliseconds > sm_time_for_pressed)
							{
								this.refDate = DateTime.Now;
								this.stage++;
							}

							break;
						}

					// Takes one extra call after the final hold, so DoneDisplaying becomes true
					// one frame after stage 4 ends.
					case 5:
						{
							this.DoneDisplaying = true;
							break;
						}
				}
			}
		}

	} //end class
} //end namespace
