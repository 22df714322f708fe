/*
 * Runs the UI as a game component. Each Update turns the touch panel into a mouse-style state in
 * design coordinates, stores it in the static Input fields, and updates either the active message
 * box form or every registered form. Each Draw renders the visible forms through one SpriteBatch
 * using the screen scale matrix. The static Initialize builds the single instance into
 * Internal.Manager, through which forms add and remove themselves. ScreenManager derives a
 * centered viewport and a uniform scale from a design size; the scale serves drawing, and its
 * inverse serves touch mapping.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace FenroNia
{
    public class Manager : DrawableGameComponent
    {
        /// <summary>
        /// When true, both Update and Draw skip all work, including the input refresh.
        /// </summary>
        public static bool Suppress = false;
        public ScreenManager screenManager;

        public class Resources
        {
            /// <summary>
            /// Filled with one white texel so DrawRectangle can tint it to any colour.
            /// </summary>
            public static Texture2D pixel;
            public static Texture2D gradient;
            public static Texture2D checkbox;
            public static SpriteFont default_font;

            public static void Load(GraphicsDevice graphics)
            {
                pixel = new Texture2D(graphics, 1, 1);
                pixel.SetData<Color>(0, new Rectangle(0, 0, 1, 1),
                    new[] { Color.White }, 0, 1);

                gradient = new Texture2D(graphics, 1, 10);
                checkbox = new Texture2D(graphics, 10, 10);
            }
        }

        public class ScreenManager
        {
            /// <summary>
            /// Counts BeginDraw calls; the counter is shared across all instances.
            /// </summary>
            public static int tickCount = 0;
            private readonly int DesignHeight;
            private readonly int DesignWidth;
            private readonly GraphicsDeviceManager deviceManager;

            private readonly GraphicsDevice graphicsDevice;

            private Matrix scaleMatrix = Matrix.Identity;

            /// <summary>
            /// Starts true so the first read of Scale builds the matrix. ResetViewport sets it
            /// again whenever the fitted area differs from the back buffer.
            /// </summary>
            private bool updateMatrix = true;

            public ScreenManager(int _designWidth, int _designHeight, GraphicsDeviceManager _deviceManager)
            {
                deviceManager = _deviceManager;
                graphicsDevice = deviceManager.GraphicsDevice;
                DesignWidth = _designWidth;
                DesignHeight = _designHeight;
            }

            public Matrix Scale
            {
                get
                {
                    // Rebuild the scale matrix when the viewport has changed
                    if (updateMatrix)
                    {
                        CreateScaleMatrix();
                        updateMatrix = false;
                    }
                    return scaleMatrix;
                }
            }

            /// <summary>
            /// Inverse of Scale, mapping back-buffer pixels to design coordinates for touch input.
            /// </summary>
            public Matrix InputScale
            {
                get
                {
                    return Matrix.Invert(Scale);
                }
            }

            /// <summary>
            /// Top-left corner of whatever viewport is currently set on the device, which after
            /// BeginDraw is the fitted area.
            /// </summary>
            public Vector2 InputTranslate
            {
                get
                {
                    var viewport = graphicsDevice.Viewport;
                    return new Vector2(viewport.X, graphicsDevice.Viewport.Y);
                }
            }

            // Calculate the scale matrix based on the device resolution
            private void CreateScaleMatrix()
            {
                float designRatio = 1.6666666f;
                // Uses one scale on both axes: from width when the buffer is narrower than the
                // fixed ratio, and from height otherwise. E.g. with a 960x540 design, a 1024x768
                // buffer scales by 1024/960, about 1.067, and a 1920x1080 buffer scales by
                // 1080/540, which is 2.
                float ratio = (float)deviceManager.PreferredBackBufferWidth / deviceManager.PreferredBackBufferHeight;
                if (ratio < designRatio)
                {
                    scaleMatrix = Matrix.CreateScale((float)deviceManager.PreferredBackBufferWidth / DesignWidth,
                        (float)deviceManager.PreferredBackBufferWidth / DesignWidth, 1);
                }
                else
                {
                    scaleMatrix = Matrix.CreateScale((float)deviceManager.PreferredBackBufferHeight / DesignHeight,
                        (float)deviceManager.PreferredBackBufferHeight / DesignHeight, 1);
                }
            }

            // Reset our viewport to the whole back buffer
            private void FullViewport()
            {
                // Covers the whole preferred back buffer so the following Clear reaches every
                // pixel.
                var viewport = new Viewport();
                viewport.X = viewport.Y = 0;
                viewport.Width = deviceManager.PreferredBackBufferWidth;
                viewport.Height = deviceManager.PreferredBackBufferHeight;
                graphicsDevice.Viewport = viewport;
            }

            private float GetVirtualAspectRatio()
            {
                return (float)DesignWidth / DesignHeight;
            }

            /// <summary>
            /// Centers a viewport with the design aspect ratio inside the back buffer. Adding 0.5
            /// before the int cast rounds to the nearest pixel.
            /// </summary>
            private void ResetViewport()
            {
                float targetAspectRatio = GetVirtualAspectRatio();
                bool changed = false;

                // Figure out the largest area that fits in this resolution at the desired aspect ratio
                float designRatio = 1.6666666f;
                float ratio = (float)deviceManager.PreferredBackBufferWidth / (float)deviceManager.PreferredBackBufferHeight;

                int aWidth = 0;
                int aHeight = 0;

                // E.g. with a 960x540 design, a 1024x768 buffer gets width 1024 and height 576,
                // placed at Y 384-288 = 96, leaving bands above and below.
                if (ratio < designRatio) // Our height is larger than our width (Remember (X, Y) coordinates)
                {
                    aWidth = deviceManager.PreferredBackBufferWidth;
                    aHeight = (int)((float)aWidth / targetAspectRatio + 0.5f);
                    if (aHeight != deviceManager.PreferredBackBufferHeight)
                    {
                        aWidth = deviceManager.PreferredBackBufferWidth;
                        aHeight = (int)((float)aWidth / targetAspectRatio + 0.5f);

                        changed = true;
                    }
                }
                else
                // We are as wide or wider than our desired view area
                {
                    // E.g. with a 960x540 design, a 2560x1080 buffer first gets height 1440, which
                    // does not match. The height is then clamped to 1080, giving width 1920 at X
                    // 1280-960 = 320, with bands at the sides.
                    aWidth = deviceManager.PreferredBackBufferWidth;
                    aHeight = (int)((float)aWidth / targetAspectRatio + 0.5f);
                    if (aHeight != deviceManager.PreferredBackBufferHeight)
                    {
                        aHeight = deviceManager.PreferredBackBufferHeight;
                        aWidth = (int)((float)aHeight * targetAspectRatio + 0.5f);

                        changed = true;
                    }
                }

                var viewport = new Viewport();
                // Half of the spare space goes on each side, which centers the area.
                viewport.X = deviceManager.PreferredBackBufferWidth / 2 - (aWidth / 2);
                viewport.Y = deviceManager.PreferredBackBufferHeight / 2 - (aHeight / 2);
                viewport.Width = aWidth;
                viewport.Height = aHeight;
                viewport.MinDepth = 0;
                viewport.MaxDepth = 1;

                // Only a size mismatch marks the scale matrix for rebuilding; the matrix itself
                // depends only on the back buffer size, not on this viewport.
                if (changed)
                    updateMatrix = true;

                deviceManager.GraphicsDevice.Viewport = viewport;
            }

            /// <summary>
            /// Clears the whole buffer black, then narrows the viewport to the fitted area and
            /// clears that too, leaving the bands outside black. Anything drawn afterwards is
            /// clipped to the fitted area.
            /// </summary>
            public void BeginDraw()
            {
                // Start by resetting our viewport and clearing it out
                FullViewport();
                graphicsDevice.Clear(Color.Black);

                //then set our region we want to draw in
                ResetViewport();
                graphicsDevice.Clear(Color.Black);

                tickCount++;
            }
        }

        public class Input
        {
            public static MouseState mouse_state;
            public static MouseState previous_mouse_state;
            public static KeyboardState keyboard_state;
            public static KeyboardState previous_keyboard_state;
            /// <summary>
            /// Reset to false at the start of every Manager.Update.
            /// </summary>
            public static bool Handled = false;
        }

        /// <summary>
        /// When true, forms see an all-default mouse state: position 0,0 with the button released.
        /// </summary>
        public bool BlockManagerInput;
        private readonly GraphicsDevice _graphics;
        private SpriteBatch _sprite_batch;
        /// <summary>
        /// Registered forms, updated and drawn in registration order, so later forms draw over
        /// earlier ones.
        /// </summary>
        private readonly List<Form> children = new List<Form>();

        /// <summary>
        /// Builds the sprite batch and the shared textures on the game's graphics device at
        /// construction.
        /// </summary>
        public Manager(Game game)
            : base(game)
        {
            base.Initialize();

            _graphics = GraphicsDevice;
            _sprite_batch = new SpriteBatch(_graphics);
            Resources.Load(_graphics);
        }

        /// <summary>
        /// Frees the sprite batch and forgets all forms; the forms are neither closed nor notified.
        /// </summary>
        public void Dispose()
        {
            _sprite_batch.Dispose();
            children.Clear();
        }

        public void InitializeScreenManager(int designWidth, int designHeight, GraphicsDeviceManager _deviceManager)
        {
            screenManager = new ScreenManager(designWidth, designHeight, _deviceManager);
        }

        public void AddForm(Form form)
        {
            if (!children.Contains(form))
            {
                children.Add(form);
            }
        }

        public void RemoveForm(Form form)
        {
            children.Remove(form);
        }

        public void SetDefaultFont(SpriteFont font)
        {
            Resources.default_font = font;
        }

        /// <summary>
        /// Folds all touches into one mouse state: the last touch's position wins, and the button
        /// counts as pressed if any touch is pressed or moved. With no touches, the position starts
        /// at 0,0. The position is shifted by the viewport offset, then run through the inverse
        /// scale. E.g. with viewport X 320 and scale 2, a touch at x 1280 gives (1280-320)/2 = 480.
        /// </summary>
        public MouseState GetTouch()
        {
            MouseState state = new MouseState();
            float x = 0;
            float y = 0;
            ButtonState button = ButtonState.Released;
            TouchCollection touch_state = TouchPanel.GetState();
            foreach (TouchLocation touch in touch_state)
            {
                x = touch.Position.X;
                y = touch.Position.Y;
                if (touch.State == TouchLocationState.Pressed || touch.State == TouchLocationState.Moved)
                    button = ButtonState.Pressed;
            }
            Vector2 touch_position = new Vector2(x, y);
            Vector2 mouse_position = touch_position - screenManager.InputTranslate;
            mouse_position = Vector2.Transform(mouse_position, screenManager.InputScale);
            state = new MouseState((int)mouse_position.X, (int)mouse_position.Y, 0, button,
                ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            return state;
        }

        /// <summary>
        /// Input is read before the forms update, and previous states are copied afterwards, so
        /// during their Update the forms see this frame as current and the last frame as previous.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (!Suppress)
            {
                Input.Handled = false;
                if (BlockManagerInput)
                    Input.mouse_state = default(MouseState);
                else
                    Input.mouse_state = GetTouch();
                Input.keyboard_state = Keyboard.GetState();
                // While a message box is active, only its form updates, so other forms get no
                // input and no animation.
                if (MessageBox.IsMessageBoxActive)
                    MessageBox.messageForm.Update();
                else
                {
                    for (int f = 0; f < children.Count; f++)
                        children[f].Update();
                }
                Input.previous_mouse_state = Input.mouse_state;
                Input.previous_keyboard_state = Input.keyboard_state;
                base.Update(gameTime);
            } // End Suppressor
        }

        public override void Draw(GameTime gameTime)
        {
            if (!Suppress) {
                // Begins with the screen scale as the transform so forms draw in design
                // coordinates; this requires InitializeScreenManager to have run.
                _sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, screenManager.Scale);
                for (int f = 0; f < children.Count; f++)
                {
                    if (children[f].Visible)
                        children[f].Draw(_sprite_batch);
                }
                _sprite_batch.End();
                base.Draw(gameTime);

            } // End Suppress
        }

        /// <summary>
        /// The first call creates the manager and registers it. Later calls keep the manager and
        /// its forms, and only replace the sprite batch on the game's current graphics device.
        /// </summary>
        public static void Initialize(Game game, GraphicsDeviceManager deviceManager, SpriteFont default_font, int designWidth, int designHeight)
        {
            if (Internal.Manager == null)
            {
                Internal.Manager = new Manager(game);
                Internal.Manager.SetDefaultFont(default_font);
                Internal.Manager.InitializeScreenManager(designWidth, designHeight, deviceManager);
            }
            else
            {
                // Have to recreate the graphics context as it was lost
                Internal.Manager._sprite_batch.Dispose();
                Internal.Manager._sprite_batch = new SpriteBatch(game.GraphicsDevice);
            }
            // Hold and horizontal-drag gestures are enabled on every call.
            TouchPanel.EnabledGestures = GestureType.Hold | GestureType.HorizontalDrag;
            // The manager is added to the game's components once, whichever call comes first.
            if (!game.Components.Contains(Internal.Manager))
                game.Components.Add(Internal.Manager);
        }
    }
}
