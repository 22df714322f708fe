/*
 * Shows a full-screen choice for one custom level: play it or open it in the level designer. The
 * caller sets LevelIDX and then shows the form. The OnVisible handler reads that index to fill the
 * header and the best-score line from Globals._CustomScores. Play hands the custom level set and
 * the index to the shared game screen, Edit loads the same index into the designer, and both close
 * this form first. A back button is built and wired to the global back-button handling but starts
 * hidden.
 */
using FenroNia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace xnaTemplate
{
    public class DesignMessage : Form
    {
        #region Fields

        /// <summary>
        /// Zero-based index into the custom levels. It must be set before the form becomes visible,
        /// because the OnVisible handler, Play and Edit all read it. Left at -1, the header would
        /// read "CUSTOM LEVEL 0" and the score lookup would be passed -1.
        /// </summary>
        public int LevelIDX = -1;

        Button cmdBack;
        Button cmdEdit;
        Button cmdPlay;        
        FenroNia.Label lblBestHeader;
        FenroNia.Label lblHeader;
        FenroNia.Label lblMessage;

        #endregion

        #region Constructors

        public DesignMessage()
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
            this.lblHeader.Location = new Point(0, 20);
            this.lblHeader.Size = new FenroNia.Size(80, 760);
            this.lblHeader.HorizontalAlignment = HorizontalAlignment.Center;
            this.lblHeader.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja30"];
            this.lblHeader.DropShadowDistance = 3f;
            this.lblHeader.Forecolor = Color.White;
            this.lblHeader.Text = "CUSTOM LEVEL";

            this.lblMessage = new FenroNia.Label(); 
            this.lblMessage.Location = new Point(100, 100);
            this.lblMessage.Size = new FenroNia.Size(400, 600);
            this.lblMessage.HorizontalAlignment = HorizontalAlignment.Center;
            this.lblMessage.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja14"];
            this.lblMessage.Forecolor = Color.White;
            this.lblMessage.WrapText = true;
            this.lblMessage.Text = "";

            cmdPlay = new Button();
            cmdPlay.Location = new Point(420, 270);
            cmdPlay.Size = new FenroNia.Size(90, 250);
            cmdPlay.UpImage = Resources.Images[@"images/buttonup"];
            cmdPlay.PressedImage = Resources.Images[@"images/buttondown"];            
            cmdPlay.Forecolor = Color.LimeGreen;
            cmdPlay.Text = "Play";
            cmdPlay.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja30"];
            cmdPlay.BorderThickness = 0;
            cmdPlay.DropShadow = true;
            cmdPlay.DropShadowDistance = 3f;
            cmdPlay.LeftClicked += new Control.LeftClickHandler(cmdPlay_LeftClicked);

            cmdEdit = new Button();
            cmdEdit.Location = new Point(130, 270);
            cmdEdit.Size = new FenroNia.Size(90, 250);
            cmdEdit.UpImage = Resources.Images[@"images/buttonup"];
            cmdEdit.PressedImage = Resources.Images[@"images/buttondown"]; 
            cmdEdit.Forecolor = Color.Gold;
            cmdEdit.Text = "Edit";
            cmdEdit.DropShadow = true;
            cmdEdit.DropShadowDistance = 3f;
            cmdEdit.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja30"];
            cmdEdit.BorderThickness = 0;
            cmdEdit.LeftClicked += new Control.LeftClickHandler(cmdEdit_LeftClicked);

            this.lblBestHeader = new FenroNia.Label();
            this.lblBestHeader.Location = new Point(0, 210);
            this.lblBestHeader.Size = new FenroNia.Size(80, 800);
            this.lblBestHeader.HorizontalAlignment = HorizontalAlignment.Center;
            this.lblBestHeader.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja20"];
            this.lblBestHeader.Forecolor = Color.White;
            this.lblBestHeader.Text = "Best Score:";

            cmdBack = new Button();
            cmdBack.Location = new Point(40, 410);
            cmdBack.Size = new FenroNia.Size(60, 60);
            cmdBack.UpImage = Resources.Images[@"images/button_continue_up"];
            cmdBack.PressedImage = Resources.Images[@"images/button_continue_down"];
            cmdBack.FlipHoriz = true;
            cmdBack.Enabled = true;
            cmdBack.LeftClicked += new Control.LeftClickHandler(cmdBack_LeftClicked);
            // Created, wired and added like the other controls, but it stays hidden until
            // something else sets Visible.
            cmdBack.Visible = false;
         
            this.AddControl(this.lblHeader);
            this.AddControl(this.lblMessage);
            this.AddControl(this.lblBestHeader);
            this.AddControl(cmdPlay);
            this.AddControl(cmdEdit);
            this.AddControl(cmdBack);
            
            this.BackgroundImage = Resources.Images[@"images/design_grid"];
            this.BorderThickness = 0;
            this.BorderColor = Color.Silver;
            this.Backcolor = Color.Black;
            this.Location = new Point(0, 0);
            this.FormStyle = FenroNia.FormStyle.None;
            this.Size = new FenroNia.Size(480, 800);

            // Texts are filled on every show rather than here, so a new LevelIDX or a changed
            // stored score is picked up each time the form appears.
            this.OnVisible += new OnVisibleHandler(DesignMessage_OnVisible);
        }

        void cmdBack_LeftClicked(Control sender)
        {
            Globals.HandleBackButton();
        }

        void cmdEdit_LeftClicked(Control sender)
        {
            Globals.g_sounds.GamePlayPlaying = false;
            Manager.Input.Handled = true;
            Globals.g_sounds.PlaySound(@"sfx/thud1");
            this.Close();
            // The form is closed before the designer receives the index and is shown. This is the
            // same sound and input steps as Play, but it ends in the designer instead of the game
            // screen.
            Globals.frmDesigner.LoadLevel(LevelIDX);
            Globals.frmDesigner.Show();
        }

        void cmdPlay_LeftClicked(Control sender)
        {
            Globals.g_sounds.GamePlayPlaying = false;
            Manager.Input.Handled = true;
            Globals.g_sounds.PlaySound(@"sfx/thud1");
            this.Close();            
            // The game screen's level set is pointed at the custom levels before StartGame, so
            // LevelIDX is looked up in that list. IsTestMode false marks a normal play rather than
            // a designer test, and EndGameMessage's Quit relies on it to return to the custom
            // levels list instead of the designer.
            Globals.scrGame._SelectedLevels = Globals._CustomLevels;
            Globals.scrGame.IsTestMode = false;
            Globals.scrGame.StartGame(LevelIDX, true);
            Globals.scrGame.Show();
        }

        void DesignMessage_OnVisible(Form sender)
        {
            // LevelIDX is zero-based, so index 0 shows as "CUSTOM LEVEL 1".
            this.lblHeader.Text = "CUSTOM LEVEL " + (LevelIDX + 1).ToString();
            this.lblMessage.Text = "You have selected a custom level.  Would you like to play this level, or would you like to edit it?";
            long high = Globals._CustomScores.HighScore(LevelIDX);

            // Any value of 0 or more counts as a stored score. -1 or below is treated as no score
            // yet and shows UNBEATEN.
            if (high > -1)
            {
                // The invariant culture keeps the group separator fixed whatever the device
                // locale, so 12345 shows as "12,345" and 0 as "0".
                this.lblBestHeader.Text = "Best Score: " + high.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                this.lblBestHeader.Text = "Best Score: UNBEATEN";
            }
        }

        #endregion
    }
}
