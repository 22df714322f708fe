/*
 * Shows the result screen after a level ends and records progress for it. UpdateScreen reads
 * Winner, Points, Bonus, Throws and TimePlayed, so they must be set before it is called. It totals
 * the score, awards a star from the throw count, updates and saves the current mode's star tracker
 * and high score, sets the header and star images, and decides whether Next is offered. When the
 * form becomes visible in Classic, Master or Physics mode, it also checks whether the mode's total
 * points reach a new belt. Quit, Restart and Next return to a level list or restart the shared
 * game screen at the same or the following index.
 */
using System;
using System.Linq;
using FenroNia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace xnaTemplate
{
    public class EndGameMessage : Form
    {
        #region Fields
              
        Button cmdNext;
        Button cmdQuit;
        Button cmdReplay;        
        FenroNia.Label lblHeader;
        PictureBox pbBest;
        PictureBox pbStar;

        /// <summary>
        /// Reset to false at the start of every UpdateScreen call and then set to true whenever its
        /// IsCustom argument is true, on a win or a loss. Next reads it to pick the custom flag
        /// passed to StartGame.
        /// </summary>
        public bool AsCustom;
        /// <summary>
        /// The finished level's figures. UpdateScreen reads Bonus, Points, Throws and TimePlayed
        /// only when Winner is true; a loss skips all scoring and saving.
        /// </summary>
        public int Bonus;
        public long Points;
        public int Throws;
        public TimeSpan TimePlayed;
        public int Top; 
        public bool Winner;

        #endregion

        #region Constructors

        public EndGameMessage()
            : base()
        {
            InitializeComponents();
        }

        #endregion

        #region Methods

        /// <summary>
        /// instantiates and defines any controls for the form
        /// </summary>
        public void InitializeComponents()
        {
            this.lblHeader = new FenroNia.Label();
            this.lblHeader.Location = new Point(0, 75);
            this.lblHeader.Size = new FenroNia.Size(80, 760);
            this.lblHeader.HorizontalAlignment = HorizontalAlignment.Center;
            this.lblHeader.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja30"];
            this.lblHeader.DropShadowDistance = 3f;
            this.lblHeader.Forecolor = Color.Black;
            this.lblHeader.Text = "";

            // Small star marker that UpdateScreen shows only when it records a new high score.
            pbBest = new PictureBox();
            pbBest.Size = new FenroNia.Size(32, 32);
            pbBest.Location = new Point(350, 205);
            pbBest.BackgroundImage = Resources.Images[@"images/star"];
            pbBest.Backcolor = Color.Gold;
            pbBest.BorderThickness = 0;
                  
            // Large star behind the header. It stays hidden until UpdateScreen tints it gold,
            // silver or sandy brown for the star earned.
            pbStar = new PictureBox();
            pbStar.Visible = false;
            pbStar.Size = new FenroNia.Size(512, 512);            
            pbStar.Location = new Point(130, -5);            
            pbStar.BackgroundImage = Resources.Images[@"images/star"];
            pbStar.Backcolor = Color.Gold;
            pbStar.BorderThickness = 0;

            cmdQuit = new Button();
            cmdQuit.Size = new FenroNia.Size(80, 320);
            cmdQuit.Location = new Point(230, 125);
            cmdQuit.UpImage = Resources.Images[@"images/buttonup"];
            cmdQuit.PressedImage = Resources.Images[@"images/buttondown"];            
            cmdQuit.Forecolor = Color.Red;
            cmdQuit.Text = "Quit";
            cmdQuit.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja30"];
            cmdQuit.BorderThickness = 0;
            cmdQuit.DropShadow = true;
            cmdQuit.DropShadowDistance = 3f;
            cmdQuit.LeftClicked += new Control.LeftClickHandler(cmdQuit_LeftClicked);

            cmdReplay = new Button();
            cmdReplay.Size = new FenroNia.Size(80, 320);
            cmdReplay.Location = new Point(230, 210);
            cmdReplay.UpImage = Resources.Images[@"images/buttonup"];
            cmdReplay.PressedImage = Resources.Images[@"images/buttondown"];            
            cmdReplay.Forecolor = Color.LimeGreen;
            cmdReplay.Text = "Restart";
            cmdReplay.DropShadow = true;
            cmdReplay.DropShadowDistance = 3f;
            cmdReplay.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja30"];
            cmdReplay.BorderThickness = 0;
            cmdReplay.LeftClicked += new Control.LeftClickHandler(cmdReplay_LeftClicked);

            cmdNext = new Button();
            cmdNext.Size = new FenroNia.Size(80, 320);
            cmdNext.Location = new Point(230, 295);
            cmdNext.UpImage = Resources.Images[@"images/buttonup"];
            cmdNext.PressedImage = Resources.Images[@"images/buttondown"];            
            cmdNext.Forecolor = Color.Gold;
            cmdNext.Text = "Next";
            cmdNext.DropShadow = true;
            cmdNext.DropShadowDistance = 3f;
            cmdNext.Font = FenroNia.Resources.Fonts[@"fonts/LastNinja30"];
            cmdNext.BorderThickness = 0;
            cmdNext.LeftClicked += new Control.LeftClickHandler(cmdNext_LeftClicked);
            
            this.AddControl(pbStar);
            this.AddControl(pbBest);
            this.AddControl(cmdQuit);
            this.AddControl(cmdReplay);
            this.AddControl(cmdNext);
            this.AddControl(this.lblHeader);
            
            this.Opacity = 0.2f;
            this.BorderThickness = 0;
            this.Backcolor = Color.Black;
            this.Location = new Point(0, 0);
            this.FormStyle = FenroNia.FormStyle.None;
            this.Size = new FenroNia.Size(480, 800);
            
            this.OnVisible += new OnVisibleHandler(EndGameMessage_OnVisible);
        }

        void cmdNext_LeftClicked(Control sender)
        {
            Manager.Input.Handled = true;
            Globals.g_sounds.GamePlayPlaying = false;
            Globals.g_sounds.PlaySound(@"sfx/thud1");
            // Set on the game screen before StartGame, so the next level already sees the flag
            // when it starts.
            Globals.scrGame.warningAlreadyDisplayed = true;

            // The two calls differ only in the custom flag, which is always equal to AsCustom. The
            // next index is the game screen's current LevelIDX plus one, which UpdateScreen only
            // offers when that level is playable.
            if (AsCustom)
            {
                Globals.scrGame.StartGame(Globals.scrGame.LevelIDX + 1, true);
            }
            else
            {
                Globals.scrGame.StartGame(Globals.scrGame.LevelIDX + 1,false);
            }
            
            this.Hide();
            Globals.scrGame.Show();
        }

        void cmdReplay_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound(@"sfx/thud1");
            Manager.Input.Handled = true;
            Globals.g_sounds.GamePlayPlaying = false;

            // Restart takes the custom flag from the game screen's own IsCustomLevel rather than
            // AsCustom, and replays the same index.
            if (Globals.scrGame.IsCustomLevel)
            {
                Globals.scrGame.StartGame(Globals.scrGame.LevelIDX, true);
            }
            else
            {
                Globals.scrGame.StartGame(Globals.scrGame.LevelIDX,false);
            }

            this.Hide();
            Globals.scrGame.Show();
        }

        void cmdQuit_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound(@"sfx/thud1");
            Manager.Input.Handled = true;
            // Both this form and the game screen are hidden before the destination screen is
            // shown.
            this.Hide();
            Globals.scrGame.Hide();

            // A custom level played in test mode returns to the designer. Any other custom level
            // returns to the custom levels list, and a built-in level returns to the levels list.
            if (Globals.scrGame.IsCustomLevel)
            {
                if (Globals.scrGame.IsTestMode)
                {
                    Globals.frmDesigner.Show();
                }
                else
                {
                    Globals.frmDesignLevels.Show();
                }
            }
            else
            {
                Globals.frmLevels.Show();
            }
        }

        void EndGameMessage_OnVisible(Form sender)
        {
            // The in-game menu is hidden each time this screen appears. The wood background is set
            // first, so every path that leaves before the end of this method keeps it.
            Globals.frmGameMenu.Hide();
            this.BackgroundImage = Resources.Images[@"images/game_wood"];

            if (Globals.SelectedMode == VersionOfGame.CLASSIC 
                || Globals.SelectedMode == VersionOfGame.MASTER
                || Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                // Points summed over the selected mode are compared against that mode's current
                // belt. A non-null result from NewBeltAchieved is taken as a newly reached belt:
                // it replaces the global belt, is saved to the mode's own save path, and frmBelt
                // is shown while this form is hidden and disabled.
                int toadd = Globals.TotalPointsAcquired(Globals.SelectedMode);
                Belt newbelt = null;

                switch (Globals.SelectedMode)
                {
                    case VersionOfGame.CLASSIC:
                        {
                            newbelt = Belts.NewBeltAchieved(Globals.ClassicBelt, toadd);
                            
                            if (newbelt != null)
                            {
                                Globals.ClassicBelt = newbelt;
                                Belts.SaveAcquired(Globals.ClassicBelt, Belt.ClassicSavePath);
                                this.Visible = false;
                                this.Enabled = false;
                                Globals.frmBelt.Show();
                            }
                        }
                        // Classic and Master leave the method here whether or not a belt was
                        // reached. The grass background and 0.9 opacity below are therefore
                        // applied only after the Physics case.
                        return;
                    case VersionOfGame.MASTER:
                        {
                            newbelt = Belts.NewBeltAchieved(Globals.MasterBelt, toadd);
                            
                            if (newbelt != null)
                            {
                                Globals.MasterBelt = newbelt;
                                Belts.SaveAcquired(Globals.MasterBelt, Belt.MasterSavePath);
                                this.Visible = false;
                                this.Enabled = false;
                                Globals.frmBelt.Show();
                            }
                        }
                        return;
                    case VersionOfGame.PHYSICS:
                        {
                            newbelt = Belts.NewBeltAchieved(Globals.PhysicsBelt, toadd);
                            if (newbelt != null)
                            {
                                Globals.PhysicsBelt = newbelt;
                                Belts.SaveAcquired(Globals.PhysicsBelt, Belt.PhysicsSavePath);
                                this.Visible = false;
                                this.Enabled = false;
                                Globals.frmBelt.Show();
                            }
                        }
                        break;
                }

                this.BackgroundImage = Resources.Images[@"images/menu_grass"];
                // Raises the form from its initial 0.2 opacity.
                this.Opacity = 0.9f;
            }
        }

        /// <summary>
        /// Works out the outcome of the level just played and updates stored progress. IsCustom
        /// picks the custom-level branch and also decides which Next rule applies. The game
        /// screen's LevelIDX is the index used for every tracker, score and completion lookup, so
        /// it must still refer to the finished level.
        /// </summary>
        public void UpdateScreen(bool IsCustom, bool IsTest)
        {
            AsCustom = false;

            if (this.Winner)
            {
                int myidx = Globals.scrGame.LevelIDX;

                // Worth 10 points per whole second under 60. For example, 42.7 s truncates to 42,
                // giving (60 - 42) * 10 = 180. Any time of 60 s or more clamps to 0.
                int timebonus = 60 - (int)this.TimePlayed.TotalSeconds;
                if (timebonus < 0) timebonus = 0;
                timebonus = timebonus * 10;

                // Example: Bonus 50, Points 1200 and a time bonus of 180 make 1430. The sum is
                // built in long, because Points is long.
                long points = this.Bonus + this.Points + timebonus;
                long highpoints = 0;

                bool newhighscore = false;
                bool gold = false;
                bool silver = false;
                bool bronze = false;

                Serializers ser = new Serializers();

                if (IsCustom)
                {
                    AsCustom = true;

                    #region Custom

                    // For custom levels, Difficulty acts as the target throw count. Only the gold
                    // star is awarded here, for throws at or under that target; silver and bronze
                    // are never set for custom levels.
                    int effdifficulty = Globals.scrGame._SelectedLevels.Collection[myidx].Difficulty;

                    if (this.Throws <= effdifficulty)
                    {
                        //save star.
                        if (Globals.scrGame.IsUserDownload)
                        {
                            // Downloaded levels keep their scores in the design-levels form's
                            // Scores, saved to that object's own Path. Other custom levels use
                            // Globals._CustomScores. The same split is repeated for the high score
                            // below.
                            Globals.frmDesignLevels.Scores.SetThrows(myidx, this.Throws);
                            ser.SaveUserScores(Globals.frmDesignLevels.Scores, Globals.frmDesignLevels.Scores.Path);
                        }
                        else
                        {
                            Globals._CustomScores.SetThrows(myidx, this.Throws);
                            ser.SaveCustomScores(Globals._CustomScores);
                        }

                        gold = true;
                        Globals.g_sounds.PlaySound(@"sfx/gong");
                    }

                    //high scores

                    long high = -1;

                    if (Globals.scrGame.IsUserDownload)
                    {
                        high = Globals.frmDesignLevels.Scores.HighScore(myidx);
                    }
                    else
                    {
                        high = Globals._CustomScores.HighScore(myidx);
                    }

                    // Only a strictly higher total replaces and saves the stored score. On a tie
                    // or a lower total, the stored value is kept and no best marker appears.
                    if (points > high)
                    {
                        //new high score.
                        if (Globals.scrGame.IsUserDownload)
                        {
                            Globals.frmDesignLevels.Scores.SetHighScore(myidx, points);
                            ser.SaveUserScores(Globals.frmDesignLevels.Scores, Globals.frmDesignLevels.Scores.Path);
                        }
                        else
                        {
                            Globals._CustomScores.SetHighScore(myidx, points);
                            ser.SaveCustomScores(Globals._CustomScores);
                        }

                        newhighscore = true;                        
                        highpoints = points;
                    }
                    else
                    {
                        highpoints = high;
                    }

                    #endregion
                }
                else if (Globals.SelectedMode == VersionOfGame.CLASSIC)
                {                   
                    #region Classic

                    // Difficulty is the target throw count. With a target of 3: 3 or fewer throws
                    // gives gold (star 1), 4 gives silver (2), 5 gives bronze (3), and 6 or more
                    // gives no star.
                    int targetthrows = GameLevels.Collection[myidx].Difficulty;
                    int star = -1;

                    if (this.Throws <= targetthrows)
                    {
                        gold = true;
                        Globals.g_sounds.PlaySound(@"sfx/gong");
                        star = 1;
                    }
                    else if (this.Throws <= targetthrows + 1)
                    {
                        silver = true;
                        star = 2;
                    }
                    else if (this.Throws <= targetthrows + 2)
                    {
                        bronze = true;
                        star = 3;
                    }

                    if (star > -1)
                    {
                        // The tracker keeps the best star as the lowest number, with -1 meaning
                        // none yet. For example, stored 2 and a new 1 saves 1, while stored 1 and
                        // a new 3 keeps 1. An equal star is written and saved again.
                        if (star <= Globals.LvlTracker.Throws[myidx] || Globals.LvlTracker.Throws[myidx] == -1)
                        {
                            Globals.LvlTracker.Throws[myidx] = star;
                            ser.SaveLevelTracker(Globals.LvlTracker);
                        }
                    }

                    //high scores
                    if (Globals.g_config.Completed.Contains(myidx))
                    {
                        // Already completed: the stored value stands, and it is replaced and saved
                        // only when the new total is strictly higher.
                        highpoints = Globals.g_config.HighScores[myidx];
                        if (points > highpoints)
                        {
                            //new high score.
                            highpoints = points;
                            Globals.g_config.HighScores[myidx] = highpoints;
                            ser.SaveConfig(Globals.g_config);
                            newhighscore = true;
                        }
                    }
                    else
                    {
                        // First completion: the index is added to Completed and its total stored
                        // as the high score whatever its size, so the best marker always shows on
                        // a first win.
                        highpoints = points;
                        Globals.g_config.Completed.Add(myidx);
                        Globals.g_config.HighScores[myidx] = highpoints;
                        ser.SaveConfig(Globals.g_config);
                        newhighscore = true;
                    }

                    #endregion
                }
                else if (Globals.SelectedMode == VersionOfGame.MASTER)
                {
                    #region Master

                    // Master repeats the Classic rules against the Master level list,
                    // MasterTracker, and the Master completion list and high-score array in
                    // g_config.
                    int targetthrows = GameLevels.Master[myidx].Difficulty;
                    int star = -1;

                    if (this.Throws <= targetthrows)
                    {
                        gold = true;
                        star = 1;
                        Globals.g_sounds.PlaySound(@"sfx/gong");
                    }
                    else if (this.Throws <= targetthrows + 1)
                    {
                        star = 2;
                        silver = true;
                    }
                    else if (this.Throws <= targetthrows + 2)
                    {
                        star = 3;
                        bronze = true;
                    }

                    if (star > -1)
                    {
                        if (star <= Globals.MasterTracker.Throws[myidx] || Globals.MasterTracker.Throws[myidx] == -1)
                        {
                            Globals.MasterTracker.Throws[myidx] = star;
                            ser.SaveMasterTracker(Globals.MasterTracker);
                        }
                    }

                    //high scores
                    if (Globals.g_config.MasterCompleted.Contains(myidx))
                    {
                        highpoints = Globals.g_config.MasterHighScores[myidx];
                        if (points > highpoints)
                        {
                            //new high score.
                            highpoints = points;
                            Globals.g_config.MasterHighScores[myidx] = highpoints;
                            ser.SaveConfig(Globals.g_config);
                            newhighscore = true;
                        }
                    }
                    else
                    {
                        highpoints = points;
                        Globals.g_config.MasterCompleted.Add(myidx);
                        Globals.g_config.MasterHighScores[myidx] = highpoints;
                        ser.SaveConfig(Globals.g_config);
                        newhighscore = true;
                    }

                    #endregion
                }
                else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                {
                    #region Physics

                    // Physics repeats the Classic rules against the Physics level list,
                    // PhysicsTracker, and the Physics completion list and high-score array in
                    // g_config.
                    int targetthrows = GameLevels.Physics[myidx].Difficulty;
                    int star = -1;

                    if (this.Throws <= targetthrows)
                    {
                        gold = true;
                        star = 1;
                        Globals.g_sounds.PlaySound(@"sfx/gong");
                    }
                    else if (this.Throws <= targetthrows + 1)
                    {
                        star = 2;
                        silver = true;
                    }
                    else if (this.Throws <= targetthrows + 2)
                    {
                        star = 3;
                        bronze = true;
                    }

                    if (star > -1)
                    {
                        if (star <= Globals.PhysicsTracker.Throws[myidx] || Globals.PhysicsTracker.Throws[myidx] == -1)
                        {
                            Globals.PhysicsTracker.Throws[myidx] = star;
                            ser.SavePhysicsTracker(Globals.PhysicsTracker);
                        }
                    }

                    //high scores
                    if (Globals.g_config.PhysicsCompleted.Contains(myidx))
                    {
                        highpoints = Globals.g_config.PhysicsHighScores[myidx];
                        if (points > highpoints)
                        {
                            //new high score.
                            highpoints = points;
                            Globals.g_config.PhysicsHighScores[myidx] = highpoints;
                            ser.SaveConfig(Globals.g_config);
                            newhighscore = true;
                        }
                    }
                    else
                    {
                        highpoints = points;
                        Globals.g_config.PhysicsCompleted.Add(myidx);
                        Globals.g_config.PhysicsHighScores[myidx] = highpoints;
                        ser.SaveConfig(Globals.g_config);
                        newhighscore = true;
                    }

                    #endregion
                }

                //star/high score display
                if (newhighscore)
                {
                    this.pbBest.Visible = true;
                }
                else
                {
                    this.pbBest.Visible = false;
                }
                // At most one of gold, silver and bronze is set per branch. The checks run from
                // gold down, and each sets the star tint and the header to the same colour.
                if (gold)
                {
                    this.pbStar.Visible = true;
                    this.pbStar.Backcolor = Color.Gold;
                    this.lblHeader.Text = "Gold Star!";
                    this.lblHeader.Forecolor = Color.Gold;
                }
                else if (silver)
                {
                    this.pbStar.Visible = true;
                    this.pbStar.Backcolor = Color.Silver;
                    this.lblHeader.Text = "Silver Star!";
                    this.lblHeader.Forecolor = Color.Silver;
                }
                else if (bronze)
                {
                    this.pbStar.Visible = true;
                    this.pbStar.Backcolor = Color.SandyBrown;
                    this.lblHeader.Text = "Bronze Star!";
                    this.lblHeader.Forecolor = Color.SandyBrown;
                }
                else
                {
                    // No star earned: the large star is hidden and the header is cleared, so text
                    // from an earlier result does not remain.
                    this.pbStar.Visible = false;
                    this.lblHeader.Text = "";
                }
            }
            else
            {
                if (IsCustom)
                {
                    AsCustom = true;
                }

                // Both star images are hidden on a loss, so nothing shown after an earlier win
                // remains visible.
                this.lblHeader.Text = "Keep Trying!";
                this.lblHeader.Forecolor = Color.Red;
                // Next(0,2) returns 0 or 1, so a sound plays on about half of losses. It is one of
                // sfx/s1 to sfx/s4, because Next(1,5) excludes 5.
                Random r = new Random(System.Environment.TickCount);
                if (r.Next(0,2) ==0)
                {
                    Globals.g_sounds.PlaySound(@"sfx/s" + r.Next(1, 5));
                }
                pbStar.Visible = false;
                pbBest.Visible = false;
            }

            //display next button if next level is unlocked.
            if (!IsCustom && Globals.SelectedMode == VersionOfGame.CLASSIC
                && Globals.IsLevelPlayable(Globals.scrGame.LevelIDX + 1))
            {
                //classic mode: can play the next one; show next button.
                this.cmdNext.Visible = true;
            }
            else if (!IsCustom && Globals.SelectedMode == VersionOfGame.MASTER
                && Globals.IsMasterLevelPlayable(Globals.scrGame.LevelIDX + 1))
            {
                //master mode: can play the next one; show next button.
                this.cmdNext.Visible = true;
            }
            else if (!IsCustom && Globals.SelectedMode == VersionOfGame.PHYSICS
                && Globals.IsPhysicsLevelPlayable(Globals.scrGame.LevelIDX + 1))
            {
                //physics mode: can play the next one; show next button.
                this.cmdNext.Visible = true;
            }
            else if (IsCustom && Globals.scrGame.IsUserDownload
                && Globals.scrGame.LevelIDX < Globals.scrGame._SelectedLevels.Collection.Count - 1)
            {
                // For custom levels, Next appears only for downloaded levels that have a later
                // entry. With 5 levels, indices 0 to 3 show it and index 4 does not.
                this.cmdNext.Visible = true;
            }
            else
            {
                // Every other case hides Next: built-in levels whose following index is not
                // playable, and custom levels that are not downloads.
                this.cmdNext.Visible = false;
            }
        }

        void lblPlay_LeftClicked(Control sender)
        {            
            Manager.Input.Handled = true;            
        }        

        #endregion
    }
}
