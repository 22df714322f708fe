/*
 * Shows one modal message box at a time through static members. A caller fills a Parameters object
 * with fonts, texts, images and buttons. Show then builds a MessageBoxForm from it, hooks the
 * form's completion event and shows it. When a button is clicked, the form reports that button's
 * index; the box closes itself and only then passes the index to the delegate given to Show.
 * messageForm and OnComplete are shared static state: Show sets both and CloseMessageBox clears
 * both.
 */
namespace FenroNia
{
    public class MessageBox
    {
        #region Subtypes
        /// <summary>
        /// Receives the zero-based position of the clicked button in Parameters.Buttons, e.g. 0 for
        /// the first button added.
        /// </summary>
        public delegate void OnCompleteHandler(int buttonIndex);

        /// <summary>
        /// Layout template for one box. MessageBoxForm copies its images and buttons into new
        /// controls, so one Parameters object can be shown again and again.
        /// </summary>
        public class Parameters
        {
            public Microsoft.Xna.Framework.Graphics.Texture2D BackgroundImage;
            public Microsoft.Xna.Framework.Graphics.SpriteFont HeaderFont;
            public Microsoft.Xna.Framework.Graphics.SpriteFont MessageFont;
            public System.Collections.Generic.List<Button> Buttons = new System.Collections.Generic.List<Button>();
            public Microsoft.Xna.Framework.Color HeaderColor = Microsoft.Xna.Framework.Color.White;
            public string HeaderText = "";
            public System.Collections.Generic.List<PictureBox> Images = new System.Collections.Generic.List<PictureBox>();
            public Microsoft.Xna.Framework.Color MessageColor = Microsoft.Xna.Framework.Color.White;
            public string MessageText = "";

            public Parameters()
            {
            }

            public void SetHeader(Microsoft.Xna.Framework.Graphics.SpriteFont _font, string _text, Microsoft.Xna.Framework.Color _color)
            {
                HeaderFont = _font;
                HeaderText = _text;
                HeaderColor = _color;
            }

            public void SetMessage(Microsoft.Xna.Framework.Graphics.SpriteFont _font, string _text, Microsoft.Xna.Framework.Color _color)
            {
                MessageFont = _font;
                MessageText = _text;
                MessageColor = _color;
            }

            public void AddImage(Microsoft.Xna.Framework.Graphics.Texture2D _image, Microsoft.Xna.Framework.Rectangle _bounds, Microsoft.Xna.Framework.Color _color)
            {
                PictureBox picture = new PictureBox();
                picture.BackgroundImage = _image;
                picture.Location = new Microsoft.Xna.Framework.Point(_bounds.X, _bounds.Y);
                picture.Size = new Size(_bounds.Height, _bounds.Width);
                picture.Backcolor = _color;
                Images.Add(picture);
            }

            /// <summary>
            /// Both forecolors get the same color, so the text color stays the same when the button
            /// is pressed. The two textures give the up and pressed looks.
            /// </summary>
            public void AddButton(Microsoft.Xna.Framework.Graphics.SpriteFont _font, Microsoft.Xna.Framework.Graphics.Texture2D _image, Microsoft.Xna.Framework.Graphics.Texture2D _downImage, string _text, Microsoft.Xna.Framework.Rectangle _bounds, Microsoft.Xna.Framework.Color _color)
            {
                Button button = new Button();
                button.Font = _font;
                button.UpImage = _image;
                button.PressedImage = _downImage;
                button.Text = _text;
                button.Forecolor = _color;
                button.PressedForecolor = _color;
                button.Location = new Microsoft.Xna.Framework.Point(_bounds.X, _bounds.Y);
                button.Size = new Size(_bounds.Height, _bounds.Width);
                Buttons.Add(button);
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Null until assigned from outside this class. ShowOKBox and ShowYesNoBox need them set
        /// when they are called with null parameters.
        /// </summary>
        public static Parameters DefaultOkayParameters = null;
        public static Parameters DefaultYesNoParameters = null;
        /// <summary>
        /// The open form, or null when no box is shown; IsMessageBoxActive tests exactly this.
        /// </summary>
        public static MessageBoxForm messageForm = null;

        public static event OnCompleteHandler OnComplete;
        #endregion

        #region Constructor
        public MessageBox()
        {
        }
        #endregion

        #region Properties
        public static bool IsMessageBoxActive
        {
            get { return messageForm != null; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Valid only while a box is open, since it dereferences messageForm. It clears OnComplete
        /// and unhooks the form before removing it from the manager, so a closed form can no longer
        /// reach this class's callback.
        /// </summary>
        public static void CloseMessageBox()
        {
            OnComplete = null;
            messageForm.MessageBoxComplete -= new MessageBoxForm.MessageBoxCompleteHandler(messageForm_MessageBoxComplete);
            messageForm.Hide();
            Internal.Manager.RemoveForm(messageForm);
            messageForm = null;
        }

        public static void Show(Parameters _params, OnCompleteHandler _eventDelegate)
        {
            // Sets the shared input Handled flag before the box opens, as the form's button
            // handler also does on each click.
            Manager.Input.Handled = true;
            // A box still open is closed first, dropping its callback, so the new one stands alone.
            if (IsMessageBoxActive)
                CloseMessageBox();
            // The delegate is added only after any old box is closed, because CloseMessageBox sets
            // OnComplete to null.
            if (_eventDelegate != null)
                OnComplete += _eventDelegate;
            messageForm = new MessageBoxForm(_params);
            messageForm.MessageBoxComplete += new MessageBoxForm.MessageBoxCompleteHandler(messageForm_MessageBoxComplete);
            messageForm.Show();
        }

        /// <summary>
        /// Writes the texts into the given Parameters, or into DefaultOkayParameters when none is
        /// given, so that object keeps the last texts shown. No callback is attached.
        /// </summary>
        public static void ShowOKBox(Parameters _params, string _headerText, string _messageText)
        {
            if (_params != null)
            {
                _params.HeaderText = _headerText;
                _params.MessageText = _messageText;
                Show(_params, null);
                return;
            }
            DefaultOkayParameters.HeaderText = _headerText;
            DefaultOkayParameters.MessageText = _messageText;
            Show(DefaultOkayParameters, null);
        }

        /// <summary>
        /// Works like ShowOKBox but falls back to DefaultYesNoParameters and passes the callback
        /// on; the callback receives the clicked button's index.
        /// </summary>
        public static void ShowYesNoBox(Parameters _params, string _headerText, string _messageText, OnCompleteHandler _eventDelegate)
        {
            if (_params != null)
            {
                _params.HeaderText = _headerText;
                _params.MessageText = _messageText;
                Show(_params, _eventDelegate);
                return;
            }
            DefaultYesNoParameters.HeaderText = _headerText;
            DefaultYesNoParameters.MessageText = _messageText;
            Show(DefaultYesNoParameters, _eventDelegate);
        }
        #endregion

        #region Event Handlers
        private static void messageForm_MessageBoxComplete(int buttonIndex)
        {
            // Copied to a local before the close clears it. The box is closed before the callback,
            // so a box opened inside the callback stays open.
            OnCompleteHandler handler = OnComplete;
            CloseMessageBox();
            if (handler != null)
                handler(buttonIndex);
        }
        #endregion
    }
}
