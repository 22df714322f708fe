/*
 * Shows a swipeable grid of numbered level buttons for the selected game mode and starts the
 * chosen level. Each time LevelSelect becomes visible it rebuilds the buttons from the classic,
 * master or physics list. It colours the level matching the game's current index and shows a star
 * tinted by the stored throw count, then hands every button to SwipePager, which lays them out in
 * pages of 7 by 3 placed one screen width apart. Each UpdateScreen call runs SwipePager.Update for
 * dragging and page animation, highlights the current page indicator and widens the wood
 * background. Each button's Value holds its resting position, which SwipePager offsets while
 * dragging and rewrites when an animation ends. A tap that SwipePager accepts raises EntryTapped,
 * and LevelSelect then closes and opens either a tutorial prompt or the game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;
using FenroNia;

namespace xnaTemplate
{
    public class LevelSelect: Form
    {
        public bool        Animating = false;
        public int         CurrentPage = 0;
        public int         ShiftDirection = 0;
        private Button     cmdBack;

        private int        pages = 0;
        private PictureBox pbWoodBg;
        private SwipePager spLevels;
        private readonly Color defaultColor = Color.White;
        private readonly Color lockedColor = Color.White;
        /// <summary>
        /// Page indicator boxes, one per SwipePager page, created in LevelSelect_OnVisible and
        /// removed from the form at the start of each Load method; UpdateScreen tints the one
        /// matching the pager's CurrentPage.
        /// </summary>
        private readonly List<PictureBox> lstPages               = new List<PictureBox>();
        private readonly Color recentColor = Color.Orange;
        private List<int> PageReference = new List<int>();
        /// <summary>
        /// Pixels added to the wood width on the next UpdateBackground call; half of it is taken
        /// from Location.X so the growth is split evenly on both sides.
        /// </summary>
        private int bgScaleRate = 2;
        private float dropShadowDistance = 2f;
        private Label lblHeader = new Label();
        private string levelFontName = "fonts/LastNinja20";
        private List<Label> lstLevels = new List<Label>();
        private List<PictureBox> lstStars = new List<PictureBox>();
        /// <summary>
        /// UpdateBackground stops once the width is at least this value, and its last step may go
        /// past it.
        /// </summary>
        private int pbWoodEndWidth = 800;
        private int pbWoodStartWidth = 640;
        public LevelSelect()
        {
            InitializeComponents();   
        }
        public void InitializeComponents()
        { 
            // The size and X set here are overwritten on every visit by LevelSelect_OnVisible,
            // which restarts the widening from pbWoodStartWidth.
            pbWoodBg                 = new PictureBox();
            pbWoodBg.Size            = new Size(480, 640);
            pbWoodBg.BackgroundImage = Resources.Images["images/game_wood"];
            pbWoodBg.Location        = new Point(80, 0);
            pbWoodBg.BorderThickness = 0;
            pbWoodBg.Opacity         = 1.0f;

            lblHeader                      = new Label();
            lblHeader.Location             = new Point(0, 10);
            lblHeader.Size                 = new Size(80, 800);
            lblHeader.HorizontalAlignment  = HorizontalAlignment.Center; 
            lblHeader.Font                 = Resources.Fonts["fonts/LastNinja30"];
            lblHeader.Forecolor            = Color.Gold;
            lblHeader.DropShadowDistance   = 3;
            lblHeader.DropShadow           = true;
            lblHeader.Text                 = "SELECT A LEVEL";

            // With Size.X 760 and the pager's 7 columns and 10 px spacing, AddEntry makes each
            // button 760/7 - 10, cut to 98 px square, on a 108 px column step and 103 px row step
            // starting at (25, 100).
            spLevels                = new SwipePager();
            spLevels.Position       = new Vector2(25, 100);
            spLevels.Size           = new Vector2(760, 330);
            // Subscribed once here; the pager raises this only for taps it accepts, so
            // spLevels_EntryTapped does not run for a swipe.
            spLevels.EntryTapped   += new SwipePager.EntryTappedHandler(spLevels_EntryTapped);

            cmdBack                 = new Button();
            cmdBack.Location        = new Point(40, 410);
            cmdBack.Size            = new Size(60, 60);
            cmdBack.UpImage         = Resources.Images["images/button_continue_up"];
            cmdBack.PressedImage    = Resources.Images["images/button_continue_down"];
            cmdBack.FlipHoriz       = true;
            cmdBack.Enabled         = true;
            cmdBack.LeftClicked    += new Control.LeftClickHandler(cmdBack_LeftClicked);
            cmdBack.Visible         = false;


            // Only the fixed controls are added here; level buttons and page indicators are added
            // on each visit and removed again by the next Load call.
            AddControl(pbWoodBg);
            AddControl(lblHeader);
            AddControl(cmdBack);
            
            BackgroundImage = Resources.Images["images/menu_grass"];
            Backcolor       = Color.Black;
            Location        = new Point(0, 0);
            BorderThickness = 0;
            FormStyle       = FormStyle.None;
            Size            = new Size(480, 800);
            // All per-visit setup happens in this handler, so showing the form again rebuilds the
            // level list from the current trackers.
            OnVisible      += new OnVisibleHandler(LevelSelect_OnVisible);
        }

        private void cmdBack_LeftClicked(Control sender)
        {
            Globals.HandleBackButton();
        }

        public void ShowPage()
        {            
        }
        /// <summary>
        /// Rebuilds buttons and indicators for Globals.SelectedMode, scrolls the pager straight to
        /// the page holding the current level, and restarts the background widening.
        /// </summary>
        private void LevelSelect_OnVisible(Form sender)
        {
            if (Globals.SelectedMode == VersionOfGame.CLASSIC)
            {
                LoadLevels();
            }
            else if (Globals.SelectedMode == VersionOfGame.MASTER)
            {
                LoadMasterLevels();   
            }
            else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                LoadPhysicsLevels();
            }
            
            //Create Pages
           int width  = spLevels.TotalPages*40;
            // Centres the row of indicators, spaced 40 px apart, on x = 400: with 3 pages width is
            // 120, startX is 340 and the boxes sit at 340, 380 and 420.
            float startX = 400 - (width / 2);
            for(int i = 0;i < spLevels.TotalPages;i++)
            {
                PictureBox entry = new PictureBox();
                entry.Size       = new Size(32,32);
                entry.Location   = new Point((int)startX, 60);
                entry.BackgroundImage       = Resources.Images["images/star"];
                entry.Backcolor  = Color.LightSlateGray;
                entry.BorderThickness = 0;
                AddControl(entry); 
                lstPages.Add(entry);
                startX += 40;
            }

            if (lstPages.Count > 0)
            {
                // Initial highlight only; UpdateScreen recolours the indicators from
                // spLevels.CurrentPage every frame.
                lstPages[0].Backcolor = Color.Yellow;

                //Adjust shown page
                int levelIDX = Globals.scrGame.LevelIDX;
                // 21 matches the pager's 7 columns times 3 rows, so level index 45 maps to page 2.
                int assumePage = levelIDX/21;
                // The Load call just laid the buttons out from page 0, so each target is the
                // resting X minus TargetPage screen widths, e.g. a first-column page-2 button at
                // 1625 gets target 25.
                spLevels.CurrentPage = 0;
                spLevels.TargetPage  = assumePage;
                for(int i = 0;i < spLevels.Buttons.Count;i++)
                {
                    Vector2 value = (Vector2)spLevels.Buttons[i].Value;
                    
                    spLevels.Targets[i] = new Point((int)value.X - (spLevels.TargetPage*spLevels.ScreenWidth), 0);
                }
                spLevels.AnimateShift = true;
                // Runs the pager's animation synchronously so the page is already in place when
                // the form is drawn. Every button moves the same distance, so the loop ends on the
                // pass after they all arrive, roughly distance/15 passes, or on the first pass
                // when TargetPage is 0; that pass stores the shifted X as each button's new
                // resting Value.
                while (spLevels.AnimateShift)
                {
                    spLevels.Update();
                }
            }
            // This resets the wood background to its start width and the acceleration of its
            // widening. UpdateBackground increases the rate by 2 each frame until the width
            // reaches pbWoodEndWidth.
            pbWoodBg.Size.Width = pbWoodStartWidth;
            // (800 - 640) / 2 = 80 keeps the wood centred on an 800 px wide screen.
            pbWoodBg.Location.X = (800 - pbWoodStartWidth) / 2;
            bgScaleRate = 2;
        }

        /// <summary>
        /// Called once per frame from UpdateScreen. From 640 px the width goes 642, 646, 652 and so
        /// on, and after 13 steps reaches 822 with X at -11, still centred on 400, after which it
        /// stops changing.
        /// </summary>
        private void UpdateBackground()
        {
            if (pbWoodBg.Size.Width < pbWoodEndWidth)
            {
                pbWoodBg.Size.Width += bgScaleRate;
                pbWoodBg.Location.X -= bgScaleRate/2;
                bgScaleRate += 2;
            }
        }

        /// <summary>
        /// Rebuilds the classic-mode buttons: old indicators and buttons leave the form, the
        /// pager's lists are emptied so AddEntry starts again at page 0 cell (0, 0), and one button
        /// is made for each entry in GameLevels.Collection.
        /// </summary>
        private void LoadLevels()
        {
            foreach (PictureBox pb in lstPages)
            {
                RemoveControl(pb);
            }
            foreach (Button b in spLevels.Buttons)
            {
                RemoveControl(b);
            }
            lstPages.Clear();
            // Buttons, Targets, Pages and Points are parallel lists indexed by button, and
            // AddEntry reads the last Pages and Points entries, so all four are emptied together.
            spLevels.Buttons.Clear();
            spLevels.Targets.Clear();
            spLevels.Pages.Clear();
            spLevels.Points.Clear();
            spLevels.CurrentPage = 0;

            for (int i = 0; i < GameLevels.Collection.Count; i++)
            {
                Button b = new Button();
                b.Font = Resources.Fonts[levelFontName];
                if (i >= 99)
                {
                    b.Font = Resources.Fonts[levelFontName];
                }
                // Labels are 1-based; spLevels_EntryTapped turns the text back into the level
                // index by subtracting one, so the text must stay a bare number.
                b.Text = "" + (i + 1);
                b.Forecolor = defaultColor;
                b.DropShadowDistance = dropShadowDistance;
                b.DropShadow = true;

                b.BorderThickness = 0;
                b.UpImage = Resources.Images["images/filled"];
                b.PressedImage = Resources.Images["images/filleddown"];

                // The star is the button's child, 45 px square at (60, 50), and stays hidden
                // unless the level is playable and its throw count is above zero.
                PictureBox star = new PictureBox();
                star.Parent = b;
                star.BackgroundImage = Resources.Images["images/star"];
                star.Visible = false;
                star.Backcolor = Color.Gold;
                star.Size = new Size(45, 45);
                star.Location = new Point(60, 50);
                star.BorderThickness = 0;
                b.Child = star;

                // Locked levels keep the star hidden and get lockedColor; a playable level gets
                // recentColor when its index equals Globals.scrGame.LevelIDX.
                if (Globals.IsLevelPlayable(i))
                {
                    if (Globals.scrGame.LevelIDX == i)
                    {
                        b.Forecolor = recentColor;

                    }
                    else
                    {
                        b.Forecolor = defaultColor;
                    }
                    // Throws of 1, 2 and 3 tint the star gold, silver and sandy brown; any larger
                    // count still shows it, in the gold set when it was created.
                    if (Globals.LvlTracker.Throws[i] > 0)
                    {
                        b.Child.Visible = true;
                        switch (Globals.LvlTracker.Throws[i])
                        {
                            case 1:
                                b.Child.Backcolor = Color.Gold;
                                break;
                            case 2:
                                b.Child.Backcolor = Color.Silver;
                                break;
                            case 3:
                                b.Child.Backcolor = Color.SandyBrown;
                                break;
                        }
                    }
                    else
                    {
                        b.Child.Visible = false;
                    }
                }
                else
                {
                    b.Forecolor = lockedColor;
                }

                // The button joins the form's controls here, while AddEntry sets its size and
                // place and hooks the pager's click filter.
                AddControl(b);
                spLevels.AddEntry(b);
            }
        }   
        /// <summary>
        /// Same rebuild as LoadLevels, but for GameLevels.Master, with
        /// Globals.IsMasterLevelPlayable and Globals.MasterTracker deciding lock state and star
        /// colour.
        /// </summary>
        private void LoadMasterLevels()
        {
            foreach (PictureBox pb in lstPages)
            {
                RemoveControl(pb);
            }
            foreach (Button b in spLevels.Buttons)
            {
                RemoveControl(b);
            }
            lstPages.Clear();
            spLevels.Buttons.Clear();
            spLevels.Targets.Clear();
            spLevels.Pages.Clear();
            spLevels.Points.Clear();
            spLevels.CurrentPage = 0;

            for (int i = 0; i < GameLevels.Master.Count; i++)
            {             
                Button b = new Button();
                b.Font = Resources.Fonts[levelFontName];
                if (i >= 99)
                {
                    b.Font = Resources.Fonts[levelFontName];
                }
                b.Text = "" + (i + 1);
                b.Forecolor = defaultColor;
                b.DropShadowDistance = dropShadowDistance;
                b.DropShadow = true;

                b.BorderThickness = 0;
                b.UpImage = Resources.Images["images/filled"];
                b.PressedImage = Resources.Images["images/filleddown"];

                PictureBox star = new PictureBox();
                star.Parent = b;
                star.BackgroundImage = Resources.Images["images/star"];
                star.Visible = false;
                star.Backcolor = Color.Gold;
                star.Size = new Size(45, 45);
                star.Location = new Point(60, 50);
                star.BorderThickness = 0;
                b.Child = star;

                if (Globals.IsMasterLevelPlayable(i))
                {
                    if (Globals.scrGame.LevelIDX == i)
                    {
                        b.Forecolor = recentColor;

                    }
                    else
                    {
                        b.Forecolor = defaultColor;
                    }
                    if (Globals.MasterTracker.Throws[i] > 0)
                    {
                        b.Child.Visible = true;
                        switch (Globals.MasterTracker.Throws[i])
                        {
                            case 1:
                                b.Child.Backcolor = Color.Gold;
                                break;
                            case 2:
                                b.Child.Backcolor = Color.Silver;
                                break;
                            case 3:
                                b.Child.Backcolor = Color.SandyBrown;
                                break;
                        }
                    }
                    else
                    {
                        b.Child.Visible = false;
                    }
                }
                else
                {
                    b.Forecolor = lockedColor;
                }

                AddControl(b);
                spLevels.AddEntry(b);
            }
        }

        /// <summary>
        /// Same rebuild as LoadLevels, but for GameLevels.Physics, using
        /// Globals.IsPhysicsLevelPlayable and Globals.PhysicsTracker.
        /// </summary>
        private void LoadPhysicsLevels()
        {
            foreach (PictureBox pb in lstPages)
            {
                RemoveControl(pb);
            }
            foreach (Button b in spLevels.Buttons)
            {
                RemoveControl(b);
            }
            lstPages.Clear();
            spLevels.Buttons.Clear();
            spLevels.Targets.Clear();
            spLevels.Pages.Clear();
            spLevels.Points.Clear();
            spLevels.CurrentPage = 0;

            for (int i = 0; i < GameLevels.Physics.Count; i++)
            {
                Button b = new Button();
                b.Font = Resources.Fonts[levelFontName];
                if (i >= 99)
                {
                    b.Font = Resources.Fonts[levelFontName];
                }
                b.Text = "" + (i + 1);
                b.Forecolor = defaultColor;
                b.DropShadowDistance = dropShadowDistance;
                b.DropShadow = true;

                b.BorderThickness = 0;
                b.UpImage = Resources.Images["images/filled"];
                b.PressedImage = Resources.Images["images/filleddown"];

                PictureBox star = new PictureBox();
                star.Parent = b;
                star.BackgroundImage = Resources.Images["images/star"];
                star.Visible = false;
                star.Backcolor = Color.Gold;
                star.Size = new Size(45, 45);
                star.Location = new Point(60, 50);
                star.BorderThickness = 0;
                b.Child = star;

                if (Globals.IsPhysicsLevelPlayable(i))
                {
                    if (Globals.scrGame.LevelIDX == i)
                    {
                        b.Forecolor = recentColor;

                    }
                    else
                    {
                        b.Forecolor = defaultColor;
                    }
                    if (Globals.PhysicsTracker.Throws[i] > 0)
                    {
                        b.Child.Visible = true;
                        switch (Globals.PhysicsTracker.Throws[i])
                        {
                            case 1:
                                b.Child.Backcolor = Color.Gold;
                                break;
                            case 2:
                                b.Child.Backcolor = Color.Silver;
                                break;
                            case 3:
                                b.Child.Backcolor = Color.SandyBrown;
                                break;
                        }
                    }
                    else
                    {
                        b.Child.Visible = false;
                    }
                }
                else
                {
                    b.Forecolor = lockedColor;
                }

                AddControl(b);
                spLevels.AddEntry(b);
            }
        }

        /// <summary>
        /// Raised by the pager only when tapping is allowed and the drag moved under 10 px. It
        /// clears Globals.g_sounds.GamePlayPlaying, marks the input handled, plays a sound and
        /// closes this form before choosing what to open.
        /// </summary>
        private void spLevels_EntryTapped(Control sender)
        {
            Globals.g_sounds.GamePlayPlaying = false;
            Manager.Input.Handled             = true;
            Globals.g_sounds.PlaySound("sfx/thud1");
            Close();
            // The level index comes from the button text, so "1" gives 0.
            int debugIDX = Convert.ToInt32(sender.Text)-1;
            // In master and physics modes the first level opens a tutorial prompt instead and
            // returns, so StartGame is not called for it here.
            if (Globals.SelectedMode == VersionOfGame.MASTER)
            {
                if (debugIDX == 0)
                {
                    Globals.frmTutorial.PromptType = "PREGAME";
                    Globals.frmTutorial.Show();
                    return;
                }
            }
            else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                if (debugIDX == 0)
                {
                    Globals.frmTutorial.PromptType = "SHINTOPREGAME";
                    Globals.frmTutorial.Show();
                    return;
                }
            }
            
            // Classic levels, and every master or physics level after the first, start directly at
            // the tapped index.
            Globals.scrGame.StartGame(Convert.ToInt32(sender.Text)-1, false);
            Globals.scrGame.Show();
        }

        /// <summary>
        /// The pager runs first so the indicator colours reflect a page change completed in this
        /// same frame.
        /// </summary>
        public void UpdateScreen()
        {
            spLevels.Update();

            for (int i = 0; i < lstPages.Count; i++)
            {
                if (i == spLevels.CurrentPage)
                {
                    lstPages[i].Backcolor = Color.Yellow;
                }
                else
                {
                    lstPages[i].Backcolor = Color.White;
                }
            }
            UpdateBackground();

        }
    }

    /// <summary>
    /// Lays Button controls out in a grid of pages placed ScreenWidth apart and pages between them
    /// by horizontal drag. Each button's Value stores its resting position as a Vector2; Update
    /// either moves buttons toward Targets during a page change or offsets them from Value by the
    /// current drag.
    /// </summary>
    public class SwipePager
    {
        public bool AnimateShift      = false;
        public int CurrentPage        = 0;
        /// <summary>
        /// Drag distance in pixels, StartTap minus the current mouse X: positive while dragging
        /// left toward the next page, negative toward the previous one.
        /// </summary>
        public int ShiftOffset        = 0;
        /// <summary>
        /// Mouse X on the frame the left button went down.
        /// </summary>
        public int StartTap           = 0;
        public int TargetPage         = 0;
        public int TotalPages         = 0;
        /// <summary>
        /// Cleared while a page-change animation runs so taps on moving buttons are ignored.
        /// </summary>
        private bool AllowTapping     = true;
        public List<Button> Buttons   = new List<Button>();
        /// <summary>
        /// Columns times Rows gives the entries per page, 21 with these values.
        /// </summary>
        public int Columns            = 7;
        public int HorizontalSpacing  = 10;
        public List<int> Pages        = new List<int>();
        public List<Point> Points     = new List<Point>();
        public Vector2 Position       = new Vector2(0,0);
        public int Rows               = 3;
        public int ScreenWidth        = 800;
        /// <summary>
        /// Pixels a button moves toward its target per animation step.
        /// </summary>
        private int ShiftRate         = 15;
        /// <summary>
        /// Mouse state from the previous Update, used to detect press and release edges.
        /// </summary>
        private MouseState pms;
        public Vector2 Size           = new Vector2(0,0);
        /// <summary>
        /// Target positions used only while AnimateShift is set; only X is read.
        /// </summary>
        public List<Point> Targets    = new List<Point>();
        public int VerticalSpacing    = 5;

        /// <summary>
        /// Each new entry takes the grid cell after the previous entry's: the next column, wrapping
        /// to the next row after Columns and to the next page after Rows. Size and Position must be
        /// set before the first call, since the cell size and origin come from them.
        /// </summary>
        public void AddEntry(Button b)
        {
            //Set Size
            float width  = Size.X/Columns - HorizontalSpacing;
            float height = width;
            // Buttons are square; height is only a copy of width.
            b.Size = new Size((int)height, (int)width);
            
            int page     = 0;
            Point point  = new Point(0,0);

            if (Buttons.Count == 0)
            {
                //it is the first level
                b.Location = new Point((int)Position.X, (int)Position.Y);
                page  = 0;
                point = new Point(0,0);
            }
            else
            {
                //what page is it on?
                int idx = Buttons.Count - 1;
                page    = Pages[idx];
                point   = new Point(Points[idx].X, Points[idx].Y);
                
                //Change Row/Column
                int X   = point.X + 1;
                int Y   = point.Y;
                if (X >= Columns)
                {
                    X = 0;
                    Y++;
                }
                if (Y >= Rows)
                {
                    X = 0;
                    Y = 0;
                    page++;
                }
                point.X = X;
                point.Y = Y;
                X = X * ((int)width + HorizontalSpacing);
                Y = Y * ((int)height + VerticalSpacing);
                X = X + (page * ScreenWidth) + (int)Position.X;
                Y = Y + (int)Position.Y;
                b.Location = new Point(X, Y);
            }
            // Resting position; Update offsets buttons from this while dragging and rewrites its X
            // after a page animation.
            b.Value = new Vector2(b.Location.X, b.Location.Y);
            b.LeftClicked  += new Control.LeftClickHandler(b_LeftClicked);
            // Placeholder that keeps Targets the same length as Buttons so Update can index both
            // by i.
            Targets.Add(new Point(0,0));
            Buttons.Add(b);
            Pages.Add(page);
            Points.Add(point);
            int LevelPerPage = Columns * Rows;
            int modResult    = (Buttons.Count % LevelPerPage);
            // Ceiling of Buttons.Count over 21: 21 buttons give 1 page, 22 give 2.
            TotalPages       = Buttons.Count/LevelPerPage;
            if (modResult > 0)
                TotalPages++;
        }

        /// <summary>
        /// Taps during an animation, or once the drag has moved 10 px or more either way, are
        /// swallowed so ending a swipe on a button does not select it.
        /// </summary>
        private void b_LeftClicked(Control sender)
        {
            if (AllowTapping && Math.Abs(ShiftOffset) < 10 && EntryTapped != null)
            {
                EntryTapped(sender);
            }
        }

        public delegate void EntryTappedHandler(Control sender);

        public event SwipePager.EntryTappedHandler EntryTapped;

        /// <summary>
        /// Called every frame, and in a loop by LevelSelect_OnVisible. While AnimateShift is set it
        /// only moves buttons toward Targets; otherwise it reads the mouse and makes the buttons
        /// follow the drag.
        /// </summary>
        public void Update()
        {
            if(AnimateShift)
            {
                bool everythingOnTarget = false;
                for (int i = 0; i < Buttons.Count; i++)
                {
                    int LocationX = Buttons[i].Location.X;
                    int TargetX   = Targets[i].X;
                    if (LocationX < TargetX)
                    {
                        //Shift Right
                        int distance = (TargetX - LocationX);
                        // Steps of ShiftRate with a final snap: an 800 px shift takes 53 steps of
                        // 15 and then a snap of 5.
                        if (distance < ShiftRate)
                        {
                            LocationX = TargetX;
                        }
                        else
                        {
                            LocationX += ShiftRate;
                        }
                        Buttons[i].Location.X = LocationX;
                    }
                    else if (LocationX > TargetX)
                    {
                        //Shift Left
                        int distance = (LocationX - TargetX);
                        if (distance < ShiftRate)
                        {
                            LocationX = TargetX;
                        }
                        else
                        {
                            LocationX -= ShiftRate;
                        }
                        Buttons[i].Location.X = LocationX;
                    }
                    else
                    {
                        //On Target
                        Vector2 value = (Vector2)Buttons[i].Value;
                        value.X = LocationX;
                        Buttons[i].Value = value;
                        everythingOnTarget = true;
                    }
                }
                // The flag is set when any button in the pass was on target; page shifts give
                // every button the same distance, so they arrive in the same pass. Only then does
                // CurrentPage take the new page and tapping resume.
                if (everythingOnTarget)
                {
                    
                    AllowTapping = true;
                    CurrentPage = TargetPage;
                    AnimateShift = false;
                }
            }
            else
            {
                MouseState ms = Manager.Input.mouse_state; 
                // Press edge: remember where the drag began.
                if (ms.LeftButton == ButtonState.Pressed && pms.LeftButton == ButtonState.Released)
                {
                    StartTap = ms.X;
                }
                else if (ms.LeftButton == ButtonState.Pressed)
                {
                    int offset = ms.X;
                    ShiftOffset = StartTap - offset;
                }
                else if (ms.LeftButton == ButtonState.Released && pms.LeftButton == ButtonState.Pressed)
                {
                    //RELEASED
                    if (ShiftOffset > 0)
                    {
                        // Dragging left needs more than half the distance from the left edge to
                        // the press point: a press at x = 600 must move over 300 px, and the last
                        // page never advances.
                        int StartDistance = StartTap;
                        int halfway= StartDistance/2;
                        if (ShiftOffset > halfway && CurrentPage < TotalPages -1)
                        {
                            //Swipe shifted right from halfway, change the page
                            AllowTapping = false;
                            AnimateShift = true;
                            TargetPage = CurrentPage + 1;
                            for (int i = 0; i < Buttons.Count; i++)
                            {
                                Vector2 value = (Vector2)Buttons[i].Value;
                                
                                // Next page: every resting X moves one screen width left, so the
                                // animation starts from the dragged position and ends exactly one
                                // page over.
                                Targets[i] = new Point((int)value.X - ScreenWidth, 0);
                            }
                        }
                    }
                    else if (ShiftOffset < 0)
                    {
                        // Dragging right needs more than half the distance from the press point to
                        // the right edge: a press at x = 200 must move over 300 px, and page 0
                        // never goes back.
                        int StartDistance = ScreenWidth - StartTap;
                        int halfway= StartDistance/2;
                        if (-ShiftOffset > halfway && CurrentPage > 0)
                        {
                            //Swipe shifted left from halfway, change the page
                            AllowTapping = false;
                            AnimateShift = true;
                            TargetPage = CurrentPage - 1;
                            for (int i = 0; i < Buttons.Count; i++)
                            {
                                Vector2 value = (Vector2)Buttons[i].Value;
                                
                                // Previous page: every resting X moves one screen width right.
                                Targets[i] = new Point((int)value.X + ScreenWidth, 0);
                            }
                        }
                    }
                }
                else
                {
                    // On the release frame ShiftOffset is kept, so buttons stay where they were
                    // dragged; this branch runs on the next frame with the button still up,
                    // putting a drag that changed no page back at rest.
                    ShiftOffset = 0;
                }
                pms = ms;
                foreach (Button b in Buttons)
                {
                    Vector2 value = (Vector2)b.Value;
                    value.X -= ShiftOffset;
                    // Buttons are placed at resting X minus the drag, so they follow the pointer,
                    // and with ShiftOffset 0 they sit at rest.
                    b.Location.X = (int)value.X;
                }
            }           
        }
    }
}
