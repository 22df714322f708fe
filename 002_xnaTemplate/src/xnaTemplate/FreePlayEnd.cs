/*
 * Ends a free-play round with either a win screen that offers the next round or a game-over screen
 * that offers quitting to the main menu. The caller picks the state with ShowWinner or ShowLoser.
 * Each sets the texts, records AsWinner and switches which of the two buttons is visible.
 * ShowHighScore then overwrites the second message line with the stored round high score. Next
 * closes the form and starts the following round on the shared game screen, while Quit hides that
 * screen and returns to the main menu.
 */
using FenroNia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace xnaTemplate
{
    public class FreePlayEnd: Form
    {
        #region Fields
              
        Button cmdDone;
        Button cmdNext;
        FenroNia.Label lblHeader;
        FenroNia.Label lblMessage2;

        /// <summary>
        /// Set to true by ShowWinner and false by ShowLoser, matching the text and buttons
        /// currently shown.
        /// </summary>
        public bool AsWinner;
        public bool HighScore;

        #endregion

        #region Constructors

        public FreePlayEnd()
            : base()
        {
            InitializeComponents();
        }

        #endregion

        #region Methods

        /// <summary>
        /// instantiates and defines any controls for the form
        /// </summary>
        public void InitializeComponents()
        {
            this.lblHeader = new FenroNia.Label();
            this.lblHeader.Location = new Point(0, 75);
            this.lblHeader.Size = new FenroNia.Size(80, 760);
            this.lblHeader.HorizontalAlignment = HorizontalAlignment.Center;
            this.lblHeader.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja30"];
            this.lblHeader.DropShadowDistance = 3f;
            this.lblHeader.Forecolor = Color.Gold;
            this.lblHeader.Text = "";

            this.lblMessage2 = new FenroNia.Label();
            this.lblMessage2.Location = new Point(0, 140);
            this.lblMessage2.Size = new FenroNia.Size(80, 800);
            this.lblMessage2.HorizontalAlignment = HorizontalAlignment.Center;
            this.lblMessage2.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja20"];
            this.lblMessage2.Forecolor = Color.Gold;
            this.lblMessage2.WrapText = true;
            this.lblMessage2.Text = "";

            cmdDone = new Button();
            cmdDone.Size = new FenroNia.Size(90, 220);
            cmdDone.Location = new Point(300, 220);
            cmdDone.UpImage = Resources.Images[@"images/buttonup"];
            cmdDone.PressedImage = Resources.Images[@"images/buttondown"];
            cmdDone.Forecolor = Color.Red;
            cmdDone.Text = "Quit";
            cmdDone.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja30"];
            cmdDone.BorderThickness = 0;
            cmdDone.DropShadow = true;
            cmdDone.DropShadowDistance = 3f;
            cmdDone.LeftClicked += new Control.LeftClickHandler(cmdDone_LeftClicked);

            cmdNext = new Button();
            cmdNext.Size = new FenroNia.Size(90, 220);
            // Next has the same position and size as Quit, so the Show methods keep exactly one of
            // them visible at a time.
            cmdNext.Location = new Point(300, 220);
            cmdNext.UpImage = Resources.Images[@"images/buttonup"];
            cmdNext.PressedImage = Resources.Images[@"images/buttondown"];
            cmdNext.Forecolor = Color.Gold;
            cmdNext.Text = "Next";
            cmdNext.DropShadow = true;
            cmdNext.DropShadowDistance = 3f;
            cmdNext.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja30"];
            cmdNext.BorderThickness = 0;
            cmdNext.LeftClicked += new Control.LeftClickHandler(cmdNext_LeftClicked);
                        
            this.AddControl(this.lblHeader);
            this.AddControl(this.lblMessage2);
            this.AddControl(cmdDone);
            this.AddControl(cmdNext);

            this.BorderThickness = 0;
            this.BorderColor = Color.Silver;
            this.Backcolor = Color.Black;
            this.Opacity = 0.2f;
            this.Location = new Point(0, 0);
            this.FormStyle = FenroNia.FormStyle.None;
            this.Size = new FenroNia.Size(480, 800);
            this.OnVisible += new OnVisibleHandler(FreePlayStart_OnVisible);
        }

        void FreePlayStart_OnVisible(Form sender)
        {
        }

        public void ShowWinner()
        {
            // Sets the win state and plays the gong. It is the only state method that shows Next,
            // which continues to the following round.
            this.AsWinner = true;
            this.lblHeader.Text = "CONGRATULATIONS!";
            this.lblMessage2.Text = "You made it to the next round.";
            this.cmdDone.Visible = false;
            this.cmdNext.Visible = true;
            Globals.g_sounds.PlaySound(@"sfx/gong");
        }

        public void ShowLoser()
        {
            // Clears the message line and shows only Quit, which ends free play.
            this.AsWinner = false;
            this.lblHeader.Text = "Game Over...";
            this.lblMessage2.Text = "";
            this.cmdDone.Visible = true;
            this.cmdNext.Visible = false;
        }

        /// <summary>
        /// Must be called after ShowWinner or ShowLoser, since both set lblMessage2 and this
        /// replaces it. The "##,#" format with the invariant culture shows 12345 as "12,345", while
        /// a value of 0 produces no digits.
        /// </summary>
        public void ShowHighScore()
        {
            this.lblMessage2.Text = "New high score of " + Globals.g_config.RoundHighScore.ToString("##,#", System.Globalization.CultureInfo.InvariantCulture) + "!";
        }

        public void cmdNext_LeftClicked(Control sender)
        {
            Manager.Input.Handled = true;
            Globals.g_sounds.PlaySound(@"sfx/thud1");
            // The form is closed and game-play music flagged off before the next round is started
            // and the game screen shown.
            this.Close();
            Globals.g_sounds.GamePlayPlaying = false;
            // The round number comes from the game screen's current session, so finishing round 3
            // leads to BeginFreePlay(4).
            Globals.scrGame.BeginFreePlay(Globals.scrGame._Session.FreePlayRound + 1);
            Globals.scrGame.Show();
        }

        void cmdDone_LeftClicked(Control sender)
        {
            Manager.Input.Handled = true;
            Globals.g_sounds.PlaySound(@"sfx/thud1");
            // The game screen is hidden and this form closed before the main menu is shown.
            Globals.scrGame.Hide();
            this.Close();
            Globals.frmMain.Show();
        }        

        #endregion
    }
}
