/*
 * Shows the round challenge intro form: a header, a wrapped instructions message built from
 * Gameplay's kill target and round length, and a start button. Pressing start silences gameplay
 * music, plays a thud, gives the game screen a new session, closes this form and starts free play
 * at round 1. The resume handler instead loads a saved session, resuming it when one is returned
 * and otherwise starting at round 1.
 */
namespace xnaTemplate
{
 public class FreePlayStart: FenroNia.Form
    {

     private FenroNia.Button cmdStart;
        private FenroNia.Label lblHeader;
        private FenroNia.Label lblMessage;

        public FreePlayStart()
        {
            // All controls are created here, once, when the form is constructed.
            InitializeComponents();
        }

        public void InitializeComponents()
        {

            lblHeader = new FenroNia.Label();
            lblHeader.Location = new Microsoft.Xna.Framework.Point(0, 30);
            lblHeader.Size = new FenroNia.Size(60, 800);
            lblHeader.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblHeader.Font = FenroNia.Resources.Fonts["fonts/LastNinja30"];
            lblHeader.Forecolor = Microsoft.Xna.Framework.Color.Gold;
            lblHeader.Text = "ROUND CHALLENGE";

            lblMessage = new FenroNia.Label();
            lblMessage.Location = new Microsoft.Xna.Framework.Point(40, 100);
            lblMessage.Size = new FenroNia.Size(400, 740);
            lblMessage.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblMessage.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            lblMessage.Forecolor = Microsoft.Xna.Framework.Color.White;
            lblMessage.DropShadow = true;
            lblMessage.WrapText = true;

            // The kill target and round length are read only at this point, so later changes to
            // those Gameplay values do not update the text shown.
            lblMessage.Text = "Your goal is to hit " + Gameplay._RequiredKills + " targets in " + Gameplay._RoundSeconds + " seconds.  Every hit will earn you points, but every throw will cost you 100.  Targets will move faster and get smaller with each round.";
            lblMessage.Text += "\r\n\r\nWhen power-ups appear, hit them to gain special shuriken throwing powers!";
            
            cmdStart = new FenroNia.Button();
            
            cmdStart.Size = new FenroNia.Size(90, 180);
            cmdStart.Location = new Microsoft.Xna.Framework.Point(320, 380);
            cmdStart.UpImage = FenroNia.Resources.Images["images/buttonup"];
            cmdStart.PressedImage = FenroNia.Resources.Images["images/buttondown"];
            cmdStart.Forecolor = Microsoft.Xna.Framework.Color.LimeGreen;
            cmdStart.Text = "New";
            cmdStart.Font = FenroNia.Resources.Fonts["fonts/LastNinja30"];
            cmdStart.BorderThickness = 0;
            cmdStart.DropShadow = true;
            cmdStart.DropShadowDistance = 3;
            // Clicking the button runs cmdStart_LeftClicked, which hands control to the game
            // screen.
            cmdStart.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdStart_LeftClicked);

            AddControl(lblHeader);
            AddControl(lblMessage);
            AddControl(cmdStart);
            BackgroundImage = FenroNia.Resources.Images["images/challenge_back"];
            BorderThickness = 0;
            BorderColor = Microsoft.Xna.Framework.Color.Silver;
            Backcolor = Microsoft.Xna.Framework.Color.Black;
            Location = new Microsoft.Xna.Framework.Point(0, 0);
            FormStyle = FenroNia.FormStyle.None;
            Size = new FenroNia.Size(480, 800);
            OnVisible += new OnVisibleHandler(FreePlayStart_OnVisible);
        }

        void FreePlayStart_OnVisible(FenroNia.Form sender)
        {
           
        }

        private void cmdStart_LeftClicked(FenroNia.Control sender)
        {
            Globals.g_sounds.GamePlayPlaying = false;
            // Marks the current input as handled, treating this click as consumed.
            FenroNia.Manager.Input.Handled = true;
            Globals.g_sounds.PlaySound("sfx/thud1");
			// A fresh RoundSesssion replaces whatever session the game screen held, before
			// BeginFreePlay runs.
			Globals.scrGame._Session = new RoundSesssion();
			// This form is closed first; free play then starts at round 1 and the game screen is
			// shown.
			Close ();  
			Globals.scrGame.BeginFreePlay (1);  
        	Globals.scrGame.Show ();
			return;
        }

        private void cmdResume_LeftClicked(FenroNia.Control sender)
        {

			Serializers ser = new Serializers();
            Globals.g_sounds.GamePlayPlaying = false;
            FenroNia.Manager.Input.Handled = true;
            Globals.g_sounds.PlaySound("sfx/thud1");
            
			//load the session
			Globals.scrGame._Session = ser.LoadGame();
			Close();
			///resume if we have a session.  Otherwise start anew.
			if (Globals.scrGame._Session != null)
			{
            	Globals.scrGame.ResumeFreePlay();  
		}
			else
			{
				// With no loaded session, play starts at round 1 as in cmdStart, but _Session
				// stays null here instead of getting a new RoundSesssion.
				Globals.scrGame.BeginFreePlay (1);
			}
        	Globals.scrGame.Show ();
			return;
        }
    }
}
