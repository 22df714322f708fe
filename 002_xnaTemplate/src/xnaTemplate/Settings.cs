/*
 * Builds a full-screen settings form with a header and two toggle buttons, one for music and one
 * for sound effects, whose captions and colours come from the shared Globals.g_config. Each time
 * the form becomes visible, both buttons are refreshed from the config. A click flips the matching
 * flag, plays a click sound, saves the whole config through Serializers and then redraws that
 * button. Toggling music also stops the current song, or starts one picked at random from the
 * sound manager's song list.
 */
using FenroNia;
using Microsoft.Xna.Framework;
using System;
using System.Resources;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

namespace xnaTemplate
{
	public class Settings : Form
	{
		private Button cmdSound;
		private Button cmdMusic;
        private Label lblHeader;
		private List<FenroNia.PictureBox> lstPages = new List<FenroNia.PictureBox>();
		/// <summary>
		/// Created in InitializeComponents and used by both click handlers to persist g_config
		/// right after a flag changes.
		/// </summary>
		private Serializers m_serializer;

		public Settings()
			: base()
		{
			this.InitializeComponents();
		}

		public void InitializeComponents()
		{
			//declare initial variables and class stuff
			m_serializer = new Serializers();

            this.lblHeader = new Label();
            this.lblHeader.Location = new Point(0, 20);
            this.lblHeader.Size = new Size(80, 800);
            this.lblHeader.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            this.lblHeader.Font = Resources.Fonts["fonts/JingJing30"];
            this.lblHeader.Forecolor = Color.Silver;
            this.lblHeader.DropShadow = true;

            this.lblHeader.Text = "Settings";

            this.cmdSound = new Button();
            this.cmdSound.Location = new Point(50, 100);
            this.cmdSound.Size = new Size(140, 300);

            this.cmdSound.UpImage = Resources.Images["images/buttonup"];
            this.cmdSound.PressedImage = Resources.Images["images/buttondown"];
            this.cmdSound.Font = FenroNia.Resources.Fonts["fonts/JingJing20"];
            this.cmdSound.Forecolor = Color.Silver;
            // This caption is overwritten by UpdateSoundButton every time the form becomes
            // visible, so it does not need to match the stored setting.
            this.cmdSound.Text = "Sound On";
            this.cmdSound.BorderThickness = 0;

            this.cmdSound.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdSound_LeftClicked);

            this.cmdMusic = new Button();
            this.cmdMusic.Location = new Point(450, 100);
            this.cmdMusic.Size = new Size(140, 300);

            this.cmdMusic.UpImage = Resources.Images["images/buttonup"];
            this.cmdMusic.PressedImage = Resources.Images["images/buttondown"];
            this.cmdMusic.Font = FenroNia.Resources.Fonts["fonts/JingJing20"];
            this.cmdMusic.Forecolor = Color.Silver;
            // Same as the sound caption: replaced by UpdateMusicButton whenever the form is shown.
            this.cmdMusic.Text = "Music On";
            this.cmdMusic.BorderThickness = 0;

            this.cmdMusic.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdMusic_LeftClicked);

            this.AddControl(this.cmdSound);
            this.AddControl(this.cmdMusic); 

			this.AddControl(this.lblHeader);

			this.BackgroundImage = Resources.Images["images/game_wood"];
			this.BorderThickness = 0;
			this.BorderColor = Color.Silver; //this is a special color!
			this.Backcolor = Color.Black; //if alpha = 0, backcolor is off.

			//full screen size
			this.Location = new Point(0, 0);
			this.FormStyle = FormStyle.None;
			this.Size = new Size(480, 800);

			// Hooking OnVisible makes the captions re-read g_config on every showing, not just
			// once at construction.
			this.OnVisible += new Form.OnVisibleHandler(Settings_OnVisible);

		}

		private void Settings_OnVisible(Form sender)
		{            
			//set them based on current status
			this.UpdateMusicButton();
			this.UpdateSoundButton();
		}

        private void cmdMusic_LeftClicked(FenroNia.Control sender)
        {
            Manager.Input.Handled = true;

            // The flag is flipped before SaveConfig, so the saved config holds the new value, and
            // UpdateMusicButton and the branch below also see it.
            Globals.g_config.MusicEnabled = !Globals.g_config.MusicEnabled;
            Globals.g_sounds.PlaySound("sfx/thud1");
            this.m_serializer.SaveConfig(Globals.g_config);

            this.UpdateMusicButton();

            if (Globals.g_config.MusicEnabled == false)
            {
                Globals.g_sounds.StopSong();
            }
            else
            {
                // Next(0, Count) returns an index from 0 to Count - 1, so with three songs it
                // picks 0, 1 or 2.
                Random m_random = new Random(Environment.TickCount); 
                Globals.g_sounds.PlaySong(Globals.g_sounds.lstSongs[m_random.Next(0, Globals.g_sounds.lstSongs.Count)]); 
            }
        }

        private void cmdSound_LeftClicked(FenroNia.Control sender)
        {
            Manager.Input.Handled = true;

            // Flipped before saving, so the stored config and the refreshed button both reflect
            // the new state.
            Globals.g_config.SoundEnabled = !Globals.g_config.SoundEnabled;
            Globals.g_sounds.PlaySound("sfx/thud1");
            this.m_serializer.SaveConfig(Globals.g_config);

            this.UpdateSoundButton();

        } 

		/// <summary>
		/// Maps MusicEnabled to the button: true gives silver "Music On", false gives red "Music
		/// Off".
		/// </summary>
		private void UpdateMusicButton()
		{
			if (Globals.g_config.MusicEnabled == true)
			{
                this.cmdMusic.Forecolor = Color.Silver;
                this.cmdMusic.Text = "Music On";
			}
			else
			{
                this.cmdMusic.Forecolor = Color.Red;
                this.cmdMusic.Text = "Music Off";
			}

		} //end method

		/// <summary>
		/// Maps SoundEnabled to the button in the same way: silver "Sound On" when enabled, red
		/// "Sound Off" when disabled.
		/// </summary>
		private void UpdateSoundButton()
		{
			if (Globals.g_config.SoundEnabled == true)
			{
                this.cmdSound.Forecolor = Color.Silver;
                this.cmdSound.Text = "Sound On";

            }
			else
			{
                this.cmdSound.Forecolor = Color.Red;
                this.cmdSound.Text = "Sound Off";
            }

		} //end method


	} //end class
} //end namespace
