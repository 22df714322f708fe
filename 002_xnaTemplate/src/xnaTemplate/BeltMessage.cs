/*
 * Shows a full-screen popup announcing the belt earned in the current game mode. When it becomes
 * visible, it disables the main form and fills its label and belt picture from the belt that
 * matches Globals.SelectedMode. Pressing Ok shows the end form and hides this popup, and hiding
 * re-enables the main form. The controls are built once in the constructor, and each showing
 * changes only their image, colours and text.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FenroNia;
using xnaTemplate;


namespace xnaTemplate
{
    public class BeltMessage : Form
    {
        Button cmdOk;
        Label lblHeader;
        PictureBox pbBelt;
        PictureBox pbNinja;

        public BeltMessage()
        {
            InitializeComponents();
        }

        public void InitializeComponents()
        {
            lblHeader = new Label();
            lblHeader.Location = new Point(0, 80);
            lblHeader.Size = new Size(80, 800);
            lblHeader.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblHeader.Font = Resources.Fonts["fonts/LastNinja30"];
            lblHeader.DropShadowDistance = 3f;
            // This text and the label's colour are overwritten in BeltMessage_OnVisible with the
            // selected belt's name and overlay colour.
            lblHeader.Text = "NEW BELT ACQUIRED!";

            pbBelt = new PictureBox();
            pbBelt.Size = new Size(45, 86);
            pbBelt.Location = new Point(356, 332);
            // This default image and the gold colour below are replaced each time the form becomes
            // visible, so they show only if that handler never runs.
            pbBelt.BackgroundImage = Resources.Images["images/belts/ingame_basic"];
            pbBelt.Backcolor = Color.Gold;
            pbBelt.BorderThickness = 0;
        
            pbNinja = new PictureBox();
            pbNinja.Size = new Size(222, 135);
            pbNinja.Location = new Point(330, 160);
            pbNinja.BackgroundImage = Resources.Images["images/vninja"];
            pbNinja.BorderThickness = 0;

            cmdOk = new Button();
            cmdOk.Size = new Size(80, 320);
            cmdOk.Location = new Point(240, 395);
            cmdOk.UpImage = Resources.Images["images/buttonup"];
            cmdOk.PressedImage = Resources.Images["images/buttondown"];
            cmdOk.Forecolor = Color.LimeGreen;
            cmdOk.Text = "Ok";
            cmdOk.DropShadow = true;
            cmdOk.DropShadowDistance = 3f;
            cmdOk.Font = Resources.Fonts["fonts/LastNinja30"];
            cmdOk.BorderThickness = 0;
            cmdOk.LeftClicked += new Control.LeftClickHandler(cmdOk_LeftClicked);
            

            AddControl(pbNinja);
            AddControl(lblHeader);
            AddControl(pbBelt);
            AddControl(cmdOk);
            BorderThickness = 0;
            BorderColor = Color.Silver;
            Backcolor = Color.Black;
            Location = new Point(0, 0);
            FormStyle = FormStyle.None;
            Size = new Size(480, 800);
            Opacity = .2f;
            // These handlers work as a pair: OnVisible sets Globals.frmMain.Enabled to false and
            // OnHidden sets it back to true, so the main form stays disabled while this popup is
            // up.
            OnVisible += new Form.OnVisibleHandler(BeltMessage_OnVisible);
            OnHidden += new Form.OnHiddenHandler(BeltMessage_OnHidden);
        }

        void BeltMessage_OnHidden(Form sender)
        {
            Globals.frmMain.Enabled = true;
        }

        void cmdOk_LeftClicked(Control sender)
        {
            // Marks the click as consumed before switching over to the end form.
            Manager.Input.Handled = true;
            Globals.frmEnd.Visible = true;
            Globals.frmEnd.Enabled = true;
            this.Hide();
        }

        void BeltMessage_OnVisible(Form sender)
        {
            Globals.frmMain.Enabled = false;

            Belt bltSelectedBelt = null;
            // Only these three modes assign a belt. For any other value bltSelectedBelt stays
            // null, and the property reads below throw NullReferenceException.
            switch (Globals.SelectedMode){
                case VersionOfGame.CLASSIC:
                    bltSelectedBelt = Globals.ClassicBelt;
                    break;
                case VersionOfGame.MASTER:
                    bltSelectedBelt = Globals.MasterBelt;
                    break;
                case VersionOfGame.PHYSICS:
                    bltSelectedBelt = Globals.PhysicsBelt;
                    break;
            }

            pbBelt.BackgroundImage = bltSelectedBelt.gameImage;
            pbBelt.Backcolor = bltSelectedBelt.OverlayColor;
            lblHeader.Forecolor = bltSelectedBelt.OverlayColor;
            // For example, a belt whose Name is "Black" produces the header "Black belt
            // acquired!".
            lblHeader.Text = bltSelectedBelt.Name + " belt acquired!";
        }
    }
}
