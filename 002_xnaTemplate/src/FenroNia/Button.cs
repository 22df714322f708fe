/*
 * Draws a clickable panel that switches to the pressed colours and image while the mouse is held
 * on it, with its text centred in its bounds. Update has to run each frame before Draw. It first
 * calls the shared Control update for bounds and mouse state, then caches the text position and
 * the colours and image that Draw reads. Draw paints the background, the border, the optional
 * shadowed text and then one visible child on top, choosing the child's Draw by its exact runtime
 * type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FenroNia
{
    public class Button : Control
    {
        //Colors
        public Color DropShadowColor = Color.Black;
        public Color HoverBackcolor = Color.Gainsboro;
        public Color HoverForecolor = Color.White;
        public Color PressedBackcolor = Color.White;
        public Color PressedForecolor = Color.Black;

        //Images
        public Texture2D HoverImage = null;
        public Texture2D UpImage = null;
        public Texture2D PressedImage = null;
        public Texture2D OverLayImage = null;
        
        //Vectors
        public Vector2 TextOffset = new Vector2(0, 0);
        /// <summary>
        /// Top-left of the centred text, recomputed on every Update; TextOffset is added only when
        /// drawing, so it shifts the text without changing the centring.
        /// </summary>
        Vector2 TextPosition = new Vector2(0, 0);

        //Booleans
        public bool DropShadow = false;
        public bool FlipHoriz = false;
        public bool FlipVert = false;

        //Floats
        public float DropShadowDistance = 1f;

        //Colors
        private Color draw_backcolor;
        /// <summary>
        /// Colours and image picked by Update for the current state and read by Draw; they keep
        /// their initial values until the first Update runs.
        /// </summary>
        private Color draw_forecolor;

        //Images
        private Texture2D draw_image = null;

        //Functions
        public void Update()
        {
            // Runs first so that rectangle holds this frame's absolute bounds and mouse_pressed
            // reflects this frame's input before both are used below.
            base.Update();

            Vector2 tpos = new Vector2(this.rectangle.X, this.rectangle.Y);
            // Centre of the bounds, using integer halving; subtracting half the text size then
            // gives a centred top-left. Example: bounds (100, 50, 200, 40) and text measuring 60
            // by 20 give (200, 70) - (30, 10) = (170, 60).
            tpos += new Vector2(this.rectangle.Width / 2, this.rectangle.Height / 2);
            Vector2 ts = this.Font != null ? this.Font.MeasureString(this.Text) : Vector2.Zero;
            tpos -= ts / 2;

            this.TextPosition = tpos;

            // Only the pressed flag picks the look: when it is false, the base colours and UpImage
            // are used whether or not the cursor is over the button.
            if (this.mouse_pressed)
            {
                this.draw_backcolor = this.PressedBackcolor;
                this.draw_forecolor = this.PressedForecolor;
                this.draw_image = this.PressedImage;
            }
            else
            {
                this.draw_backcolor = this.Backcolor;
                this.draw_forecolor = this.Forecolor;
                this.draw_image = this.UpImage;
            }
        }
        public void Draw(SpriteBatch sprite_batch)
        {
            if (draw_image != null)
            {
                // The flags combine, so with both set the image is flipped both ways.
                SpriteEffects fx = 0;
                fx = SpriteEffects.None;
                if (FlipHoriz)
                    fx = SpriteEffects.FlipHorizontally;
                if (FlipVert)
                    fx |= SpriteEffects.FlipVertically;

                // The image is tinted by the chosen back colour, with alpha taken from Opacity;
                // for example, Opacity 0.5 gives alpha (int)127.5 = 127.
                Color faded_color = new Color((int)draw_backcolor.R, (int)draw_backcolor.G, (int)draw_backcolor.B, (int)(255 * this.Opacity));
                sprite_batch.Draw(this.draw_image, this.rectangle, null, (Color)faded_color, 0, new Vector2(0, 0), fx, 0);
                // The overlay covers the same bounds in plain white, so it keeps its own colours
                // and ignores both Opacity and the flip flags.
                if (this.OverLayImage != null)
                    sprite_batch.Draw(this.OverLayImage, this.rectangle, new Color(255, 255, 255));
            }
            else
                DrawRectangle(sprite_batch, Manager.Resources.pixel, this.rectangle, this.draw_backcolor, this.Opacity);

            // The border is drawn over the background in both branches; with the default thickness
            // of 0, its strips have zero size.
            DrawBorder(sprite_batch, this.rectangle, this.BorderThickness, this.BorderColor, this.Opacity);

            if (this.Font != null)
            {
                if (this.DropShadow == true)
                {
                    // The shadow copy is drawn first, shifted diagonally by DropShadowDistance
                    // pixels, so the real text covers it; a distance of 2 gives an offset of (2,
                    // 2).
                    Vector2 off = new Vector2(1f, 1f);
                    off *= DropShadowDistance;
                    sprite_batch.DrawString(this.Font, this.Text, this.TextPosition + off + this.TextOffset, this.DropShadowColor);
                }
                sprite_batch.DrawString(this.Font, this.Text, this.TextPosition + this.TextOffset, this.draw_forecolor);
            }

            // The single child is drawn last, so it appears on top. Each control class declares
            // its own Draw instead of overriding a shared one, so the child is cast to its exact
            // runtime type to reach the right method; a child of any unlisted type, including a
            // subclass of a listed one, is not drawn.
            if (this.Child != null)
            {
                if (this.Child.Visible == true)
                {
                    //Draw child objects..
                    if (this.Child.GetType() == typeof(Button))
                    {
                        Button temp = (Button)this.Child;
                        temp.Draw(sprite_batch);
                    }
                    else if (this.Child.GetType() == typeof(Label))
                    {
                        Label temp = (Label)this.Child;
                        temp.Draw(sprite_batch);
                    }
                    else if (this.Child.GetType() == typeof(Slider))
                    {
                        Slider temp = (Slider)this.Child;
                        temp.Draw(sprite_batch);
                    }
                    else if (this.Child.GetType() == typeof(CheckBox))
                    {
                        CheckBox temp = (CheckBox)this.Child;
                        temp.Draw(sprite_batch);
                    }
                    else if (this.Child.GetType() == typeof(Spinner))
                    {
                        Spinner temp = (Spinner)this.Child;
                        temp.Draw(sprite_batch);
                    }
                    else if (this.Child.GetType() == typeof(PictureBox))
                    {
                        PictureBox temp = (PictureBox)this.Child;
                        temp.Draw(sprite_batch);
                    }
                    else if (this.Child.GetType() == typeof(TextBox))
                    {
                        TextBox temp = (TextBox)this.Child;
                        temp.Draw(sprite_batch);
                    }
                    else if (this.Child.GetType() == typeof(KakuroCell))
                    {
                        KakuroCell temp = (KakuroCell)this.Child;
                        temp.Draw(sprite_batch);
                    }
                    else if (this.Child.GetType() == typeof(Dial))
                    {
                        Dial temp = (Dial)this.Child;
                        temp.Draw(sprite_batch);
                    }
                    else if (this.Child.GetType() == typeof(Panorama))
                    {
                        Panorama temp = (Panorama)this.Child;
                        temp.Draw(sprite_batch);
                    }
                } 
            }
        }
    }
}
