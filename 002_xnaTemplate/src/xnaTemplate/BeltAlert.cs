/*
 * Shows a notice explaining that belt ranks are now earned separately in each game mode, on a
 * parchment background with a single OK button. While it is visible, the main form in
 * Globals.frmMain is disabled; hiding it enables that form again, so the notice behaves as a modal
 * dialog. The OK handler is the only code here that hides it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FenroNia;

namespace xnaTemplate
{
    public class BeltAlert : FenroNia.Form
    {

        #region Variables

        Button cmdOK;
        Label lblHeader;
        Label lblMessage;

        #endregion


        #region Methods

        public BeltAlert()
        {

            InitializeComponents();

        }

        public void InitializeComponents()
        {

            lblHeader = new Label();
            lblHeader.Location = new Point(0, 30);
            lblHeader.Size = new Size(80, 800);
            lblHeader.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblHeader.Font = Resources.Fonts["fonts/JingJing30"];
            lblHeader.Forecolor = Color.Black;
            lblHeader.Text = "HEY!";


            lblMessage = new Label();
            lblMessage.Location = new Point(50, 80);
            lblMessage.Size = new Size(400, 700);
            lblMessage.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblMessage.Font = Resources.Fonts["fonts/LastNinja14"];
            lblMessage.Forecolor = Color.Black;
            lblMessage.WrapText = true;
            lblMessage.Text = "You may notice that your belt rank has changed with this update.  Don't worry, it's for a reason.  Instead of giving you one overall belt, you can now earn separate belts in each game mode (including the new Shinto Mode).  We also hope to - in time - incorporate these belts into an overall 'Ninja Score' that will allow for online rankings.  Thanks, and we hope you enjoy the new mode!";

            cmdOK = new Button();
            cmdOK.Size = new Size(90, 180);
            cmdOK.Location = new Point(540, 380);
            cmdOK.UpImage = Resources.Images["images/buttonup"];
            cmdOK.PressedImage = Resources.Images["images/buttondown"];
            cmdOK.Forecolor = Color.Silver;
            cmdOK.Text = "OK";
            cmdOK.Font = Resources.Fonts["fonts/JingJing20"];
            cmdOK.BorderThickness = 0;
            cmdOK.LeftClicked += new Control.LeftClickHandler(cmdOK_LeftClicked);

            AddControl(lblHeader);
            AddControl(lblMessage);
            AddControl(cmdOK);

            this.BackgroundImage = Resources.Images["images/parchment"];
            this.BorderThickness = 0;
            this.BorderColor = Color.Silver;
            this.Backcolor = Color.Black;
            this.Location = new Point(0, 0);
            this.FormStyle = FenroNia.FormStyle.None;
            this.Size = new Size(480, 800);
            // These two handlers keep the main form's Enabled flag in step with this form: false
            // when it is shown and true when it is hidden, regardless of the flag's earlier value.
            this.OnVisible += new OnVisibleHandler(BeltAlert_OnVisible);
            this.OnHidden += new OnHiddenHandler(BeltAlert_OnHidden);
            
        }

        #endregion


        #region Event Handlers

        void BeltAlert_OnHidden(Form sender)
        {

            
            Globals.frmMain.Enabled = true;
        }

        /// <summary>
        /// It is wired in InitializeComponents, so it runs on every showing of this form, not only
        /// the first.
        /// </summary>
        void BeltAlert_OnVisible(Form sender)
        {

            Globals.frmMain.Enabled = false;

        }

        private void cmdOK_LeftClicked(Control sender)
        {


            // The tap is marked handled before the form hides, so this input is flagged as
            // consumed before OnHidden enables the main form again.
            Manager.Input.Handled = true;

            this.Hide();
        }

        #endregion
    }
}
