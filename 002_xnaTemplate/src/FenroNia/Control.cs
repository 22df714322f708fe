/*
 * Base of the UI controls: it holds the shared layout, colour and font fields and turns Location
 * and Size into absolute bounds. It also tracks the mouse against those bounds to raise enter,
 * leave, press, release and click events. Each derived control calls this Update first in its own
 * Update, then reads rectangle, mouse_inside and mouse_pressed. A control has at most one child,
 * which this Update advances when the child is visible. The two protected helpers draw a filled or
 * outlined rectangle, replacing the colour's alpha with an opacity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FenroNia
{
    public class Control
    {
        //Strings
        public string Text = "";
       
        //Points
        public Point Location = new Point(0,0);

        //Integers
        public int BorderThickness = 0;

        //Colors
        public Color Backcolor = Color.White;
        public Color BorderColor = Color.DimGray;
        public Color Forecolor = Color.White;

        //Booleans
        public bool Visible = true;
        public bool Enabled = true;

        //Elements
        public Control Child = null;
        public SpriteFont Font = null;
        public Control Parent = null;
        public object Value = null;
       
        //Sizes
        public Size Size = new Size(200, 200);

        //Floats
        public float Opacity = 1;

        //Rectangles
        public Rectangle rectangle = new Rectangle(0, 0, 0, 0);

        //Booleans
        protected bool mouse_inside = false;
        /// <summary>
        /// True while either button is held with the cursor inside and input not yet handled; it is
        /// cleared when the cursor leaves.
        /// </summary>
        public bool mouse_pressed = false;
       
        //Event Controllers
        public delegate void MouseEnterHandler(Control sender);
        public event MouseEnterHandler MouseEntered;

        public delegate void MouseLeaveHandler(Control sender);
        public event MouseLeaveHandler MouseLeave;

        public delegate void MousePressedHandler(Control sender);
        /// <summary>
        /// Raised on every frame a button stays held inside, not only on the frame it goes down.
        /// </summary>
        public event MousePressedHandler MousePressed;
        
        public delegate void MouseReleasedHandler(Control sender);
        public event MouseReleasedHandler MouseReleased;

        public delegate void LeftClickHandler(Control sender);
        /// <summary>
        /// Raised on the frame the left button changes from pressed to released while the cursor is
        /// inside, whether or not the press began inside.
        /// </summary>
        public event LeftClickHandler LeftClicked;

        public delegate void RightClickHandler(Control sender);
        public event RightClickHandler RightClicked;
        //Functions
        public void Update()
        {
            // A missing font is replaced by the shared default on every update, so subclasses can
            // measure text after calling this.
            if (this.Font == null)
                this.Font = FenroNia.Manager.Resources.default_font;

            //Update this object's rectangle
            this.rectangle.X = this.Location.X;
            this.rectangle.Y = this.Location.Y;

            // Only the parent's Location is added, not its computed bounds, so just one level of
            // nesting is honoured and a grandparent's offset does not carry down. Example:
            // Location (10, 5) under a parent at (100, 200) gives bounds at (110, 205).
            if (this.Parent != null)
            {
                this.rectangle.X += this.Parent.Location.X;
                this.rectangle.Y += this.Parent.Location.Y;
            }

            this.rectangle.Width = this.Size.Width;
            this.rectangle.Height = this.Size.Height;

            // While the control is disabled, no mouse events fire, and mouse_inside and
            // mouse_pressed keep whatever values they last had.
            if (this.Enabled == true)
            {
                bool xin = false;
                Vector2 pos = new Vector2((float)Manager.Input.mouse_state.X, (float)Manager.Input.mouse_state.Y);
                // Both edges count as inside: for a 200-wide control at X 0, cursor X from 0
                // through 200 all hit.
                if (pos.X >= this.rectangle.X && pos.X <= this.rectangle.X + this.rectangle.Width && pos.Y >= this.rectangle.Y && pos.Y <= this.rectangle.Y + this.rectangle.Height)
                    xin = true;

                // Once input is marked handled, the control behaves as if the cursor were outside
                // and raises MouseLeave if the cursor was inside.
                if (xin == true && Manager.Input.Handled == false)
                {
                    //Mouse Entered.
                    if (!this.mouse_inside)
                    {
                        this.mouse_inside = true;
                        if (this.MouseEntered != null)
                            this.MouseEntered(this);
                    }

                    //Pressed
                    if (Manager.Input.mouse_state.LeftButton == ButtonState.Pressed || Manager.Input.mouse_state.RightButton == ButtonState.Pressed)
                    {
                        // Either button counts as pressed, and both the flag and the event are
                        // refreshed every frame from the current state.
                        this.mouse_pressed = true;
                        if (this.MousePressed != null)
                            this.MousePressed(this);
                    }
                    else
                    {
                        this.mouse_pressed = false;
                    }

                    //Released
                    if (Manager.Input.previous_mouse_state.LeftButton == ButtonState.Pressed && Manager.Input.mouse_state.LeftButton == ButtonState.Released)
                    {
                        // A release is a change from pressed to released between the previous and
                        // current mouse states, so it fires once per release; MouseReleased fires
                        // only for the left button.
                        if (this.MouseReleased != null)
                            this.MouseReleased(this);
                        if (this.LeftClicked != null)
                            this.LeftClicked(this);
                    }

                    // Right clicks use the same transition test but raise only RightClicked.
                    if (Manager.Input.previous_mouse_state.RightButton == ButtonState.Pressed && Manager.Input.mouse_state.RightButton == ButtonState.Released)
                    {
                        if (this.RightClicked != null)
                            this.RightClicked(this);
                    }
                }
                else
                {
                    if (this.mouse_inside)
                    {
                        //Mouse Left.
                        if (this.MouseLeave != null)
                            this.MouseLeave(this);
                    }

                    // Both flags are cleared here, so a release after dragging out of the bounds
                    // raises no click.
                    this.mouse_pressed = false;
                    this.mouse_inside = false;
                }
            }

            // Subclasses declare their own Update instead of overriding this one, so calling
            // Update through a Control reference runs only this base version. For that reason the
            // child is cast to its exact runtime type to reach its own Update; a child of any
            // unlisted type, including a subclass of a listed one, is not updated.
            if (this.Child != null)
            {
                if (this.Child.Visible == true)
                {
                    //Update child objects..
                    if (this.Child.GetType() == typeof(Button))
                    {
                        Button temp = (Button)this.Child;
                        temp.Update();
                    }
                    else if (this.Child.GetType() == typeof(Label))
                    {
                        Label temp = (Label)this.Child;
                        temp.Update();
                    }
                    else if (this.Child.GetType() == typeof(Slider))
                    {
                        Slider temp = (Slider)this.Child;
                        temp.Update();
                    }
                    else if (this.Child.GetType() == typeof(CheckBox))
                    {
                        CheckBox temp = (CheckBox)this.Child;
                        temp.Update();
                    }
                    else if (this.Child.GetType() == typeof(Spinner))
                    {
                        Spinner temp = (Spinner)this.Child;
                        temp.Update();
                    }
                    else if (this.Child.GetType() == typeof(PictureBox))
                    {
                        PictureBox temp = (PictureBox)this.Child;
                        temp.Update();
                    }
                    else if (this.Child.GetType() == typeof(TextBox))
                    {
                        TextBox temp = (TextBox)this.Child;
                        temp.Update();
                    }
                    else if (this.Child.GetType() == typeof(KakuroCell))
                    {
                        KakuroCell temp = (KakuroCell)this.Child;
                        temp.Update();
                    }
                    else if (this.Child.GetType() == typeof(Dial))
                    {
                        Dial temp = (Dial)this.Child;
                        temp.Update();
                    }
                    else if (this.Child.GetType() == typeof(Panorama))
                    {
                        Panorama temp = (Panorama)this.Child;
                        temp.Update();
                    }
                }
            }
        }
        /// <summary>
        /// Draws four strips just inside the bounds, so the corners are painted twice. Example:
        /// bounds (10, 10, 100, 50) with thickness 2 give top (10, 10, 100, 2), bottom (10, 58,
        /// 100, 2), left (10, 10, 2, 50) and right (108, 10, 2, 50).
        /// </summary>
        protected void DrawBorder(SpriteBatch sprite_batch, Rectangle bounds, int thickness, Color color, float opacity)
        {
            // The colour's RGB is kept and its alpha replaced by opacity, so any alpha already in
            // the colour is ignored.
            Color faded_color = new Color(new Vector4(color.ToVector3(), opacity));
            sprite_batch.Draw(Manager.Resources.pixel, new Rectangle(bounds.X, bounds.Y, bounds.Width, thickness), faded_color);
            sprite_batch.Draw(Manager.Resources.pixel, new Rectangle(bounds.X, bounds.Y + bounds.Height - thickness, bounds.Width, thickness), faded_color);
            sprite_batch.Draw(Manager.Resources.pixel, new Rectangle(bounds.X, bounds.Y, thickness, bounds.Height), faded_color);
            sprite_batch.Draw(Manager.Resources.pixel, new Rectangle(bounds.X + bounds.Width - thickness, bounds.Y, thickness, bounds.Height), faded_color);
        }
        /// <summary>
        /// Stretches the given image over the bounds with the same alpha replacement; the shown
        /// callers pass the shared pixel texture to get a flat fill.
        /// </summary>
        protected void DrawRectangle(SpriteBatch sprite_batch, Texture2D image, Rectangle bounds, Color color, float opacity)
        {
            Color faded_color = new Color(new Vector4(color.ToVector3(), opacity));
            sprite_batch.Draw(image, bounds, faded_color);
        }
    }
}
