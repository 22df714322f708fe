/*
 * Runs the game loop. It sets up a full-screen landscape window, shows a splash form and loads
 * content in batches while a loading text is drawn, then updates and draws the game and designer
 * screens. Deactivation saves an open design or a resumable challenge. Exiting removes and
 * disposes the shared FenroNia manager, which Draw then checks for null.
 */
namespace xnaTemplate
{
    public class GameMain : Microsoft.Xna.Framework.Game
    {
        #region Fields
        public static bool SwitchSong;
        private readonly Microsoft.Xna.Framework.GraphicsDeviceManager graphics;
        private Microsoft.Xna.Framework.Graphics.SpriteBatch _spriteBatch;
        private Microsoft.Xna.Framework.Graphics.SpriteFont loadingFont;
        private Microsoft.Xna.Framework.Vector2 loadingPosition;
        /// <summary>
        /// Keyboard state from the previous Update, used to detect the Back key being released.
        /// </summary>
        private Microsoft.Xna.Framework.Input.KeyboardState pks;
        private string loadingString = "LOADING...";
        #endregion

        #region Constructor
        public GameMain()
        {
            this.Deactivated += new System.EventHandler<System.EventArgs>(GameMain_Deactivated);
            this.Exiting += new System.EventHandler<System.EventArgs>(GameMain_Exiting);
            graphics = new Microsoft.Xna.Framework.GraphicsDeviceManager(this);
            graphics.IsFullScreen = true;
            graphics.SupportedOrientations = Microsoft.Xna.Framework.DisplayOrientation.LandscapeLeft | Microsoft.Xna.Framework.DisplayOrientation.LandscapeRight;
            graphics.ApplyChanges();
            graphics.DeviceReset += new System.EventHandler<System.EventArgs>(graphics_DeviceReset);
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
            // 333333 ticks of 100 ns is about 33.3 ms, so Update aims at roughly 30 frames per
            // second.
            TargetElapsedTime = System.TimeSpan.FromTicks(333333L);
        }
        #endregion

        #region Event Handlers
        private void graphics_DeviceReset(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Removes the manager from Components before disposing it, so the game no longer updates
        /// or draws it as a component.
        /// </summary>
        private void GameMain_Exiting(object sender, System.EventArgs e)
        {
            Components.Remove(FenroNia.Internal.Manager);
            FenroNia.Internal.Manager.Dispose();
            FenroNia.Internal.Manager = null;
        }

        /// <summary>
        /// When the designer is visible, its level is saved first and then the custom level set.
        /// </summary>
        private void GameMain_Deactivated(object sender, System.EventArgs e)
        {
            if (Globals.frmDesigner != null && Globals.frmDesigner.Visible)
            {
                Globals.frmDesigner.SaveLevel();
                GameLevels levels = new GameLevels();
                levels.SaveCustom();
            }
            // Only a challenge (-999) that can go on (not over, or won) is saved, so that the menu offers to resume it.
            if (Globals.scrGame != null && Globals.scrGame.Visible && Globals.scrGame.LevelIDX == -999 && (!Globals.scrGame.GameOver || Globals.scrGame._Session.FreePlayAdvanced))
            {
                Serializers serializers = new Serializers();
                serializers.SaveGame(Globals.scrGame._Session);
            }
        }
        #endregion

        #region Overrides
        protected override void Initialize()
        {
            GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);
            base.Initialize();
        }

        protected override void LoadContent()
        {
            _spriteBatch = new Microsoft.Xna.Framework.Graphics.SpriteBatch(GraphicsDevice);
            // The loading text is measured once. 400 and 240 are half of the 800 by 480 size given
            // to the manager, so the text is centred on that area.
            loadingFont = Content.Load<Microsoft.Xna.Framework.Graphics.SpriteFont>("fonts/LastNinja30");
            Microsoft.Xna.Framework.Vector2 textSize = loadingFont.MeasureString(loadingString);
            loadingPosition = new Microsoft.Xna.Framework.Vector2(400f - textSize.X / 2f, 240f - textSize.Y / 2f);
            FenroNia.Manager.Initialize(this, graphics, Content.Load<Microsoft.Xna.Framework.Graphics.SpriteFont>("fonts/default"), 800, 480);
            Globals.ResetStatics();
            // Resetting Loaded and loadIdx makes batched loading start again from the first file
            // each time content is loaded.
            FenroNia.Resources.Loaded = false;
            FenroNia.Resources.loadIdx = 0;
            Globals.frmSplash = new Splash();
            Globals.frmSplash.BackgroundImage = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("images/splash2");
            Globals.frmSplash.Show();
            // Reads UniqueID only to run its getter at startup; the value is discarded.
            _ = Globals.UniqueID;
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            Microsoft.Xna.Framework.Input.KeyboardState keyboardState = Microsoft.Xna.Framework.Input.Keyboard.GetState();
            // Exits on the frame the Back key is released, and only when HandleBackButton returns
            // true; pks then takes this frame's state.
            if (pks.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Back) && keyboardState.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Back) && Globals.HandleBackButton())
                Exit();
            pks = keyboardState;

            Globals.HandleLoading(Content, graphics);
            Globals.HandleScreens(gameTime);

            if (Globals.adController != null)
            {
                // Before loading completes, the visibility is left as it is and only Update runs.
                // Afterwards scrGame and frmDesigner are read without a null check, so both must
                // exist by then.
                if (Globals.GameLoadingComplete)
                {
                    // show the ad only during play or design, and never over a message box
                    if (Globals.scrGame.Visible || Globals.frmDesigner.Visible)
                        Globals.adController.Visible = !FenroNia.MessageBox.IsMessageBoxActive;
                    else
                        Globals.adController.Visible = false;
                }
                Globals.adController.Update();
            }
            base.Update(gameTime);
        }

        protected override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // The loading text is drawn first on every frame, scaled by the manager's matrix when
            // the manager exists, and the screens are drawn after it.
            _spriteBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Deferred, Microsoft.Xna.Framework.Graphics.BlendState.NonPremultiplied, null, null, null, null, FenroNia.Internal.Manager?.screenManager.Scale ?? Microsoft.Xna.Framework.Matrix.Identity);
            _spriteBatch.DrawString(loadingFont, loadingString, loadingPosition, Microsoft.Xna.Framework.Color.Gold);
            _spriteBatch.End();

            // Null after Exiting has run, so screens are no longer drawn then, and the Begin call
            // above draws unscaled.
            if (FenroNia.Internal.Manager != null)
            {
                // BeginDraw runs before the game and designer screens draw with the same sprite
                // batch.
                FenroNia.Internal.Manager.screenManager.BeginDraw();
                if (Globals.scrGame != null && Globals.scrGame.Visible)
                    Globals.scrGame.Draw(gameTime, _spriteBatch);
                if (Globals.frmDesigner != null && Globals.frmDesigner.Visible)
                    Globals.frmDesigner.Draw(gameTime, _spriteBatch);
            }
            base.Draw(gameTime);
        }
        #endregion
    }
}
