/*
 * Pause menu form shown over the game screen, with Continue, Quit and Restart buttons. Each time
 * it becomes visible, it resets a message label and two picture boxes to transparent and raises
 * their opacity on every update tick. The button handlers act only through shared globals. Each
 * plays a click sound and marks the input handled, then either just hides the menu, restarts the
 * current round, or hides the game and opens another form. Free play is told apart from numbered
 * levels by LevelIDX being -999, and custom levels by IsCustomLevel.
 */
using FenroNia;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;

namespace xnaTemplate
{
    public class InGameMenu : Form
    {
        PictureBox pbColorize;
        Label lblMessage;
        Button cmdContinue;
        Button cmdRestart;

        PictureBox pbTitle;
        int ad_index = 0;
        PictureBox pbAd;
        Button cmdQuit;
        public long game_score;

        /// <summary>
        /// Opacity added per OnUpdate call during the fade-in. Starting from 0, about 40 updates
        /// bring the faded controls to full opacity, and any overshoot is clamped to 1.
        /// </summary>
        float fade_in = 0.025f;
        public InGameMenu()
        {
            InitializeComponents();
        }

        /// <summary>
        /// Only pbColorize and the three buttons are added to the form. The label and picture boxes
        /// are still created here, because InGameMenu_OnVisible and InGameMenu_OnUpdate set their
        /// properties directly.
        /// </summary>
        public void InitializeComponents()
        {
            pbColorize = new PictureBox();
            pbColorize.Backcolor = new Color(255, 255, 255, 255);
            pbColorize.Location = new Point(0, 0);
            pbColorize.Size = new Size(800, 480);

            lblMessage = new FenroNia.Label();
            lblMessage.Font = Resources.Fonts["fonts/JingJing14"];
            lblMessage.Text = "";
            lblMessage.Opacity = 0f;
            lblMessage.Forecolor = Color.White;
            lblMessage.BorderThickness = 0;
            lblMessage.WrapText = true;
            lblMessage.DropShadow = true;
            lblMessage.HorizontalAlignment = HorizontalAlignment.Center;
            lblMessage.Size = new Size(100, 800);
            lblMessage.Location = new Point(0, 20);


            pbTitle = new PictureBox();
            pbTitle.BackgroundImage = Manager.Resources.pixel;
            pbTitle.Size =  new Size(75, 260);
            pbTitle.Location = new Point(125, 100);
            pbTitle.Backcolor = Color.White;
            pbTitle.BorderThickness = 0;
            pbTitle.Opacity = 0f;

            pbAd = new PictureBox();
            pbAd.BackgroundImage = Manager.Resources.pixel;
            pbAd.Size = new Size(200, 200);
            pbAd.Location = new Point(445, 60);
            pbAd.Backcolor = Color.White;
            pbAd.BorderThickness = 0;
            pbAd.Opacity = 0f;

            // The three buttons share size, images and font and differ only in colour, caption,
            // handler and Y position (110, 195, 280, that is 85 apart).
            cmdQuit = new Button();

            cmdQuit.Size = new Size(80, 320);
            cmdQuit.Location = new Point(230, 110);
            cmdQuit.UpImage = Resources.Images["images/buttonup"];
            cmdQuit.PressedImage = Resources.Images["images/buttondown"];
            cmdQuit.Forecolor = Color.Red;
            cmdQuit.Text = "Quit";
            cmdQuit.Font = Resources.Fonts["fonts/LastNinja30"];
            cmdQuit.BorderThickness = 0;
            cmdQuit.DropShadow = true;
            cmdQuit.DropShadowDistance = 3f;
            cmdQuit.LeftClicked += new Control.LeftClickHandler(cmdQuit_LeftClicked);

            cmdContinue = new Button();
            cmdContinue.Size = new Size(80, 320);
            cmdContinue.Location = new Point(230, 195);
            cmdContinue.UpImage = Resources.Images["images/buttonup"];
            cmdContinue.PressedImage = Resources.Images["images/buttondown"];
            cmdContinue.Forecolor = Color.LimeGreen;
            cmdContinue.Text = "Continue";
            cmdContinue.DropShadow = true;
            cmdContinue.DropShadowDistance = 3f;
            cmdContinue.Font = Resources.Fonts["fonts/LastNinja30"];
            cmdContinue.BorderThickness = 0;
            cmdContinue.LeftClicked += new Control.LeftClickHandler(cmdContinue_LeftClicked);





            cmdRestart = new Button();
            cmdRestart.Size = new Size(80, 320);
            cmdRestart.Location = new Point(230, 280);
            cmdRestart.UpImage = Resources.Images["images/buttonup"];
            cmdRestart.PressedImage = Resources.Images["images/buttondown"];
            cmdRestart.Forecolor = Color.Gold;
            cmdRestart.Text = "Restart";
            cmdRestart.DropShadow = true;
            cmdRestart.DropShadowDistance = 3f;
            cmdRestart.Font = Resources.Fonts["fonts/LastNinja30"];
            cmdRestart.BorderThickness = 0;
            cmdRestart.LeftClicked += new Control.LeftClickHandler(cmdRestart_LeftClicked);







            this.OnVisible += new Form.OnVisibleHandler(InGameMenu_OnVisible);
            this.pbAd.LeftClicked += new Control.LeftClickHandler(pbAd_LeftClicked);

            this.AddControl(this.pbColorize);
            this.AddControl(cmdContinue);
            this.AddControl(cmdQuit);
            this.AddControl(cmdRestart);
            this.BorderThickness = 0;
            this.BorderColor = Color.Silver;
            this.Backcolor = Color.Black;
            this.Location = new Point(0, 0);
            this.FormStyle = FormStyle.None;
            this.Size = new Size(480, 800);

            this.Opacity = 0f;

            this.OnUpdate += new Form.OnUpdateHandler(InGameMenu_OnUpdate);
        }

