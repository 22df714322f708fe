/*
 * Shows a toggle box at the left edge of its bounds, centred vertically, followed by a caption.
 * The constructor hooks the base left-click event. The shared Control update therefore flips
 * Checked and raises CheckChanged when the left button is released inside the bounds. Update then
 * lays out the box and caption and picks the caption colour, and Draw paints from those results.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FenroNia
{
    public class CheckBox : Control
    {
        //Colors
        public Color HoverForecolor = Color.White;
        public Color PressedForecolor = Color.Yellow;

        //Sizes
        public Size CheckboxSize = new Size(24, 24);

        //Images
        readonly Texture2D checked_image;

        //Vectors
        Vector2 TextPosition = new Vector2(0,0);

        //Rectangles
        Rectangle checkbox_area = new Rectangle(0,0,0,0);

        //Colors 
        private Color draw_forecolor = Color.White;

        //Booleans
        public bool Checked = false;
        public CheckBox()
        {
            // The checked texture is read once here, so the shared resources must be loaded before
            // any CheckBox is constructed.
            checked_image = FenroNia.Manager.Resources.checkbox;

            LeftClicked += new Control.LeftClickHandler(CheckBox_LeftClicked);
        }
        //Event Controllers
        public delegate void CheckedHandler(Control sender, bool NewValue);
        public event CheckedHandler CheckChanged;

        void CheckBox_LeftClicked(Control sender)
        {
            // The value is toggled before the event is raised, so handlers receive the new state,
            // which equals Checked.
            this.Checked = !this.Checked;

            if (this.CheckChanged != null)
                this.CheckChanged(this, this.Checked);
        }
        //Functions
        public void Update()
        {
            base.Update();

            //Create a checkbox "button" for the user to click.
            this.checkbox_area.X = this.rectangle.X;
            // Centres the box vertically: bounds Y of 100 and height 40 with a 24-pixel box give
            // 100 + 20 - 12 = 108.
            this.checkbox_area.Y = this.rectangle.Y + (this.rectangle.Height / 2) - (this.CheckboxSize.Height / 2);
            this.checkbox_area.Height = this.CheckboxSize.Height;
            this.checkbox_area.Width = this.CheckboxSize.Width;

            //Calculate text position.
            Vector2 ts = this.Font.MeasureString(this.Text);
            // The caption starts 5 pixels to the right of the box and is centred vertically on its
            // measured height.
            this.TextPosition.X = this.rectangle.X + this.CheckboxSize.Width + 5;
            this.TextPosition.Y = this.rectangle.Y + (this.rectangle.Height / 2) - (ts.Y / 2);

            //Select text color.
            if (this.mouse_inside == true)
            {
                // While the control is enabled, mouse_pressed can be true only with the cursor
                // inside, because the base update clears it whenever the cursor is outside.
                if (this.mouse_pressed == true)
                {
                    this.draw_forecolor = this.PressedForecolor;
                }
                else
                {
                    this.draw_forecolor = this.HoverForecolor;
                }
            }
            else
            {
                this.draw_forecolor = this.Forecolor;
            }
        }
        public void Draw(SpriteBatch sprite_batch)
        {
            //Draw the checkbox "button".
            if (Checked == true)
            {
                // The checked texture ignores Opacity, while the empty white box below is faded by
                // it; the border drawn after surrounds only the box, not the caption.
                sprite_batch.Draw(checked_image, this.checkbox_area, Color.White);
            }
            else
            {
                DrawRectangle(sprite_batch, FenroNia.Manager.Resources.pixel, this.checkbox_area, Color.White, this.Opacity);
            }
            DrawBorder(sprite_batch, this.checkbox_area, this.BorderThickness, this.BorderColor, this.Opacity);
            
            //Draw Text.
            sprite_batch.DrawString(this.Font, this.Text, this.TextPosition, this.draw_forecolor);
        }
    }
}
