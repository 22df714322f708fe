/*
 * Builds and runs the game's main menu: a swipeable strip of four pages, each holding one mode's
 * buttons, plus fixed controls for rankings, help, rating, sound and music, with a field of
 * spinning stars drifting behind them. The constructor creates every control once through
 * InitializeComponents and wires its handlers. MainMenu_OnVisible refreshes the changing parts
 * each time the form is shown: the swipe hint, the resume button, the high score, the
 * level-progress counts and the sound icons. MainMenu_OnUpdate runs every frame to repaint the
 * page indicator for the centered page and to move the stars. Each mode button writes shared
 * Globals state such as SelectedMode, marks the tap as handled, closes this form and then shows
 * another global form.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using FenroNia;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;

namespace xnaTemplate
{
    /// <summary>
    /// Main menu form; its four pages are scrolled by the Form base's page gestures, and its
    /// handlers hand control to other global forms.
    /// </summary>
    public class MainMenu : Form
    {
        PictureBox pbWoodBg;
        PictureBox pbTitle;
        /// <summary>
        /// Pages hold each mode's three controls; their AddPage order fixes the page indices 0 to 3
        /// that centeredPage and lstPages share.
        /// </summary>
        Page physicsModePage;
        Page classicPage;
        Page masterPage;
        Page targetPage;
        #region Master Mode UI
        Button cmdMasterMode;
        Button cmdMasterLevelCreator;
        Button cmdMasterUserLevels;
        #endregion

        #region Classic Mode UI
        Button cmdClassicMode;
        Button cmdClassicLevelCreator;
        Button cmdClassicUserLevels;
        #endregion

        #region Target Challenge Mode UI
        Button cmdTargetChallenge;
        Label lblTargetHighScores;
        Button cmdTargetResume;
        #endregion

        #region Physics Mode UI
        Button cmdPhysicsMode;
        Button cmdPhysicsModeLevelCreator;
        Button cmdPhysicsModeUserLevels;
        #endregion


        #region Misc UI
        Button cmdHelp;
        Button cmdRate;
        Button cmdSound;
        Button cmdMusic;
        Button cmdRankings;
        Label lblVersion, lblEmail, lblSwipe;

        /// <summary>
        /// Page indicator icons, one per page and in page order, so lstPages[i] is recoloured when
        /// page i is centered.
        /// </summary>
        List<PictureBox> lstPages = new List<PictureBox>();
        #endregion

        /// <summary>
        /// Latch that makes MainMenu_OnUpdate hide the swipe hint only once, the first time a page
        /// past the first becomes selected.
        /// </summary>
        bool hide_label = false;
        /// <summary>
        /// Index of the page whose indicator was last painted; starting at -1 makes the first
        /// update differ from any real centered page, so the indicators are painted on the first
        /// frame.
        /// </summary>
        public int selectedPage = -1;
        /// <summary>
        /// Seeded from the current millisecond (0 to 999), so star positions, colours and
        /// directions differ between runs.
        /// </summary>
        Random rnd = new Random(DateTime.Now.Millisecond);

        /// <summary>
        /// Background stars; each one's Value holds its unit direction vector, which
        /// updateBackgroundStars unboxes every frame.
        /// </summary>
        List<PictureBox> stars = new List<PictureBox>();

        /// <summary>
        /// Wrap area for the stars: X runs from -50 to Right = -50 + 850 = 800, and Y from -50 to
        /// Bottom = -50 + 530 = 480. It reaches 50 beyond the left and top edges only.
        /// </summary>
        Rectangle screenBounds = new Rectangle(-50, -50, 850, 530);

        public MainMenu()
        {
            InitializeComponents();
        }
        /// <summary>
        /// Builds every control in a fixed order. The stars are created and added first, so they
        /// come before all other controls in the form's control list. Pages are added before the
        /// indicator loop, so Pages.Count is already 4 when the indicators are laid out.
        /// </summary>
        public void InitializeComponents()
        {
            initializeBackgroundStars();
            // Geometry and spacing that the Form base uses to lay out and scroll the four pages.
            PageLocation = new Point(80, 140);
            PageSize = new FenroNia.Size(300, 600);

            PageSpacing = 10;

            EnablePageGestures();

            physicsModePage = new Page();
            physicsModePage.BorderThickness = 0;
            physicsModePage.BorderColor = Color.Black;

            classicPage = new Page();
            classicPage.BorderThickness = 0;
            classicPage.BorderColor = Color.Black;

            masterPage = new Page();
            masterPage.BorderThickness = 0;
            masterPage.BorderColor = Color.Black;

            targetPage = new Page();
            targetPage.BorderThickness = 0;
            targetPage.BorderColor = Color.Black;

            // Page index follows this call order: physics 0, classic 1, master 2 and target 3.
            // Globals.cur_menu_idx and the indicator colours depend on it.
            AddPage(physicsModePage);
            AddPage(classicPage);
            AddPage(masterPage);
            AddPage(targetPage);

            #region Title Image
            pbTitle = new PictureBox();
            pbTitle.Size = new FenroNia.Size(124, 800);
            pbTitle.BackgroundImage = FenroNia.Resources.Images["images/title"];
            pbTitle.Location = new Point(0, 13);
            pbTitle.BorderThickness = 0;
            pbTitle.Opacity = 1f;
            #endregion
            #region Wood Background
            pbWoodBg = new PictureBox();
            pbWoodBg.Size = new FenroNia.Size(480, 640);
            pbWoodBg.BackgroundImage = FenroNia.Resources.Images["images/game_wood"];
            pbWoodBg.Location = new Point(80, 0);
            pbWoodBg.BorderThickness = 0;
            pbWoodBg.Opacity = 1f;
            #endregion

            #region Physics Mode UI 
            cmdPhysicsMode = new Button();
            cmdPhysicsMode.Location = new Point(214, 30);
            cmdPhysicsMode.Size = new FenroNia.Size(210, 210);
            cmdPhysicsMode.UpImage = FenroNia.Resources.Images["images/btnshintoup"];
            cmdPhysicsMode.PressedImage = FenroNia.Resources.Images["images/btnshintodown"];
            cmdPhysicsMode.Font = FenroNia.Resources.Fonts["fonts/LastNinja18"];
            cmdPhysicsMode.Forecolor = Color.Silver;
            cmdPhysicsMode.DropShadow = true;
            cmdPhysicsMode.DropShadowColor = Color.Black;
            cmdPhysicsMode.TextOffset = new Vector2(0, 85);
            // UpdateLabels overwrites this count each time the form is shown, using the number of
            // levels with recorded throws.
            cmdPhysicsMode.Text = "0/27";
            cmdPhysicsMode.BorderThickness = 0;
            cmdPhysicsMode.LeftClicked += new Control.LeftClickHandler(cmdPhysicsMode_LeftClicked);

            cmdPhysicsModeLevelCreator = new Button();
            cmdPhysicsModeLevelCreator.Location = new Point(40, 50);
            cmdPhysicsModeLevelCreator.Size = new FenroNia.Size(165, 165);
            cmdPhysicsModeLevelCreator.UpImage = FenroNia.Resources.Images["images/btncreatorup"];
            cmdPhysicsModeLevelCreator.PressedImage = FenroNia.Resources.Images["images/btncreatordown"];
            cmdPhysicsModeLevelCreator.Font = FenroNia.Resources.Fonts["fonts/JingJing20"];
            cmdPhysicsModeLevelCreator.Forecolor = Color.Silver;
            cmdPhysicsModeLevelCreator.Text = "";
            cmdPhysicsModeLevelCreator.BorderThickness = 0;
            cmdPhysicsModeLevelCreator.LeftClicked += new Control.LeftClickHandler(cmdPhysicsModeLevelCreator_LeftClicked);

            cmdPhysicsModeUserLevels = new Button();
            cmdPhysicsModeUserLevels.Location = new Point(435, 50);
            cmdPhysicsModeUserLevels.Size = new FenroNia.Size(165, 165);
            cmdPhysicsModeUserLevels.UpImage = FenroNia.Resources.Images["images/btnuserup"];
            cmdPhysicsModeUserLevels.PressedImage = FenroNia.Resources.Images["images/btnuserdown"];
            cmdPhysicsModeUserLevels.Font = FenroNia.Resources.Fonts["fonts/JingJing14"];
            cmdPhysicsModeUserLevels.Forecolor = Color.Silver;
            cmdPhysicsModeUserLevels.Text = "";
            cmdPhysicsModeUserLevels.BorderThickness = 0;
            cmdPhysicsModeUserLevels.LeftClicked += new Control.LeftClickHandler(cmdPhysicsModeUserLevels_LeftClicked);
            #endregion
            #region Classic Mode UI
            cmdClassicMode = new Button();
            cmdClassicMode.Location = new Point(214, 30);
            cmdClassicMode.Size = new FenroNia.Size(210, 210);
            cmdClassicMode.UpImage = FenroNia.Resources.Images["images/btnclassicup"];
            cmdClassicMode.PressedImage = FenroNia.Resources.Images["images/btnclassicdown"];
            cmdClassicMode.Font = FenroNia.Resources.Fonts["fonts/LastNinja18"];
            cmdClassicMode.Forecolor = Color.Silver;
            cmdClassicMode.DropShadow = true;
            cmdClassicMode.DropShadowColor = Color.Black;
            cmdClassicMode.TextOffset = new Vector2(0, 85);
            cmdClassicMode.Text = "0/63";
            cmdClassicMode.BorderThickness = 0;
            cmdClassicMode.LeftClicked += new Control.LeftClickHandler(cmdClassicMode_LeftClicked);


            cmdClassicLevelCreator = new Button();
            cmdClassicLevelCreator.Location = new Point(40, 50);
            cmdClassicLevelCreator.Size = new FenroNia.Size(165, 165);
            cmdClassicLevelCreator.UpImage = FenroNia.Resources.Images["images/btncreatorup"];
            cmdClassicLevelCreator.PressedImage = FenroNia.Resources.Images["images/btncreatordown"];
            cmdClassicLevelCreator.Font = FenroNia.Resources.Fonts["fonts/JingJing20"];
            cmdClassicLevelCreator.Forecolor = Color.Silver;
            cmdClassicLevelCreator.Text = "";
            cmdClassicLevelCreator.BorderThickness = 0;
            cmdClassicLevelCreator.LeftClicked += new Control.LeftClickHandler(cmdClassicModeLevelCreator_LeftClicked);

            cmdClassicUserLevels = new Button();
            cmdClassicUserLevels.Location = new Point(435, 50);
            cmdClassicUserLevels.Size = new FenroNia.Size(165, 165);
            cmdClassicUserLevels.UpImage = FenroNia.Resources.Images["images/btnuserup"];
            cmdClassicUserLevels.PressedImage = FenroNia.Resources.Images["images/btnuserdown"];
            cmdClassicUserLevels.Font = FenroNia.Resources.Fonts["fonts/JingJing14"];
            cmdClassicUserLevels.Forecolor = Color.Silver;
            cmdClassicUserLevels.Text = "";
            cmdClassicUserLevels.BorderThickness = 0;
            cmdClassicUserLevels.LeftClicked += new Control.LeftClickHandler(cmdClassicModeUserLevels_LeftClicked);
            #endregion
            #region Master Mode UI
            cmdMasterMode = new Button();
            cmdMasterMode.Location = new Point(214, 30);
            cmdMasterMode.Size = new FenroNia.Size(210, 210);
            cmdMasterMode.UpImage = FenroNia.Resources.Images["images/btnmasterup"];
            cmdMasterMode.PressedImage = FenroNia.Resources.Images["images/btnmasterdown"];
            cmdMasterMode.Font = FenroNia.Resources.Fonts["fonts/LastNinja18"];
            cmdMasterMode.Forecolor = Color.Silver;
            cmdMasterMode.DropShadow = true;
            cmdMasterMode.DropShadowColor = Color.Black;
            cmdMasterMode.TextOffset = new Vector2(0, 85);
            cmdMasterMode.Text = "0/63";
            cmdMasterMode.BorderThickness = 0;
            cmdMasterMode.LeftClicked += new Control.LeftClickHandler(cmdMasterMode_LeftClicked);


            cmdMasterLevelCreator = new Button();
            cmdMasterLevelCreator.Location = new Point(40, 50);
            cmdMasterLevelCreator.Size = new FenroNia.Size(165, 165);
            cmdMasterLevelCreator.UpImage = FenroNia.Resources.Images["images/btncreatorup"];
            cmdMasterLevelCreator.PressedImage = FenroNia.Resources.Images["images/btncreatordown"];
            cmdMasterLevelCreator.Font = FenroNia.Resources.Fonts["fonts/JingJing20"];
            cmdMasterLevelCreator.Forecolor = Color.Silver;
            cmdMasterLevelCreator.Text = "";
            cmdMasterLevelCreator.BorderThickness = 0;
            cmdMasterLevelCreator.LeftClicked += new Control.LeftClickHandler(cmdMasterModeLevelCreator_LeftClicked);

            cmdMasterUserLevels = new Button();
            cmdMasterUserLevels.Location = new Point(435, 50);
            cmdMasterUserLevels.Size = new FenroNia.Size(165, 165);
            cmdMasterUserLevels.UpImage = FenroNia.Resources.Images["images/btnuserup"];
            cmdMasterUserLevels.PressedImage = FenroNia.Resources.Images["images/btnuserdown"];
            cmdMasterUserLevels.Font = FenroNia.Resources.Fonts["fonts/JingJing14"];
            cmdMasterUserLevels.Forecolor = Color.Silver;
            cmdMasterUserLevels.Text = "";
            cmdMasterUserLevels.BorderThickness = 0;
            cmdMasterUserLevels.LeftClicked += new Control.LeftClickHandler(cmdMasterModeUserLevels_LeftClicked);
            #endregion

            #region Round Challenge UI

            cmdTargetChallenge = new Button();
            cmdTargetChallenge.Location = new Point(220, 30);
            cmdTargetChallenge.Size = new FenroNia.Size(210, 210);
            cmdTargetChallenge.UpImage = FenroNia.Resources.Images["images/btntargetup"];
            cmdTargetChallenge.PressedImage = FenroNia.Resources.Images["images/btntargetdown"];
            cmdTargetChallenge.Font = FenroNia.Resources.Fonts["fonts/JingJing14"];
            cmdTargetChallenge.Forecolor = Color.Silver;
            cmdTargetChallenge.Text = "";
            cmdTargetChallenge.BorderThickness = 0;
            cmdTargetChallenge.LeftClicked += new Control.LeftClickHandler(cmdTargetChallenge_LeftClicked);

            lblTargetHighScores = new Label();
            lblTargetHighScores.Location = new Point(40, 50);
            lblTargetHighScores.Size = new FenroNia.Size(165, 165);
            lblTargetHighScores.BackgroundImage = FenroNia.Resources.Images["images/parchment"];
            lblTargetHighScores.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            lblTargetHighScores.Forecolor = Color.Red;
            lblTargetHighScores.DropShadow = true;

            // MainMenu_OnVisible replaces this text with the stored high score, or with a no-score
            // message.
            lblTargetHighScores.Text = " High\r\nScore\r\n\r\n123450";
            lblTargetHighScores.HorizontalAlignment = HorizontalAlignment.Center;
            lblTargetHighScores.TextOffset = new Vector2(5, 10);
            lblTargetHighScores.WrapText = true;
            lblTargetHighScores.BorderThickness = 0;

            cmdTargetResume = new Button();
            cmdTargetResume.Location = new Point(435, 50);
            cmdTargetResume.Size = new FenroNia.Size(165, 165);
            cmdTargetResume.UpImage = FenroNia.Resources.Images["images/btntargetresume"];
            cmdTargetResume.PressedImage = FenroNia.Resources.Images["images/btntargetresume"];
            cmdTargetResume.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            cmdTargetResume.Forecolor = Color.Gainsboro;
            cmdTargetResume.DropShadow = true;
            // MainMenu_OnVisible sets the real round number, or hides the button when no saved
            // session loads.
            cmdTargetResume.Text = "ROUND 999";
            cmdTargetResume.PressedBackcolor = Color.Silver;
            cmdTargetResume.TextOffset = new Vector2(2, 64); ;
            cmdTargetResume.BorderThickness = 0;
            cmdTargetResume.LeftClicked += new Control.LeftClickHandler(cmdTargetResume_LeftClicked);
            #endregion
            #region Misc Icons

            // Centres the indicator row around x = 400. With 4 pages, sw = 160 and lx starts at
            // 320, so the icons sit at 320, 360, 400 and 440, each 32 wide.
            int sw = ((Pages.Count) * 40);
            float lx = 400 - (sw / 2);

            // Adds one indicator per page, 40 apart. They start grey, and MainMenu_OnUpdate turns
            // the centered one gold.
            for (int i = 0; i < Pages.Count; i++)
            {
                PictureBox p = new PictureBox();
                p.Size = new FenroNia.Size(32, 32);
                p.Location = new Point((int)lx, 130);
                p.BackgroundImage = Resources.Images["images/star"];
                p.Backcolor = Color.LightSlateGray;
                p.BorderThickness = 0;
                AddControl(p);
                lstPages.Add(p);
                lx += 40;
            }
            cmdRankings = new Button();
            cmdRankings.Location = new Point(336, 390);
            cmdRankings.Size = new FenroNia.Size(64, 128);
            cmdRankings.UpImage = FenroNia.Resources.Images["images/rankbutton"];
            cmdRankings.PressedImage = FenroNia.Resources.Images["images/rankbutton"];
            cmdRankings.Font = FenroNia.Resources.Fonts["fonts/JingJing14"];
            cmdRankings.Text = "";
            cmdRankings.BorderThickness = 0;
            cmdRankings.LeftClicked += new Control.LeftClickHandler(cmdRankings_LeftClicked);




            cmdHelp = new Button();
            cmdHelp.Location = new Point(113, 375);
            cmdHelp.Size = new FenroNia.Size(80, 80);
            cmdHelp.UpImage = FenroNia.Resources.Images["images/help"];
            cmdHelp.PressedImage = FenroNia.Resources.Images["images/helpdown"];
            cmdHelp.Font = FenroNia.Resources.Fonts["fonts/JingJing14"];
            cmdHelp.Forecolor = Color.Silver;
            cmdHelp.Text = "";
            cmdHelp.BorderThickness = 0;
            cmdHelp.LeftClicked += new Control.LeftClickHandler(cmdHelp_LeftClicked);

            cmdRate = new Button();
            cmdRate.Location = new Point(205, 375);
            cmdRate.Size = new FenroNia.Size(80, 80);
            cmdRate.UpImage = FenroNia.Resources.Images["images/rate"];
            cmdRate.PressedImage = FenroNia.Resources.Images["images/ratedown"];
            cmdRate.Font = FenroNia.Resources.Fonts["fonts/JingJing14"];
            cmdRate.Forecolor = Color.Silver;
            cmdRate.Text = "";
            cmdRate.BorderThickness = 0;
            cmdRate.LeftClicked += new Control.LeftClickHandler(cmdRate_LeftClicked);

            cmdSound = new Button();
            cmdSound.Location = new Point(510, 375);
            cmdSound.Size = new FenroNia.Size(80, 80);
            cmdSound.UpImage = FenroNia.Resources.Images["images/soundon"];
            cmdSound.PressedImage = FenroNia.Resources.Images["images/soundon"];
            cmdSound.Font = FenroNia.Resources.Fonts["fonts/JingJing14"];
            cmdSound.Forecolor = Color.Silver;
            cmdSound.Text = "";
            cmdSound.BorderThickness = 0;
            cmdSound.LeftClicked += new Control.LeftClickHandler(cmdSound_LeftClicked);

            cmdMusic = new Button();
            cmdMusic.Location = new Point(605, 375);
            cmdMusic.Size = new FenroNia.Size(80, 80);
            cmdMusic.UpImage = FenroNia.Resources.Images["images/musicon"];
            cmdMusic.PressedImage = FenroNia.Resources.Images["images/musicon"];
            cmdMusic.Font = FenroNia.Resources.Fonts["fonts/JingJing14"];
            cmdMusic.Forecolor = Color.Silver;
            cmdMusic.Text = "";
            cmdMusic.BorderThickness = 0;
            cmdMusic.LeftClicked += new Control.LeftClickHandler(cmdMusic_LeftClicked);

            lblVersion = new Label();
            lblVersion.Font = FenroNia.Resources.Fonts["fonts/LastNinja10"];
            // Shows the version text with a "v" prefix.
            lblVersion.Text = "v" + Globals.Version;
            lblVersion.Forecolor = Color.DarkSlateGray;
            lblVersion.DropShadow = false;
            lblVersion.BorderThickness = 0;
            lblVersion.HorizontalAlignment = HorizontalAlignment.Right;
            lblVersion.Location = new Point(0, 10);
            lblVersion.Size = new FenroNia.Size(20, 790);

            lblSwipe = new Label();
            lblSwipe.Size = new FenroNia.Size(20, 800);
            lblSwipe.HorizontalAlignment = HorizontalAlignment.Center;
            lblSwipe.Location = new Point(0, 110);
            lblSwipe.Font = FenroNia.Resources.Fonts["fonts/LastNinja10"];
            lblSwipe.Text = "--> Swipe to view more modes -->";
            lblSwipe.Forecolor = Color.Yellow;
            lblSwipe.DropShadow = true;
            #endregion
            // Fixed controls go on the form itself, not on a page, so they stay in place while the
            // pages scroll.
            AddControl(pbWoodBg);
            AddControl(lblVersion);
            AddControl(pbTitle);
            AddControl(cmdRankings);

            // Each mode's controls go on its own page, so they move together when the user swipes.
            physicsModePage.AddControl(cmdPhysicsMode);
            physicsModePage.AddControl(cmdPhysicsModeLevelCreator);
            physicsModePage.AddControl(cmdPhysicsModeUserLevels);

            classicPage.AddControl(cmdClassicMode);
            classicPage.AddControl(cmdClassicLevelCreator);
            classicPage.AddControl(cmdClassicUserLevels);

            masterPage.AddControl(cmdMasterMode);
            masterPage.AddControl(cmdMasterLevelCreator);
            masterPage.AddControl(cmdMasterUserLevels);

            targetPage.AddControl(cmdTargetChallenge);
            targetPage.AddControl(cmdTargetResume);
            targetPage.AddControl(lblTargetHighScores);

            AddControl(lblSwipe);
            AddControl(cmdHelp);
            AddControl(cmdRate);
            AddControl(cmdSound);
            AddControl(cmdMusic);
            BackgroundImage = FenroNia.Resources.Images["images/menu_grass"];
            BorderThickness = 0;
            BorderColor = Color.Silver;
            Backcolor = Color.Black;
            Location = new Point(0, 0);
            FormStyle = FormStyle.None;
            // Gives the form its overall size and hooks the per-frame update and the show and hide
            // events that refresh state and switch page gestures on and off.
            Size = new FenroNia.Size(480, 800);
            OnUpdate += new OnUpdateHandler(MainMenu_OnUpdate);
            OnVisible += new OnVisibleHandler(MainMenu_OnVisible);
            OnHidden += new OnHiddenHandler(MainMenu_OnHidden);
        }

        /// <summary>
        /// Creates 8 star images at random points with x in 0..799 and y in 0..479. Each star gets
        /// a random colour and a random unit direction of travel.
        /// </summary>
        private void initializeBackgroundStars()
        {
            int number_of_stars = 8;

            for (int i = 0; i < number_of_stars; i++)
            {
                PictureBox pb = new PictureBox();
                pb.Size = new FenroNia.Size(30, 30);
                pb.BackgroundImage = Resources.Images["images/star"];
                int x = rnd.Next(0, 800);
                int y = rnd.Next(0, 480);
                // c is 0 to 4: 1 gives gold, 2 silver and 3 sandy brown, while 0 and 4 leave the
                // default back colour.
                int c = rnd.Next(0, 5);
                if (c == 1)
                {
                    pb.Backcolor = Color.Gold;
                }
                else if (c == 2)
                {
                    pb.Backcolor = Color.Silver;
                }
                else if (c == 3)
                {
                    pb.Backcolor = Color.SandyBrown;
                }

                pb.Location = new Point(x, y);

                // Each component is -50 to 49. The loop redraws until both are non-zero, so no
                // star moves exactly horizontally or vertically. Normalizing turns (30, -40) into
                // (0.6, -0.8).
                float xx = rnd.Next(0, 100) - 50;
                float yy = rnd.Next(0, 100) - 50;
                while (xx == 0 || yy == 0)
                {
                    xx = rnd.Next(0, 100) - 50;
                    yy = rnd.Next(0, 100) - 50;
                }

                Vector2 v = new Vector2(xx, yy);
                v.Normalize();

                pb.Value = v;
                stars.Add(pb);
                AddControl(pb);
            }

        }

        /// <summary>
        /// Each frame, spins every star by 0.25 and moves it 6 pixels along its direction. A star
        /// that leaves screenBounds is shifted back by the area size less its own size, so it
        /// reappears on the opposite side.
        /// </summary>
        private void updateBackgroundStars()
        {
            float speed = 6.0f;
            float angle = 0.25f;

            foreach (PictureBox pb in stars)
            {
                Vector2 v = (Vector2)(pb.Value);
                // Position is rebuilt from the integer location every frame, so any fractional
                // movement is dropped. With direction (0.6, -0.8), the step is (3.6, -4.8), and
                // (100, 100) becomes (103, 95).
                Vector2 pos = new Vector2(pb.Location.X, pb.Location.Y);

                float a = pb.Angle;
                a += angle;
                pb.Angle = a;

                pos += (v * speed);

                pb.Location.X = (int)pos.X;
                pb.Location.Y = (int)pos.Y;

                // Contains treats the right and bottom edges as outside. A star sitting exactly on
                // x = 800 or y = 480 fails this test but matches none of the tests below, so it
                // wraps on a later frame.
                if (!screenBounds.Contains(pb.Location))
                {
                    // Example: x = -52 is less than -50, so it gains 850 - 30 = 820 and becomes
                    // 768. In the same way, x = 803 is greater than Right (800) and becomes -17.
                    if (pos.X < screenBounds.X)
                    {
                        pb.Location.X += (screenBounds.Width - pb.Size.Width);
                    }
                    if (pos.Y < screenBounds.Y)
                    {
                        pb.Location.Y += (screenBounds.Height - pb.Size.Height);
                    }
                    if (pos.X > screenBounds.Right)
                    {
                        pb.Location.X -= (screenBounds.Width - pb.Size.Width);
                    }
                    if (pos.Y > screenBounds.Bottom)
                    {
                        pb.Location.Y -= (screenBounds.Height - pb.Size.Height);
                    }
                }

            }

        }
        /// <summary>
        /// Per-frame update. It publishes the centered page index to Globals.cur_menu_idx,
        /// recolours the indicators only when the centered page has changed, and then moves the
        /// stars.
        /// </summary>
        void MainMenu_OnUpdate(Form sender)
        {
            // Uses the previous frame's selectedPage. Once the user has reached any page after the
            // first, the swipe hint is hidden for the rest of this form's life.
            if (selectedPage > 0 && !hide_label)
            {
                hide_label = true;
                lblSwipe.Visible = false;
            }
            Globals.cur_menu_idx = centeredPage;
            // Recolours only on a change: every indicator turns grey except the centered one,
            // which turns gold. selectedPage then records the page so the loop does not run again
            // until the next swipe.
            if (selectedPage != centeredPage)
            {
                for (int i = 0; i < lstPages.Count; i++)
                {
                    if (i != centeredPage)
                    {
                        lstPages[i].Backcolor = Color.LightSlateGray;
                    }
                    else
                    {
                        lstPages[i].Backcolor = Color.Gold;
                    }
                }
                selectedPage = centeredPage;

            }
            updateBackgroundStars();
        }
        /// <summary>
        /// Opens the belt list without changing Globals.SelectedMode, so that form sees whichever
        /// mode was chosen last.
        /// </summary>
        void cmdRankings_LeftClicked(Control sender)
        {
            Manager.Input.Handled = true;

            Globals.g_sounds.PlaySound("sfx/thud1");
            Close();
            Globals.frmBeltList.Show();

        }
        void pbMasterBelt_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.MASTER;


            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");
            Close();
            Globals.frmBeltList.Show();

        }
        void pbClassicBelt_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.CLASSIC;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");
            Close();
            Globals.frmBeltList.Show();

        }


        void pbBelt_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.PHYSICS;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");
            Close();
            Globals.frmBeltList.Show();

        }


        void cmdBuy_LeftClicked(Control sender)
        {


        }
        public void DisplayBelt()
        {


        }
        /// <summary>
        /// Runs each time the menu is shown. It requests a song switch, handles the first-run swipe
        /// hint, sets up the resume button and high-score text, clears the game's level index,
        /// refreshes the counts and sound icons, and re-enables page gestures.
        /// </summary>
        public void MainMenu_OnVisible(Form sender)
        {
            Globals.SwitchSong = true;
            Serializers s = new Serializers();
            GameLevels gl = new GameLevels();
            // swipe.dat acts as a first-run marker. On the first showing the file is written and
            // the hint stays visible; on every later showing it already exists, so the hint is
            // hidden at once.
            if (!gl.FileExists("swipe.dat"))
            {
                s.SaveFlag("swipe.dat", "val");
            }
            else
            {
                lblSwipe.Visible = false;
            }

            // The resume button appears only when a save exists and loads to a non-null session.
            // Its text then shows that session's FreePlayRound, for example "ROUND 7".
            if (s.SaveGameExists())
            {
                RoundSesssion _Session = s.LoadGame();
                if (_Session != null)
                {
                    cmdTargetResume.Visible = true;
                    cmdTargetResume.Text = "ROUND " + _Session.FreePlayRound;
                }
                else
                {
                    cmdTargetResume.Visible = false;
                }
            }
            else
            {
                cmdTargetResume.Visible = false;
            }

            // A stored RoundHighScore above zero is shown under the heading; zero or a negative
            // value shows the no-score message.
            if (Globals.g_config.RoundHighScore > 0)
            {
                lblTargetHighScores.Text = " HIGH\r\nSCORE\r\n\r\n" + Globals.g_config.RoundHighScore;
            }
            else
            {
                lblTargetHighScores.Text = "NO HIGH SCORE RECORDED";
            }

            DisplayBelt();
            Globals.scrGame.LevelIDX = -1;
            UpdateLabels();
            UpdateSoundButtons();
            // Paired with DisablePageGestures in MainMenu_OnHidden, so page swiping is active only
            // while the menu is shown.
            EnablePageGestures();
        }
        void MainMenu_OnHidden(Form sender)
        {
            DisablePageGestures();
        }
        /// <summary>
        /// Flips MusicEnabled, refreshes the icons, then either asks for a song switch or stops the
        /// current song. The updated config is saved after the click sound plays.
        /// </summary>
        void cmdMusic_LeftClicked(Control sender)
        {

            Serializers c = new Serializers();
            Globals.g_config.MusicEnabled = !Globals.g_config.MusicEnabled;
            UpdateSoundButtons();

            if (Globals.g_config.MusicEnabled)
            {
                Globals.SwitchSong = true;

            }
            else
            {
                Globals.g_sounds.StopSong();
            }

            Globals.g_sounds.PlaySound("sfx/thud1");
            c.SaveConfig(Globals.g_config);
        }
        /// <summary>
        /// Flips SoundEnabled, refreshes the icons and saves the config before playing the click
        /// sound.
        /// </summary>
        void cmdSound_LeftClicked(Control sender)
        {
            Manager.Input.Handled = true;
            Globals.g_config.SoundEnabled = !Globals.g_config.SoundEnabled;

            UpdateSoundButtons();
            Serializers c = new Serializers();
            c.SaveConfig(Globals.g_config);

            Globals.g_sounds.PlaySound("sfx/thud1");


        }
        /// <summary>
        /// MarketplaceReviewTask opens the phone store's review page for this app. The menu is not
        /// closed.
        /// </summary>
        void cmdRate_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/powerup");
            MarketplaceReviewTask mrt = new MarketplaceReviewTask();
            mrt.Show();

        }

        /// <summary>
        /// PromptType is set before Show so the tutorial form opens in help mode. The menu is not
        /// closed.
        /// </summary>
        void cmdHelp_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");
            Globals.frmTutorial.PromptType = "HELP";
            Globals.frmTutorial.Show();

        }
        /// <summary>
        /// Starts classic mode. LevelIDX is reset to -1 before the level list opens.
        /// </summary>
        void cmdClassicMode_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.CLASSIC;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Close();
            Globals.scrGame.LevelIDX = -1;
            Globals.frmLevels.Show();

        }
        /// <summary>
        /// Opens the level editor for classic mode. LoadCustom runs before Globals._CustomScores
        /// and Globals._CustomLevels are handed to the editor, which is also marked editable.
        /// </summary>
        void cmdClassicModeLevelCreator_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.CLASSIC;

            Globals.m_gamelevels.LoadCustom();

            Globals.g_sounds.GamePlayPlaying = false;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Close();

            Globals.frmDesignLevels.Editable = true;
            Globals.frmDesignLevels.Scores = Globals._CustomScores;
            Globals.frmDesignLevels.Levels = Globals._CustomLevels;
            Globals.frmDesignLevels.Show();
        }
        /// <summary>
        /// Opens the user-levels list with classic mode selected and the GamePlayPlaying flag
        /// cleared.
        /// </summary>
        void cmdClassicModeUserLevels_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.CLASSIC;
            Globals.g_sounds.GamePlayPlaying = false;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Close();

            Globals.frmUserLevels.Show();
        }
        /// <summary>
        /// Master-mode version of cmdClassicMode_LeftClicked: it sets the mode, resets LevelIDX and
        /// opens the level list.
        /// </summary>
        void cmdMasterMode_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.MASTER;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Close();
            Globals.scrGame.LevelIDX = -1;
            Globals.frmLevels.Show();

        }
        /// <summary>
        /// Master-mode version of the level-editor handler, with the same LoadCustom-before-handoff
        /// order.
        /// </summary>
        void cmdMasterModeLevelCreator_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.MASTER;

            Globals.m_gamelevels.LoadCustom();

            Globals.g_sounds.GamePlayPlaying = false;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Close();

            Globals.frmDesignLevels.Editable = true;
            Globals.frmDesignLevels.Scores = Globals._CustomScores;
            Globals.frmDesignLevels.Levels = Globals._CustomLevels;
            Globals.frmDesignLevels.Show();
        }
        /// <summary>
        /// Master-mode version of the user-levels handler.
        /// </summary>
        void cmdMasterModeUserLevels_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.MASTER;
            Globals.g_sounds.GamePlayPlaying = false;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Close();

            Globals.frmUserLevels.Show();
        }
        /// <summary>
        /// Physics-mode version of cmdClassicMode_LeftClicked.
        /// </summary>
        void cmdPhysicsMode_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.PHYSICS;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Close();
            Globals.scrGame.LevelIDX = -1;
            Globals.frmLevels.Show();

        }
        /// <summary>
        /// Physics-mode version of the level-editor handler.
        /// </summary>
        void cmdPhysicsModeLevelCreator_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.PHYSICS;

            Globals.m_gamelevels.LoadCustom();

            Globals.g_sounds.GamePlayPlaying = false;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Close();

            Globals.frmDesignLevels.Editable = true;
            Globals.frmDesignLevels.Scores = Globals._CustomScores;
            Globals.frmDesignLevels.Levels = Globals._CustomLevels;
            Globals.frmDesignLevels.Show();
        }
        /// <summary>
        /// Physics-mode version of the user-levels handler.
        /// </summary>
        void cmdPhysicsModeUserLevels_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.PHYSICS;
            Globals.g_sounds.GamePlayPlaying = false;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Close();

            Globals.frmUserLevels.Show();
        }

       
        /// <summary>
        /// Starts a new target challenge under CLASSIC mode by opening the free-play start form.
        /// </summary>
        void cmdTargetChallenge_LeftClicked(Control sender)
        {
            Globals.SelectedMode = VersionOfGame.CLASSIC;
            Globals.g_sounds.GamePlayPlaying = false;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Close();

            Globals.frmFreeStart.Show();
        }

        /// <summary>
        /// Reloads the saved session from storage at click time rather than reusing the one read in
        /// MainMenu_OnVisible. A non-null session is resumed; a null one starts a new free-play run
        /// through BeginFreePlay(1). Either way the game screen is shown after the menu closes.
        /// </summary>
        void cmdTargetResume_LeftClicked(Control sender)
        {
            Serializers s = new Serializers();
            Globals.SelectedMode = VersionOfGame.CLASSIC;
            Globals.g_sounds.GamePlayPlaying = false;

            Manager.Input.Handled = true;
            
            Globals.g_sounds.PlaySound("sfx/thud1");

            Globals.scrGame._Session = s.LoadGame();
            Close();
            if (Globals.scrGame._Session != null)
            {
                Globals.scrGame.ResumeFreePlay();
            }
            else
            {
                Globals.scrGame.BeginFreePlay(1);
            }
            Globals.scrGame.Show();
        }

        /// <summary>
        /// Swaps only the up images to match the config. The pressed images keep the on icons set
        /// in InitializeComponents.
        /// </summary>
        void UpdateSoundButtons()
        {
            if (Globals.g_config.SoundEnabled)
            {
                this.cmdSound.UpImage = Resources.Images["images/soundon"];
            }
            else
            {
                this.cmdSound.UpImage = Resources.Images["images/soundoff"];
            }

            if (Globals.g_config.MusicEnabled)
            {
                this.cmdMusic.UpImage = Resources.Images["images/musicon"];
            }
            else
            {
                this.cmdMusic.UpImage = Resources.Images["images/musicoff"];
            }

        }
        /// <summary>
        /// Sets each mode button's text to "played/total", where played counts the levels whose
        /// tracker records more than zero throws; for example, 3 played of 63 gives "3/63". Each
        /// tracker's Throws array must be at least as long as its level collection.
        /// </summary>
        void UpdateLabels()
        {
            string score = "";
            int c = 0;
            for (int i = 0; i < GameLevels.Collection.Count; i++)
            {
                if (Globals.LvlTracker.Throws[i] > 0)
                {
                    c++;
                }
            }
            score = c + "/" + GameLevels.Collection.Count;
            cmdClassicMode.Text = score;

            // With no high score recorded, the target challenge button's text is cleared;
            // otherwise it is left unchanged.
            if (Globals.g_config.RoundHighScore <= 0)
            {
                cmdTargetChallenge.Text = "";
            }

            score = "";
            c = 0;
            for (int i = 0; i < GameLevels.Master.Count; i++)
            {
                if (Globals.MasterTracker.Throws[i] > 0)
                {
                    c++;
                }
            }
            score = c + "/" + GameLevels.Master.Count;
            cmdMasterMode.Text = score;

            score = "";
            c = 0;
            for (int i = 0; i < GameLevels.Physics.Count; i++)
            {
                if (Globals.PhysicsTracker.Throws[i] > 0)
                {
                    c++;
                }
            }
            score = c + "/" + GameLevels.Physics.Count;
            cmdPhysicsMode.Text = score;
        }
    }
}
