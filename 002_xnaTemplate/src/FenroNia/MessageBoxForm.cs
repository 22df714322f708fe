/*
 * Turns a MessageBox.Parameters template into a borderless, full-size form. InitializeComponents
 * runs once from the constructor. It creates fresh copies of each template picture and button,
 * adds a header label and a message label when their font and text are both set, and then sets the
 * form's own look. Each button carries its position in the list as its Value, and a click raises
 * MessageBoxComplete with that number.
 */
namespace FenroNia
{
    public class MessageBoxForm : Form
    {
        #region Subtypes
        public delegate void MessageBoxCompleteHandler(int buttonIndex);
        #endregion

        #region Fields
        /// <summary>
        /// Reference to the caller's template; the form only reads from it.
        /// </summary>
        private readonly MessageBox.Parameters boxParameters;
        private Label lblHeader;
        private Label lblMessage;

        public event MessageBoxCompleteHandler MessageBoxComplete;
        #endregion

        #region Constructor
        public MessageBoxForm(MessageBox.Parameters _parameters)
        {
            boxParameters = _parameters;
            InitializeComponents();
        }
        #endregion

        #region Methods
        public void InitializeComponents()
        {
            // Template pictures are copied, so the controls held in Parameters are never added to
            // a form themselves.
            foreach (PictureBox template in boxParameters.Images)
            {
                PictureBox picture = new PictureBox();
                picture.BackgroundImage = template.BackgroundImage;
                picture.Location = template.Location;
                picture.Size = template.Size;
                picture.Backcolor = template.Backcolor;
                AddControl(picture);
            }

            // A label is created only when both a font and non-empty text are present, so a box
            // with no header leaves lblHeader null.
            if (boxParameters.HeaderFont != null && boxParameters.HeaderText != "")
            {
                lblHeader = new Label();
                lblHeader.Location = new Microsoft.Xna.Framework.Point(0, 10);
                lblHeader.Size = new Size(80, 800);
                lblHeader.HorizontalAlignment = HorizontalAlignment.Center;
                lblHeader.Font = boxParameters.HeaderFont;
                lblHeader.Forecolor = boxParameters.HeaderColor;
                lblHeader.DropShadow = true;
                lblHeader.Text = boxParameters.HeaderText;
                AddControl(lblHeader);
            }

            if (boxParameters.MessageFont != null && boxParameters.MessageText != "")
            {
                lblMessage = new Label();
                lblMessage.Location = new Microsoft.Xna.Framework.Point(20, 100);
                lblMessage.Size = new Size(80, 760);
                lblMessage.HorizontalAlignment = HorizontalAlignment.Center;
                lblMessage.WrapText = true;
                lblMessage.Font = boxParameters.MessageFont;
                lblMessage.Forecolor = boxParameters.MessageColor;
                lblMessage.DropShadow = true;
                lblMessage.Text = boxParameters.MessageText;
                AddControl(lblMessage);
            }

            // Counts buttons in list order, so the first template gets Value 0, the second 1, and
            // so on; this is the index MessageBox hands to its caller.
            int buttonIndex = 0;
            foreach (Button template in boxParameters.Buttons)
            {
                Button button = new Button();
                button.Location = template.Location;
                button.Size = template.Size;
                button.UpImage = template.UpImage;
                button.PressedImage = template.PressedImage;
                button.Font = template.Font;
                button.Forecolor = template.Forecolor;
                button.PressedForecolor = template.PressedForecolor;
                button.Text = template.Text;
                // Border and shadow settings are fixed here and are not taken from the template.
                button.BorderThickness = 0;
                button.DropShadow = true;
                button.DropShadowDistance = 2f;
                button.Value = buttonIndex;
                button.LeftClicked += new Control.LeftClickHandler(button_LeftClicked);
                AddControl(button);
                buttonIndex++;
            }

            if (boxParameters.BackgroundImage != null)
                BackgroundImage = boxParameters.BackgroundImage;
            BorderThickness = 0;
            BorderColor = Microsoft.Xna.Framework.Color.Silver;
            Backcolor = Microsoft.Xna.Framework.Color.Black;
            Location = new Microsoft.Xna.Framework.Point(0, 0);
            this.FormStyle = FenroNia.FormStyle.None;
            this.Size = new Size(480, 800);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Copies the event to a local before testing it, so the call cannot hit a null delegate
        /// even though MessageBox's handler unhooks itself while it runs. Value is converted back
        /// to the int set in InitializeComponents.
        /// </summary>
        private void button_LeftClicked(Control sender)
        {
            Manager.Input.Handled = true;
            MessageBoxCompleteHandler handler = MessageBoxComplete;
            if (handler != null)
            {
                Button button = (Button)sender;
                handler(System.Convert.ToInt32(button.Value));
            }
        }
        #endregion
    }
}
