/*
 * Shows a full-screen tutorial that pages through four images with previous and next arrows. The
 * page is tracked in idx, from 0 to 3, and update_img maps it to an image. PromptType must be set
 * before the form is shown, because it changes the flow. "SHINTOPREGAME" opens on the fourth image
 * and Next starts the game at once. "PREGAME" starts the game as soon as the fourth page is
 * reached. "HELP" returns to the main form after the last page, and any other value starts the
 * game. While the tutorial is visible the main form is disabled, and hiding it re-enables the main
 * form and resets the page.
 */
using FenroNia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Resources;
using System.IO.IsolatedStorage;

namespace xnaTemplate
{
	public class Tutorial : Form
	{
		private Button cmdPrev, cmdNext;
		private PictureBox pbTut;

		/// <summary>
		/// The current page, kept between 0 and 3 by the guards in the two click handlers.
		/// </summary>
		private int idx = 0;

		public String PromptType = "";

        private Label lblEmail;

		public Tutorial()
			: base()
		{
			this.InitializeComponents();
		}

		public void InitializeComponents()
		{
			//declare initial variables and class stuff

			this.cmdPrev = new Button();
			this.cmdPrev.Location = new Point(50, 390);
			this.cmdPrev.Size = new Size(70, 70);

			this.cmdPrev.UpImage = Resources.Images["images/button_continue_up"];
			this.cmdPrev.PressedImage = Resources.Images["images/button_continue_down"];
			// Uses the same images as cmdNext, drawn flipped horizontally.
			this.cmdPrev.FlipHoriz = true;
			// Starts hidden and disabled because the first page has no previous page.
			this.cmdPrev.Enabled = false;
			this.cmdPrev.Visible = false;

			this.cmdPrev.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdPrev_LeftClicked);

			this.cmdNext = new Button();
			this.cmdNext.Location = new Point(690, 390);
			this.cmdNext.Size = new Size(70, 70);

			this.cmdNext.UpImage = Resources.Images["images/button_continue_up"];
			this.cmdNext.PressedImage = Resources.Images["images/button_continue_down"];

			this.cmdNext.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdNext_LeftClicked);

			this.pbTut = new PictureBox();
			this.pbTut.Location = new Point(0, 0);
			this.pbTut.Size = new Size(480, 800);

			this.pbTut.BackgroundImage = Resources.Images["images/tut1"];

            this.lblEmail = new Label();
            this.lblEmail.Font = Resources.Fonts["fonts/LastNinja10"];
            this.lblEmail.Text = "support@studio.example";

            this.lblEmail.Forecolor = Color.Silver;
            this.lblEmail.DropShadow = true;
            this.lblEmail.BorderThickness = 0;
            this.lblEmail.HorizontalAlignment = HorizontalAlignment.Left;

            this.lblEmail.Location = new Point(250, 460);

            this.AddControl(this.pbTut);
           
			this.AddControl(this.cmdPrev);
			this.AddControl(this.cmdNext);

			this.BackgroundImage = Resources.Images["images/game_wood"];
			this.BorderThickness = 0;
			this.BorderColor = Color.Silver; //this is a special color!
			this.Backcolor = Color.Black; //if alpha = 0, backcolor is off.

			//full screen size
			this.Location = new Point(0, 0);
			this.FormStyle = FormStyle.None;
			this.Size = new Size(480, 800);

            this.AddControl(lblEmail); 

			this.OnVisible += new Form.OnVisibleHandler(Tutorial_OnVisible);
			this.OnHidden += new Form.OnHiddenHandler(Tutorial_OnHidden);

		}

		/// <summary>
		/// Every exit path calls Hide, so this handler re-enables the main form and resets the
		/// tutorial to page 0 for the next showing.
		/// </summary>
		private void Tutorial_OnHidden(Form sender)
		{
			Globals.frmMain.Enabled = true;
			this.idx = 0;
			this.pbTut.BackgroundImage = Resources.Images["images/tut1"];
		}

		private void Tutorial_OnVisible(Form sender)
		{
			this.cmdPrev.Visible = false;

			Globals.frmMain.Enabled = false;

			// The comparisons are exact strings. For any other value the image stays as OnHidden
			// or construction left it, which is tut1.
			if (this.PromptType == "SHINTOPREGAME")
			{
				this.pbTut.BackgroundImage = Resources.Images["images/tut4"];
			}
			else if (this.PromptType == "PREGAME")
			{
				this.pbTut.BackgroundImage = Resources.Images["images/tut1"];
			}

		}


		private void cmdNext_LeftClicked(FenroNia.Control sender)
		{
            Globals.g_sounds.GamePlayPlaying = false;

			Manager.Input.Handled = true;

			Globals.g_sounds.PlaySound("sfx/thud1");

			// This mode skips paging entirely and goes straight to the game.
			if (this.PromptType == "SHINTOPREGAME")
			{
				this.Hide();
                Globals.scrGame.StartGame(0, false);
                Globals.scrGame.Show(); 

                return;
			}

			// For example, with idx at 2 the click moves it to 3, and update_img then handles the
			// last page.
			if (this.idx < 3)
			{
				this.cmdPrev.Enabled = true;
				this.cmdPrev.Visible = true;


				Globals.g_sounds.PlaySound("sfx/thud1");
				this.idx++;

				this.update_img();

				return;
			}
			else if (this.PromptType == "HELP") //from the help link
			{
				this.Hide();
				Globals.frmMain.Show();
			}
			else
			{
                this.Hide();
                Globals.scrGame.StartGame(0, false);
                Globals.scrGame.Show(); 
			}
		}

		private void cmdPrev_LeftClicked(FenroNia.Control sender)
		{
            Globals.g_sounds.GamePlayPlaying = false;

			Manager.Input.Handled = true;

			Globals.g_sounds.PlaySound("sfx/thud1");

			// cmdNext is made visible and enabled again whenever the user steps back.
			this.cmdNext.Enabled = true;
			this.cmdNext.Visible = true;

			// The guard stops idx from going below 0.
			if (idx > 0)
			{
				Globals.g_sounds.PlaySound("sfx/thud1");
				this.idx--;

				this.update_img();
			}
		}

		private void update_img()
		{
			// At page 0 the previous arrow is hidden again.
			if (idx == 0)
			{
				this.cmdPrev.Enabled = false;
				this.cmdPrev.Visible = false;

				this.pbTut.BackgroundImage = Resources.Images["images/tut1"];
			}
			else if (idx == 1)
			{
				this.pbTut.BackgroundImage = Resources.Images["images/tut2"];
			}
			else if (idx == 2)
			{
				this.pbTut.BackgroundImage = Resources.Images["images/tut3"];
			}
			else if (idx == 3)
			{
				// In "PREGAME" mode, reaching the fourth page ends the tutorial instead of showing
				// tut4.
				if (this.PromptType == "PREGAME")
				{
					this.Hide();

                    Globals.scrGame.StartGame(0, false);
                    Globals.scrGame.Show(); 
				}
				else
				{
					this.pbTut.BackgroundImage = Resources.Images["images/tut4"];
				}
			}


		}


	} //end class
} //end namespace