        void cmdConfig_LeftClicked(Control sender)
        {
        }


        /// <summary>
        /// Runs on every showing. It zeroes the three fade opacities so that InGameMenu_OnUpdate
        /// replays the fade-in from the start.
        /// </summary>
        void InGameMenu_OnVisible(Form sender)
        {
            lblMessage.Text = "Why not try out another one of our great games! (Just tap below!)";
            pbTitle.Opacity = 0f;
            lblMessage.Opacity = 0f;
            pbAd.Opacity = 0f;


            cmdContinue.Visible = true;

            lblMessage.Visible = true;

            pbAd.Visible = true;

            pbTitle.Visible = true;
        }
        void pbAd_LeftClicked(Control sender)
        {
        }
        /// <summary>
        /// All three controls are zeroed together, so the label's opacity alone decides when
        /// stepping stops. With 0.025 per tick the values go 0, 0.025, 0.05 and reach 1 after about
        /// 40 ticks, and the clamps stop float rounding from leaving any of them above 1.
        /// </summary>
        void InGameMenu_OnUpdate(Form sender)
        {
            if (lblMessage.Opacity < 1f)
            {
                lblMessage.Opacity += fade_in;
                pbAd.Opacity += fade_in;
                pbTitle.Opacity += fade_in;
                if (lblMessage.Opacity > 1f)
                {
                    lblMessage.Opacity = 1f;
                }
                if (pbAd.Opacity > 1f)
                {
                    pbAd.Opacity = 1f;
                }
                if (pbTitle.Opacity > 1f)
                {
                    pbTitle.Opacity = 1f;
                }
            }
        }

        void InGameMenu_OnHidden(Form sender)
        {
            lblMessage.Text = "";
            pbTitle.Opacity = 0f;
            lblMessage.Opacity = 0f;
            pbAd.Opacity = 0f;
        }




        /// <summary>
        /// The playback flag is cleared and the round is rebuilt before the menu hides and the game
        /// screen is shown again.
        /// </summary>
        void cmdRestart_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");
            Manager.Input.Handled = true;
            Globals.g_sounds.GamePlayPlaying = false;

            // In free play a fresh RoundSesssion replaces the current one, so free-play progress
            // is discarded on restart, unlike Quit, which saves it.
            if (Globals.scrGame.LevelIDX == -999)
            {
                Globals.scrGame._Session = new RoundSesssion();
                Globals.scrGame.BeginFreePlay(1);
            }
            else
            {
                // Numbered levels replay the same LevelIDX. The two calls differ only in the flag
                // telling StartGame whether the level is custom.
                if (Globals.scrGame.IsCustomLevel == true)
                {
                    Globals.scrGame.StartGame(Globals.scrGame.LevelIDX, true);
                }
                else
                {
                    Globals.scrGame.StartGame(Globals.scrGame.LevelIDX, false);
                }
            }
            Hide();
            Globals.scrGame.Show();
        }

        void cmdQuit_LeftClicked(Control sender)
        {

            Globals.g_sounds.PlaySound("sfx/thud1");
            Manager.Input.Handled = true;

            // Both the game screen and the menu are hidden before the destination form is shown.
            Globals.scrGame.Hide();
            this.Hide();

            // Free play saves the current session and returns to frmMain. Custom levels go to
            // frmDesignLevels and other levels to frmLevels.
            if (Globals.scrGame.LevelIDX == -999)
            {
                Serializers x = new Serializers();
                x.SaveGame(Globals.scrGame._Session);
                Globals.frmMain.Show();
            }
            else
            {
                if (Globals.scrGame.IsCustomLevel == true)
                {
                    Globals.frmDesignLevels.Show();
                }
                else
                {
                    Globals.frmLevels.Show();
                }
            }
        }
        /// <summary>
        /// Hides only the menu. The game screen and its round are not touched.
        /// </summary>
        void cmdContinue_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");
            Manager.Input.Handled = true;
            Hide();
        }
    }
}
