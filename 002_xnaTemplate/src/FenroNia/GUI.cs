using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace FenroNia
{
    #region Label

    public class Label : Control
    {
        #region Public Variables

        /// <summary>Settings to control the drop shadow used with all visual elements.
        /// This setting can be turned off by setting DropShadow to false.
        /// It has a color and distance setting when specified.
        /// </summary>
        public bool DropShadow = true;
        public Color DropShadowColor = Color.Black;
        public float DropShadowDistance = 1;

        public float Angle;

        public Vector2 TextOffset = new Vector2(0,0);

        /// <summary>
        /// This is the image used for the background of the Label. If it is null then the BackColor is used.
        /// </summary>
        public Texture2D BackgroundImage;

        /// <summary>
        /// When true the Label will draw the Backcolor as a back rectangle for the whole label. This is useful when you want to have the label
        /// backcolor be different from the backcolor of the parent.
        /// </summary>
        public bool DrawBackcolor;

        /// <summary>
        /// The horizontal alignment of the text in the Label.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment;

        /// <summary>
        /// Image drawn on top of the background image. This image will not have color applied to it.
        /// </summary>
        public Texture2D OverlayImage;

        /// <summary>
        /// The vertical alignment of the text in the Label.
        /// </summary>
        public VerticalAlignment VerticalAlignment;

        /// <summary>
        /// If true then the text will be wrapped to fit inside the boundary of the Label.
        /// </summary>
        public bool WrapText;

        #endregion Public Variables

        #region Private Variables

        /// <summary>List of all text lines contained in the Text string.
        /// </summary>
        private readonly List<string> text_lines = new List<string>();

        /// <summary>List of all text line positions left over after the text has been word wrapped and aligned.
        /// </summary>
        private readonly List<Vector2> text_positions = new List<Vector2>();

        #endregion Private Variables

        #region Constructors

        public Label()
        {
            BorderThickness = 0;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>Recalculates the alignment of the text and redraws the Label.
        /// </summary>
        public void Update()
        {
            base.Update();
            text_lines.Clear();
            if (WrapText)
            {
                string UpdatedText = Text;
                // Windows line breaks are turned into a standalone marker word, so the split on
                // spaces keeps them as forced breaks. A lone "\n" is not converted and stays
                // inside a word.
                UpdatedText = UpdatedText.Replace("\r\n", " ~CRLF~ ");
                string[] words = UpdatedText.Split(' ');
                string line = ""; // Where the current line is at during the calculation. This will be added to the list text_lines at the end.
                foreach (string word in words)
                {
                    if (word == "~CRLF~")
                    {
                        text_lines.Add(line);
                        line = "";
                        continue;
                    }

                    // The candidate is measured with a leading space, and a line that overflows is
                    // pushed before the current word is added. A single word wider than the label
                    // therefore still ends up alone on an overlong line, with no empty line before it.
                    string buffer = line + " " + word; // buffer is the candidate line for the label.
                    if (Font.MeasureString(buffer).X > Size.Width && line != "")
                    {
                        // last line is too long add it to the text lines.
                        text_lines.Add(line);
                        line = "";
                    }
                    // Every kept line ends with a trailing space, and that space counts toward the
                    // measured width used for Center and Right alignment.
                    line = line + word + " ";
                }

                // Add the last line to the textlines.
                if (line != "")
                {
                    text_lines.Add(line);
                }
            }
            else
            {
                text_lines.Add(Text);
            }

            // Update the aligned text positions.
            text_positions.Clear();
            {
				for(int i = 0; i < text_lines.Count; i++)
				{
					Vector2 text_size = Font.MeasureString(text_lines[i]);
					// Each line is placed at its own measured height times its index, which
					// assumes every line has the same height.
					Vector2 position = new Vector2(rectangle.X, rectangle.Y + (i * text_size.Y));
					
					switch (HorizontalAlignment)
					{
                        case HorizontalAlignment.Center:
							position.X += (rectangle.Width/2) - (text_size.X/2);
							break;
                        case HorizontalAlignment.Right:
							position.X += (rectangle.Width) - (text_size.X);
							break;
					}
					// Vertical alignment places the whole block of lines, each line's height
					// standing for every line's.
					switch (VerticalAlignment)
					{
					case VerticalAlignment.Center:
						position.Y += (rectangle.Height/2) - (text_lines.Count * text_size.Y/2);
						break;
                    case VerticalAlignment.Bottom:
						position.Y += (rectangle.Height) - (text_lines.Count * text_size.Y);
						break;
					}
					text_positions.Add(position);
				}
			}
        }

        /// <summary>Draws the label.
        /// Call the Window's Draw method to render all controls then call sprite_batch.End() to complete the drawing process.
        /// </summary>
        public void Draw(SpriteBatch sprite_batch)
        {
            if (DrawBackcolor)
            {
                // The back rectangle is drawn before both images, so they show over it.
                sprite_batch.Draw(Manager.Resources.pixel, rectangle, Backcolor);
            }

            if (BackgroundImage != null)
            {
                // The image is tinted with Backcolor and faded by Opacity. OverlayImage below is
                // tinted the same way.
                sprite_batch.Draw(BackgroundImage, rectangle, new Color(new Vector4(Backcolor.ToVector3(), Opacity)));
            }

			if (OverlayImage != null)
            {
                sprite_batch.Draw(OverlayImage, rectangle, new Color(new Vector4(Backcolor.ToVector3(), Opacity)));
            }

            for (int i = 0; i < text_lines.Count; i++)
            {
                if (Angle == 0)
                {                
	                if (DropShadow)
		            {
		                Vector2 drop_shadow_offset = new Vector2(1, 1);
		                drop_shadow_offset = drop_shadow_offset * DropShadowDistance;
	                    // The shadow sits DropShadowDistance pixels down and to the right.
	                    sprite_batch.DrawString(Font, text_lines[i], text_positions[i] + drop_shadow_offset + TextOffset, DropShadowColor);
					}

                    sprite_batch.DrawString(Font, text_lines[i], text_positions[i] + TextOffset, Forecolor);
                }
                else
                {
                    if (DropShadow)
                    {
                        sprite_batch.DrawString(Font, text_lines[i], text_positions[i] + TextOffset + new Vector2(1, 1) * DropShadowDistance, DropShadowColor, Angle, new Vector2(0, 0), 1f, SpriteEffects.None, 1);
                    }
                    sprite_batch.DrawString(Font, text_lines[i], text_positions[i] + TextOffset, Forecolor, Angle, new Vector2(0, 0), 1f, SpriteEffects.None, 1);
                }
            }

			// The border's shadow is a black copy of the border, offset by 1 pixel and drawn
			// before the real border so it sits underneath.
			if (DropShadow)
            {
                DrawBorder(sprite_batch, new Rectangle(rectangle.X + 1, rectangle.Y + 1, rectangle.Width, rectangle.Height), BorderThickness, Color.Black, Opacity);
			}
            DrawBorder(sprite_batch, rectangle, BorderThickness, BorderColor, Opacity);
        }

        #endregion Public Methods
    }

    #endregion Label
	
    #region Page

    public class Page : Control
    {
        #region Public Variables

        /// <summary>The Background image is drawn at full window size if not null. If it is null then the BackColor is used.
        /// </summary>
        public Texture2D BackgroundImage;

        /// <summary> List of all the control the page contains.
        /// </summary>
        public List<Control> Controls = new List<Control>();
        public float ListOffset;

        public bool UserInteracting;

        #endregion Public Variables

        #region Private Variables
        public Vector2 UILocation = new Vector2(0, 0);

        #endregion Private Variables

        #region Constructors

        public Page()
        {
            BorderThickness = 0;
        }

        #endregion Constructors

        #region Public Methods

        public void AddControl(Control control)
        {
            // Null and duplicate controls are ignored. Adding a control sets this page as its
            // parent.
            if (control != null && !Controls.Contains(control))
            {
                control.Parent = this;
                Controls.Add(control);
            }
        }

        public void RemoveControl(Control control)
        {
            Controls.Remove(control);
            // A null control makes Controls.Remove return false, and this line then throws.
            control.Parent = null;
        }

		/// <summary>Update runs the logic for the page of the game currently being displayed.
        /// Actual drawing of the page to the screen is handled by Draw() below.
        /// </summary>
        public void Update()
        {
            // call the controls inside the window to handles update events.
            Location.X = ((Form)Parent).PageLocation.X + (int)UILocation.X + (int)ListOffset;
            Location.Y = ((Form)Parent).PageLocation.Y + (int)UILocation.Y;

			base.Update();
            for (int i = 0; i < Controls.Count; i++)
            {
                Control control = Controls[i];
                // Children always take the page's opacity, which overwrites any opacity set on
                // them directly.
                control.Opacity = Opacity;
                
                if (control.Visible)
                {
                    // Dispatch uses exact types, so a subclass of a listed control is neither
                    // updated nor drawn. A new control type has to be added to both this list and
                    // the one in Draw.
                    if (control.GetType() == typeof(Button))
                    {
                        ((Button)control).Update();
                    }
                    else if (control.GetType() == typeof(Label))
                    {
                        ((Label)control).Update();
                    }
                    else if (control.GetType() == typeof(Slider))
                    {
                        ((Slider)control).Update();
                    }
                    else if (control.GetType() == typeof(CheckBox))
                    {
                        ((CheckBox)control).Update();
                    }
                    else if (control.GetType() == typeof(Spinner))
                    {
                        ((Spinner)control).Update(); 
                    }
                    else if (control.GetType() == typeof(PictureBox))
                    {
                        ((PictureBox)control).Update();
                    }
                    else if (control.GetType() == typeof(TextBox))
                    {
                        ((TextBox)control).Update();
                    }
                    else if (control.GetType() == typeof(KakuroCell))
                    {
                        ((KakuroCell)control).Update();
                    }
                    else if (control.GetType() == typeof(Dial))
                    {
                        ((Dial)control).Update();
                    }
					else if (control.GetType() == typeof(Panorama))
                    {
                        ((Panorama)control).Update();
                    }
            	}
			}
        }

        /// <summary>Draw draws the Page of the game GUI to the screen.
        /// </summary>
        public void Draw(SpriteBatch sprite_batch)
        {
            if (BackgroundImage != null)
            {
                sprite_batch.Draw(BackgroundImage, rectangle, new Color(new Vector4(Backcolor.ToVector3(), Opacity)));
            }

            // call the controls inside the window to draw.
            for (int i = 0; i < Controls.Count; i++)
            {
                Control control = (Control)Controls[i];

                // Enabled is reset for every child on each draw. While UserInteracting is true,
                // all children are disabled, whether visible or not.
                control.Enabled = UserInteracting == false;
                
                if (control.Visible)
                {
                    if (control.GetType() == typeof(Button))
                    {
                        ((Button)control).Draw(sprite_batch);
                    }
                    else if (control.GetType() == typeof(Label))
                    {
                        ((Label)control).Draw(sprite_batch);
                    }
                    else if (control.GetType() == typeof(Slider))
                    {
                        ((Slider)control).Draw(sprite_batch);
                    }
                    else if (control.GetType() == typeof(CheckBox))
                    {
                        ((CheckBox)control).Draw(sprite_batch);
                    }
                    else if (control.GetType() == typeof(Spinner))
                    {
                        ((Spinner)control).Draw(sprite_batch);
                    }
                    else if (control.GetType() == typeof(PictureBox))
                    {
                        ((PictureBox)control).Draw(sprite_batch);
                    }
                    else if (control.GetType() == typeof(TextBox))
                    {
                        ((TextBox)control).Draw(sprite_batch);
                    }
                    else if (control.GetType() == typeof(KakuroCell))
                    {
                        ((KakuroCell)control).Draw(sprite_batch);
                    }
                    else if (control.GetType() == typeof(Dial))
                    {
                        ((Dial)control).Draw(sprite_batch);
                    }
					else if (control.GetType() == typeof(Panorama))
                    {
                        ((Panorama)control).Draw(sprite_batch);
                    }
				}
			}	
            DrawBorder(sprite_batch, rectangle, BorderThickness, BorderColor, Opacity);
        }

        #endregion Public Methods
    }

    #endregion Page

public class Panorama : Control
    {
		public List<Form> SubForms = new List<Form>();

		public Panorama()
        {
            BorderThickness = 0;
        }
		
		
        public void Update()
        {
			base.Update();
        }

        public void Draw(SpriteBatch sprite_batch)
        {
        }
    }

	
    #region PictureBox

    public class PictureBox : Control
    {
        #region Public Variables

		public float Angle;
        public Texture2D BackgroundImage;
        public bool CropImage;
        public Rectangle CropRectangle;

        private Rectangle Bounds;
        private Vector2 Origin;
		
        #endregion Public Variables

		#region Public Methods


        /// <summary>Recalculates the sprite bounds and origin of the PictureBox.
        /// </summary>
        public void Update()
        {
            if (BackgroundImage != null && !BackgroundImage.IsDisposed)
            {
                // The bounds and origin are only used by the rotated, uncropped draw path.
                SpriteConfig sprite_config = Utilities.SetSpriteParameters(BackgroundImage, new Vector2(Location.X, Location.Y), Size.Height, Size.Width, new Vector2(0,0));
                Origin = sprite_config.Origin;
                Bounds = sprite_config.Bounds;
            }
            base.Update();
        }

        /// <summary>Draws the picturebox.
        /// Call the Window's Draw method to render all controls then call sprite_batch.End() to complete the drawing process.
        /// </summary>
        public void Draw(SpriteBatch sprite_batch)
        {
            if (BackgroundImage != null && !BackgroundImage.IsDisposed)
            {
                if (Angle != 0)
                {
                    if (CropImage)
                    {
                        // In the rotated cropped path the rotation origin is the top-left corner.
                        // The uncropped path uses the computed Origin instead.
                        sprite_batch.Draw(BackgroundImage, rectangle, CropRectangle,
                                          new Color(new Vector4(Backcolor.ToVector3(), Opacity)), Angle, new Vector2(0, 0),
                                          SpriteEffects.None, 1);
                    }
                    else
                    {
                        sprite_batch.Draw(BackgroundImage, Bounds, null,
                                          new Color(new Vector4(Backcolor.ToVector3(), Opacity)), Angle, Origin, SpriteEffects.None, 1);
                    }
                }
                else
                {
                    if (CropImage)
                    {
                        sprite_batch.Draw(BackgroundImage, rectangle, CropRectangle,
                                          new Color(new Vector4(Backcolor.ToVector3(), Opacity)));
                    }
                    else
                    {
                        sprite_batch.Draw(BackgroundImage, rectangle,
                                          new Color(new Vector4(Backcolor.ToVector3(), Opacity)));
                    }
                }
            }
            DrawBorder(sprite_batch, rectangle, BorderThickness, BorderColor, Opacity);
        }

        #endregion Public Methods
    }

    #endregion PictureBox

    #region Slider

    public class Slider : Control
    {
        #region Delegates

        public delegate void ValueChangedHandler(Control sender);

        #endregion Delegates

        #region Public Variables

        public decimal CurrentValue = 5;

        public decimal LargeChange = 1;

        public decimal MaximumValue = 10;

        public decimal MinimumValue = 0;

        public int SliderBarHeight = 8;

        public int SliderButtonHeight = 20; // Used the make the slider button the same aspect ratio as the image.

        public int SliderButtonWidth = 20; // Used the make the slider button the same aspect ratio as the image.

        public decimal SmallChange = 0.1M;

        public Texture2D SliderBarImage;

        public Texture2D SliderButtonHoverImage;

        public Texture2D SliderButtonPressImage;

        public Texture2D SliderButtonUpImage;

        #endregion Public Variables

        #region Private Variables

        /// <summary>Last value saved allows the slider to detect when a ValueChanged event has done one as a result of user input.
        /// </summary>
        private decimal LastValue;

        private bool drag_handled;

        private bool dragging;

        private Button slider_button;

        private Rectangle slider_bar = new Rectangle(0, 0, 0, 0);

        #endregion Private Variables

        #region Constructors

        public Slider()
        {
            LeftClicked += Slider_LeftClicked;

            LastValue = CurrentValue;
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// A click on the bar moves the value by one LargeChange toward the side that was clicked,
        /// clamped to the range. The click's fraction along the bar is compared with the current
        /// value's fraction of the range. On a 0 to 10 slider at 5, a click at 30% of the bar
        /// lowers the value to 4.
        /// </summary>
        private void Slider_LeftClicked(Control sender)
        {
            if (!drag_handled)
            {
                int x = Manager.Input.mouse_state.X;
                if (x < slider_bar.X)
                {
                    x = slider_bar.X;
                }
                else if (x > slider_bar.X + slider_bar.Width)
                {
                    x = slider_bar.X + slider_bar.Width;
                }
                float d = x - slider_bar.X; // Get click x relative to the bar's position so it starts at 0
                float w = slider_bar.Width;
                // A zero-width bar makes this 0/0 in float, which gives NaN, and the decimal cast
                // throws.
                decimal percent = (decimal) (d/w);

                decimal val_range = MaximumValue - MinimumValue;
                decimal modded_cv = CurrentValue;
                // Both branches subtract MinimumValue, and for a zero minimum the value is already
                // relative, so modded_cv is always CurrentValue - MinimumValue. For a range of -10
                // to 10 at 0, that gives 10, which is 50% of the range of 20.
                if (MinimumValue > 0)
                {
                    modded_cv = CurrentValue - MinimumValue;
                }
                else if (MinimumValue < 0)
                {
                    modded_cv = CurrentValue - MinimumValue;
                }
                // A MaximumValue equal to MinimumValue makes val_range zero, and this decimal
                // division then throws.
                decimal cv_percent = modded_cv/val_range;
                if (percent < cv_percent && CurrentValue > MinimumValue)
                {
                    if (CurrentValue - LargeChange < MinimumValue)
                    {
                        CurrentValue = MinimumValue;
                    }
                    else
                    {
                        CurrentValue -= LargeChange;
                    }
                }
                else if (percent > cv_percent)
                {
                    if (CurrentValue + LargeChange > MaximumValue)
                    {
                        CurrentValue = MaximumValue;
                    }
                    else
                    {
                        CurrentValue += LargeChange;
                    }
                }

                
            }

            // This is reset on every click, so only the one click that ends a drag is skipped.
            drag_handled = false;
        }

        #endregion Private Methods

        #region Public Methods

        public void Update()
        {
            base.Update();
            // The bar is inset 5 pixels on each side of the control and centred vertically. The
            // thumb placement further down adds the same 5.
            slider_bar.X = rectangle.X + 5;
            slider_bar.Y = rectangle.Y + rectangle.Height/2 - SliderBarHeight/2;
            slider_bar.Width = rectangle.Width - 10;
            slider_bar.Height = SliderBarHeight;

            if (slider_button == null)
            {
                // The thumb is a child Button, created on the first Update so that Parent, Font
                // and the images set after construction are already in place. Images assigned
                // after that first Update do not reach it.
                slider_button = new Button();
                {
                    slider_button.Parent = Parent;
                    slider_button.Font = Font;
                    slider_button.Backcolor = Color.LightGray;
                    slider_button.BorderColor = Color.Black;
                    slider_button.PressedBackcolor = Color.DimGray;

                    slider_button.UpImage = SliderButtonUpImage;
                    slider_button.HoverImage = SliderButtonHoverImage;
                    slider_button.PressedImage = SliderButtonPressImage;
                }
            }
            slider_button.Opacity = Opacity;

            // Drag tracking only runs while no other control has claimed this frame's input.
            if (!Manager.Input.Handled)
            {
                if (slider_button.mouse_pressed == true && dragging == false)
                {
                    dragging = true;
                }
                else if (slider_button.mouse_pressed == false && this.mouse_pressed == false)
                {
                    dragging = false;
                }
                // UPDATE THE SLIDER POSITIONS AND VALUE ACCORDING TO USER INPUT if Button is Hovered or Pressed.
                if (dragging)
                {
                    int x = Manager.Input.mouse_state.X;

                    if (x < slider_bar.X)
                    {
                        x = slider_bar.X;
                    }
                    else if (x > slider_bar.X + slider_bar.Width)
                    {
                        x = slider_bar.X + slider_bar.Width;
                    }

                    decimal d = x - slider_bar.X; // Get click x relative to the bar's position so it starts at 0
                    decimal w = slider_bar.Width;
                    decimal percent = d/w;

                    decimal val_range = MaximumValue - MinimumValue;
                    decimal value = (val_range*percent)+MinimumValue; // Gets us the exact adjusted decimal value.
                    decimal place_holder = 0;
                    int idx = 0;
                    if ((idx = SmallChange.ToString().IndexOf('.')) > -1)
                    {
                        place_holder = Convert.ToDecimal(SmallChange.ToString().Substring(idx + 1).Length); 
                            // isolate place holders
                    }
                    value = Math.Round(value, (int) place_holder);
                    // The counter walks from the current value toward the rounded target in
                    // SmallChange steps, so the value always stays CurrentValue plus a whole
                    // number of steps and can overshoot the target by up to one step. With
                    // CurrentValue 5, SmallChange 0.1 and a target of 6.05, it stops at 6.1. A
                    // SmallChange of zero would never leave these loops.
                    decimal counter = CurrentValue;
                    if (value < counter)
                    {
                        while (counter > value)
                        {
                            counter -= SmallChange;
                        }
                    }
                    else if (value > counter)
                    {
                        while (counter < value)
                        {
                            counter += SmallChange;
                        }
                    }
                    //Reset of the counter is past the min or max
                    if(counter < MinimumValue)
                    {
                        counter = MinimumValue;
                    }
                    else if(counter > MaximumValue)
                    {
                        counter = MaximumValue;
                    }
                    CurrentValue = counter;
                    // This marks the press as a drag, so the LeftClicked that follows the release
                    // is ignored instead of also applying a LargeChange jump.
                    drag_handled = true;
                }
            }

            // Size takes the height argument first here, so these two values end up swapped if the
            // Size constructor takes width then height. They only match while both are 20.
            slider_button.Size = new Size(SliderButtonHeight, SliderButtonWidth);
            float n_x = 0;
            float n_y = Location.Y + rectangle.Height/2 -
                        slider_button.Size.Height/2;
            decimal val_range2 = MaximumValue - MinimumValue;
            decimal modded_cv2 = CurrentValue;
            if (MinimumValue > 0)
            {
                modded_cv2 = CurrentValue - MinimumValue;
            }
            else if (MinimumValue < 0)
            {
                modded_cv2 = CurrentValue - MinimumValue;
            }
            decimal cv_percent = modded_cv2/val_range2;
            decimal slider_max_spacing = slider_bar.Width;
            decimal spaced_bar_pos = slider_max_spacing*cv_percent;
            // The thumb is centred over the value's point on the bar. With a bar 200 wide at 25%
            // of the range, the thumb's centre sits 5 + 50 pixels from Location.X.
            n_x = Location.X + (float) spaced_bar_pos + 5 - slider_button.Size.Width/2;
            slider_button.Location = new Point((int) n_x, (int) n_y);
            slider_button.Update();
            // ValueChanged fires once for each frame in which the value differs from the last
            // frame, whether the change came from dragging, clicking or code.
            if (LastValue != CurrentValue)
            {
                if (ValueChanged != null)
                {
                    ValueChanged(this);
                }
                LastValue = CurrentValue;
            }
        }

        public void Draw(SpriteBatch sprite_batch)
        {
            if (SliderBarImage != null)
            {
                sprite_batch.Draw(SliderBarImage, slider_bar, new Color(new Vector4(Color.White.ToVector3(), Opacity)));
            }
            else
            {
                DrawRectangle(sprite_batch, Manager.Resources.pixel, slider_bar, Backcolor, Opacity);
            }

            DrawBorder(sprite_batch, slider_bar, BorderThickness, BorderColor, Opacity);

            if (slider_button != null)
            {
                slider_button.Draw(sprite_batch);
            }
        }

        public event ValueChangedHandler ValueChanged;

        #endregion Public Methods
    }

    #endregion Slider

    #region Spinner

    public class Spinner : Control
    {
        #region Delegates

        public delegate void SelectedIndexChangedHandler(Control sender, int Index);

        #endregion Delegates

        #region Public Variables

        public List<string> Items = new List<string>();

        public int SelectedIndex = -1;

        public Texture2D EntryImage;

        public Texture2D SelectorImage;

        #endregion Public Variables

        #region Private Variables

        /// <summary>The LastSelected saved on the last update.
        /// </summary>
        private int LastSelected = -1;

        private Vector2 center_position = new Vector2(0, 0);

        private Rectangle center_selected = new Rectangle(0, 0, 0, 0);

        //Index of selected item

        private int current_item = -1;

        // Tap amount before the rate stops

        private float deceleration = 0.5f;

        //DisplayItem list created

        public List<DisplayItem> display_items = new List<DisplayItem>();

        private DisplayItem center_item;

        private bool is_dragging;

        private int item_size;

        private int last_items = -1;

        private float last_rate;

        //Number of items to loopback

        private int loopback_width;


        //Max drag rate

        private float maximum_rate = 50;

        //Drag rate

        private float rate;

        //Tap counter for positional adjust

        private long tapped_down;

        //Amount to adjust the display until the zero reaches the center

        private float zero_adjust;

        #endregion Private Variables

        #region Constructors

        public Spinner()
        {
        }

        #endregion Constructors

        #region Public Methods

        public void RegenerateDisplay()
        {
            //To be used when Items are added dynamically and need to be drawn.
            last_items = -1;
        }

        public void Update()
        {
            base.Update();

            center_position = new Vector2(rectangle.X + rectangle.Width/2, rectangle.Y + rectangle.Height/2);

            // Items are square, with their side equal to the control's height.
            item_size = rectangle.Height;
            // Display items are rebuilt only when the item count changes, so replacing items
            // without changing the count needs RegenerateDisplay. A rebuild places items from x =
            // 0, not from the control's own position.
            if (last_items != Items.Count)
            {
                //Clear display items
                display_items.Clear();
                center_item = null;

                // Create the display items
                for (int i = 0; i < Items.Count; i++)
                {
                    DisplayItem d = new DisplayItem();
                    d.Value = Items[i];
                    d.Index = i;
                    d.DrawRectangle = new Rectangle(i*item_size, 9, item_size, item_size);
                    display_items.Add(d);
                }

                //Force an update if the number of items changed
                last_items = Items.Count;
            }

            if (mouse_pressed)
            {
                //Checks if the mouse input is already handled
                if (!Manager.Input.Handled)
                {
                    // Starting point of drag (sets a Tick Count)
                    // Used to add an adjustment after movement for a positional correct on center.
                    if (Manager.Input.mouse_state.LeftButton == ButtonState.Pressed &&
                             Manager.Input.previous_mouse_state.LeftButton == ButtonState.Released)
                    {
                        is_dragging = true;
                        tapped_down = Environment.TickCount;
                    }
                        // While draggin, set rate to deltaX of touch screen coordinates
                    else if (Manager.Input.mouse_state.LeftButton == ButtonState.Pressed &&
                                  Manager.Input.previous_mouse_state.LeftButton == ButtonState.Pressed)
                    {
                        // While the finger is held down, the rate is that frame's horizontal
                        // movement, capped at ±50 pixels per frame.
                        rate = Manager.Input.mouse_state.X - Manager.Input.previous_mouse_state.X;
                        if (rate > maximum_rate)
                        {
                            //This code is probably not efficient, but it's readable. It does work.
                            rate = maximum_rate;
                        }
                        else if (rate < -maximum_rate)
                        {
                            rate = -maximum_rate;
                        }
                    }
                }
                    // Not dragging any longer
            }
            else if (rate != 0)
            {
                if (rate < 0)
                    rate = rate + deceleration; // Automatically increments the rate until 0 is reached,	
                else if (rate > 0)
                    rate = rate - deceleration; // this allows items to slow down until it is at zero, while adding in the deceleration process to allow smooth transition

                if (Math.Abs(rate) < deceleration)
                {
                    //motion is less than adjustment, cancel out motion.
                    rate = 0;
                }
            }
                // Motion is zero, and we've just reached zero motion. This is the tap up event.
            else if (Manager.Input.mouse_state.LeftButton == ButtonState.Released &&
                          Manager.Input.previous_mouse_state.LeftButton == ButtonState.Pressed)
            {
                // If the tapped_down count is smaller than this amount of mils in the timer, it is a tap event
                // If the touch event went slower than this amount of time, we register it as a drag event.
                // We only want the zeroing adjustment if we are counting in mils, so if this tap got cancelled due to overtime
                // the zero_adjust won't be done.
                if (Environment.TickCount - tapped_down < 500)
                {
                    // Get the current x,y position of the touch event. We could probably use the rate, but the touch event should
                    // be identical while zeroed.
                    Vector2 xy_pos = new Vector2((int) Manager.Input.mouse_state.X, (int) Manager.Input.mouse_state.Y);

                    for (int i = 0; i < display_items.Count; i++)
                    {
                        if (RectangleContains(xy_pos, display_items[i].DrawRectangle))
                        {
                            // Grab the center item so we can align it correctly.
                            center_item = display_items[i];
                            //Grab the true center which is the center of window + half of a single item size.
                            int custom_center = (int) center_position.X + (item_size/2);
                            //Solves for the exact adjust rate needed to move the center item to the center.
                            int adjust_rate = custom_center - (center_item.DrawRectangle.X + center_item.DrawRectangle.Width);
                            if (adjust_rate != 0)
                            {
                                foreach (DisplayItem t in display_items)
                                {
                                    t.DrawRectangle.X += adjust_rate;
                                }
                            }
                            break;
                            // Zero of list found no need to continue.
                        }
                    }
                }
                // Zero any amount of time, and zero the tap down value.
                tapped_down = 0;
            }
            else if (rate == 0 && center_item != null)
            {
                int custom_center = (int) center_position.X + (item_size/2);
                int adjust_rate = custom_center - (center_item.DrawRectangle.X + center_item.DrawRectangle.Width);
                if (adjust_rate != 0)
                {
                    foreach (DisplayItem t in display_items)
                    {
                        t.DrawRectangle.X += adjust_rate;
                    }
                }
            }

                // Adjust all the drawing items new coordinates based on the new values understanding.
            int startx = (rectangle.X + (rectangle.Width/2));
            //Grab the exact center of the bar.
            int startx_lw = startx - ((display_items.Count*item_size)/2);
            //Find exactly the left-most region for a loopback.
            int startx_rw = startx + ((display_items.Count*item_size)/2);
            //Find exactly the right-most region for a loopback.

            foreach (DisplayItem display_item in display_items)
            {
                // Adjust the item's i'th rectangle.
                display_item.DrawRectangle.X += (int) rate;
                display_item.DrawRectangle.Y = rectangle.Y;
                if (display_item.DrawRectangle.X > startx_rw)
                {
                    int center_difference = display_item.DrawRectangle.X - startx_rw;
                    display_item.DrawRectangle.X = startx_lw + center_difference;
                }
                if (display_item.DrawRectangle.X < startx_lw)
                {
                    int center_difference = startx_lw - display_item.DrawRectangle.X;
                    display_item.DrawRectangle.X = startx_rw - center_difference;
                }
                if (RectangleContains(center_position, display_item.DrawRectangle))
                {
                    center_item = display_item;
                }
            }
            center_selected.X = rectangle.X + (rectangle.Width/2) - item_size/2;
            center_selected.Y = rectangle.Y;
            center_selected.Width = item_size;
            center_selected.Height = item_size;
            if (center_item != null)
            {
                SelectedIndex = center_item.Index;
                // LastSelected is updated only when a handler is attached, so the first handler
                // attached later still receives the pending change.
                if (SelectedIndex != LastSelected && SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(this, SelectedIndex);
                    LastSelected = SelectedIndex;
                }
            }
        }

        public bool RectangleContains(Vector2 point, Rectangle rect)
        {
            //Return true if the point passed is inside the rectangle passed
            bool result = false;
            // The left and top edges are inside the rectangle, and the right and bottom edges are
            // outside.
            if (point.X >= rect.X && point.X < rect.X + rect.Width)
            {
                if (point.Y >= rect.Y && point.Y < rect.Y + rect.Height)
                {
                    result = true;
                }
            }
            return result;
        }

        public void Draw(SpriteBatch sprite_batch)
        {
            foreach (DisplayItem i in display_items)
            {
                if (EntryImage != null)
                {
                    sprite_batch.Draw(EntryImage, i.DrawRectangle, i.color);
                }
                else
                {
                    DrawRectangle(sprite_batch, Manager.Resources.pixel, i.DrawRectangle, Color.White, Opacity);
                }
                DrawBorder(sprite_batch, i.DrawRectangle, 1, Color.Black, Opacity);
                Vector2 text_size = Font.MeasureString(i.Value);
                Vector2 text_position = new Vector2(
                    i.DrawRectangle.X + ((i.DrawRectangle.Width/2) - (text_size.X/2)),
                    i.DrawRectangle.Y + ((i.DrawRectangle.Height/2) - (text_size.Y/2)));
                sprite_batch.DrawString(Font, i.Value, text_position, Color.Black);
            }
            if (SelectorImage != null)
            {
                sprite_batch.Draw(SelectorImage, center_selected, Color.White);
            }
            else
            {
                DrawRectangle(sprite_batch, Manager.Resources.pixel, center_selected, Color.Lime, 0.5f);
            }
            DrawBorder(sprite_batch, rectangle, BorderThickness, BorderColor, Opacity);
        }

        public event SelectedIndexChangedHandler SelectedIndexChanged;

        #endregion Public Methods

        #region Nested Types

        public class DisplayItem
        {
            #region Public Variables

            public Color color = Color.White;

            public Rectangle DrawRectangle = new Rectangle();

            public int Index = -1;

            public string Value = "";

            #endregion Public Variables
        }

        #endregion Nested Types
    }

    #endregion Spinner

    #region TextBox

    public class TextBox : Control
    {
        #region Public Variables

        public Texture2D BackgroundImage;

        #endregion Public Variables

        #region Private Variables

        private Vector2 TextPosition = new Vector2(0, 0);

        #endregion Private Variables

        #region Public Methods

        /// <summary>Recalculates the TextBox.
        /// </summary>
        public void Update()
        {
            base.Update();
            // With empty text the previous TextPosition is kept. Draw skips empty text, but null
            // text is still passed to DrawString.
            if (!String.IsNullOrEmpty(Text))
            {
                Vector2 position = new Vector2(rectangle.X, rectangle.Y);
                Vector2 text_size = Font.MeasureString(Text);

                position.X += (BorderThickness + 1);
                position.Y += (rectangle.Height/2 - (text_size.Y/2));


                TextPosition = position;
            }
        }


        /// <summary>Draws the TextBox.
        /// Call the Window's Draw method to render all controls then call sprite_batch.End() to complete the drawing process.
        /// </summary>
        public void Draw(SpriteBatch sprite_batch)
        {
            // The solid Backcolor fill is drawn before the background image, so the image shows
            // over it.
            DrawRectangle(sprite_batch, Manager.Resources.pixel, rectangle, Backcolor, Opacity);

            if (BackgroundImage != null)
            {
                sprite_batch.Draw(BackgroundImage, rectangle, new Color(new Vector4(Backcolor.ToVector3(), Opacity)));
            }

            DrawBorder(sprite_batch, rectangle, BorderThickness, BorderColor, Opacity);

            if (Text != "")
                sprite_batch.DrawString(Font, Text, TextPosition, Forecolor);
					
        }

        #endregion Public Methods
    }

    #endregion TextBox
}
