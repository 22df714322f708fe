/*
 * Plays levels of the Shinto, Classic and Master modes through GameHost. It taps fixed screen
 * points and steps frames, then checks the visible screens, throws left, medals, points and belts
 * kept on Globals. Reads of Globals are wrapped in GameHost.Run so they happen on the game's
 * thread. Tests that change saved progress first delete its file and reset the matching in-memory
 * entry. Each test that opens a level calls Home in finally, so the next test starts from the main
 * menu. The two Theories and the last Fact call EndGameMessage.UpdateScreen, Belts.NewBeltAchieved
 * and TotalPointsAcquired directly instead of playing.
 */
using System.IO.IsolatedStorage;
using xnaTemplate;
using Xunit;
using static xnaTemplate.Classes.Enums;

namespace Tests
{
    /// <summary>Level play in the three modes, from the main menu through LevelSelect, Gameplay,
    /// EndGameMessage, BeltMessage and InGameMenu (issue 5).</summary>
    public class LevelPlayTests
    {
        /// <summary>
        /// Main-menu page indices for each mode, as passed to GameHost.TurnTo by OpenMode and as
        /// the first item of each tuple in the tutorial test.
        /// </summary>
        private const int Shinto = 0, Classic = 1, Master = 2;

        /// <summary>Swipes the main menu to a mode page and taps its mode button.</summary>
        private static void OpenMode(int page)
        {
            GameHost.TurnTo(page);
            // The mode button sits at the same point on every mode page, so only the page index
            // changes between modes.
            GameHost.Tap(400, 275);
        }

        /// <summary>Taps level button n (1-based) on LevelSelect's first page.</summary>
        private static void TapLevel(int n) => GameHost.Tap(74 + (n - 1) * 108, 149);

        /// <summary>
        /// Checks done up to frames times and steps one frame after each failed check; it returns
        /// true as soon as done holds. With the default of 200, a screen has about 200 frames to
        /// appear before the caller's assert fails.
        /// </summary>
        private static bool Until(Func<bool> done, int frames = 200)
        {
            for (int i = 0; i < frames; i++, GameHost.Frames())
                if (GameHost.Run(done)) return true;
            return false;
        }

        /// <summary>Closes any level screen through Back and the in-game menu's Quit, back to the main menu.</summary>
        private static void Home()
        {
            // At most eight steps. While the in-game menu is showing, its Quit at (390, 150)
            // leaves the level; otherwise Back unwinds one screen. The bound keeps a stuck screen
            // from looping forever and lets the assert below fail instead.
            for (int i = 0; i < 8 && !GameHost.Run(() => Globals.frmMain.Visible); i++)
            {
                if (GameHost.Run(() => Globals.frmGameMenu.Visible))
                    GameHost.Tap(390, 150);
                else
                    GameHost.Back();
            }
            // Holds only when the main menu is showing with neither the game nor LevelSelect still
            // visible behind it.
            Assert.True(GameHost.Run(() => Globals.frmMain.Visible && !Globals.scrGame.Visible && !Globals.frmLevels.Visible));
        }

        /// <summary>
        /// Reads a file from the application's isolated storage as text. A missing file gives an
        /// empty string, so an Assert.Contains on it fails instead of throwing.
        /// </summary>
        private static string Read(string file)
        {
            using var storage = IsolatedStorageFile.GetUserStoreForApplication();
            if (!storage.FileExists(file)) return "";
            using var reader = new StreamReader(storage.OpenFile(file, FileMode.Open));
            return reader.ReadToEnd();
        }

        /// <summary>
        /// True while a level is on screen and not yet over; used to check that a throw left the
        /// level running.
        /// </summary>
        private static bool Playing => GameHost.Run(() => Globals.scrGame.Visible && !Globals.scrGame.GameOver);

        [Fact]
        public void EachModeListsItsLevelsAndLevelOneOfMasterAndShintoShowsTheTutorial()
        {
            try
            {
                // Each tuple gives the menu page, the mode that page must select and how many
                // numbered level buttons LevelSelect must show for it.
                foreach (var (page, mode, count) in new[] { (Shinto, VersionOfGame.PHYSICS, 3), (Master, VersionOfGame.MASTER, 4) })
                {
                    OpenMode(page);
                    Assert.True(GameHost.Run(() => Globals.frmLevels.Visible && Globals.SelectedMode == mode));
                    // Only buttons whose text parses as an integer are counted, so the numbered
                    // level buttons count and other buttons on the form do not.
                    Assert.Equal(count, GameHost.Run(() => Globals.frmLevels.Controls.OfType<FenroNia.Button>().Count(b => int.TryParse(b.Text, out _))));
                    TapLevel(1);
                    // Level 1 first opens the tutorial, with the game screen not yet shown.
                    Assert.True(GameHost.Run(() => Globals.frmTutorial.Visible && !Globals.scrGame.Visible));
                    // Presses the tutorial's Next at (725, 425) up to four times, stopping as soon
                    // as the game screen appears.
                    for (int i = 0; i < 4 && !GameHost.Run(() => Globals.scrGame.Visible); i++)
                        GameHost.Tap(725, 425);
                    // LevelIDX is zero-based, so level 1 is index 0.
                    Assert.True(GameHost.Run(() => Globals.scrGame.Visible && !Globals.frmTutorial.Visible && Globals.scrGame.LevelIDX == 0));
                    // Returns to the menu before the next mode; the finally runs Home again in
                    // case an assert failed partway.
                    Home();
                }
            }
            finally { Home(); }
        }

        [Fact]
        public void ClassicLevelOneWonAfterAMissGivesSilverRestartAndAFirstThrowHitGivesGoldAndTheWhiteBelt()
        {
            // With both files deleted, Throws[0] at -1 (no medal) and no Classic belt, each win in
            // this test counts as a new best.
            GameHost.Delete("ltrack.dat", "c_belt.dat");
            GameHost.Run(() =>
            {
                Globals.LvlTracker.Throws[0] = -1;
                Globals.ClassicBelt = null;
            });
            try
            {
                OpenMode(Classic);
                TapLevel(1);
                GameHost.Tap(500, 150);                 // above the target: the star flies off the top
                // Gives the missed star 45 frames to leave the screen, then checks that the level
                // still runs with two of its three throws left.
                GameHost.Frames(45);
                Assert.True(Playing);
                Assert.Equal(2, GameHost.Run(() => Globals.scrGame.TotalThrowsRemaining));
                GameHost.Tap(500, 350);                 // at the target
                Assert.True(Until(() => Globals.frmEnd.Visible));
                // A two-throw win scores 500, and no belt screen appears at this point.
                Assert.True(GameHost.Run(() => Globals.frmEnd.Winner && Globals.frmEnd.Throws == 2 && Globals.frmEnd.Points == 500 && !Globals.frmBelt.Visible));
                Assert.Equal(2, GameHost.Run(() => Globals.LvlTracker.Throws[0]));      // silver: 2 throws at difficulty 1
                // The saved tracker must now hold 2 as element text between tags.
                Assert.Contains(">2<", Read("ltrack.dat"));

                GameHost.Tap(390, 250);                 // Restart
                // Restart gives back all three stars and stays on the same level.
                Assert.True(Playing && GameHost.Run(() => Globals.scrGame.TotalThrowsRemaining == 3 && Globals.scrGame.LevelIDX == 0));
                GameHost.Tap(500, 350);
                Assert.True(Until(() => Globals.frmBelt.Visible));   // gold: 5 belt points
                // The one-throw win replaces the saved 2 with 1.
                Assert.Equal(1, GameHost.Run(() => Globals.LvlTracker.Throws[0]));
                // The new belt is saved by its name.
                Assert.Contains("White", Read("c_belt.dat"));
                GameHost.Tap(400, 435);                 // the belt's OK
                Assert.True(GameHost.Run(() => !Globals.frmBelt.Visible && Globals.frmEnd.Visible));
                GameHost.Tap(390, 165);                 // Quit
                // Quit from the end screen leads back to LevelSelect, not to the main menu.
                Assert.True(GameHost.Run(() => Globals.frmLevels.Visible && !Globals.scrGame.Visible && !Globals.frmEnd.Visible));
            }
            finally { Home(); }
        }

        [Fact]
        public void ClassicLevelIsLostWhenTheStarsRunOutAndNextStartsTheNextLevel()
        {
            try
            {
                OpenMode(Classic);
                TapLevel(1);
                // Three throws straight up use all three stars without a hit, with 10 frames
                // between throws.
                for (int i = 0; i < 3; i++)
                {
                    GameHost.Tap(60, 10);              // straight up, off the screen
                    GameHost.Frames(10);
                }
                // No tap is needed: the level ends by itself once the last star is gone, and ends
                // as a loss.
                Assert.True(Until(() => Globals.frmEnd.Visible));
                Assert.False(GameHost.Run(() => Globals.frmEnd.Winner));
                GameHost.Tap(390, 335);                 // Next
                // Next moves on to level index 1 even after a loss.
                Assert.True(Playing && GameHost.Run(() => Globals.scrGame.LevelIDX == 1 && !Globals.frmEnd.Visible));
            }
            finally { Home(); }
        }

        [Fact]
        public void BackDuringPlayShowsTheInGameMenuWithContinueRestartAndQuit()
        {
            try
            {
                OpenMode(Classic);
                TapLevel(1);
                // One throw comes first so Continue and Restart can be told apart by the stars
                // left: 2 after Continue, 3 after Restart.
                GameHost.Tap(60, 10);
                GameHost.Back();
                Assert.True(GameHost.Run(() => Globals.frmGameMenu.Visible && Globals.scrGame.Visible));
                GameHost.Tap(390, 235);                 // Continue
                Assert.True(GameHost.Run(() => !Globals.frmGameMenu.Visible && Globals.scrGame.TotalThrowsRemaining == 2));
                GameHost.Back();
                GameHost.Tap(390, 320);                 // Restart
                Assert.True(GameHost.Run(() => !Globals.frmGameMenu.Visible && Globals.scrGame.TotalThrowsRemaining == 3));
                GameHost.Back();
                GameHost.Tap(390, 150);                 // Quit
                Assert.True(GameHost.Run(() => Globals.frmLevels.Visible && !Globals.scrGame.Visible && !Globals.frmGameMenu.Visible));
            }
            finally { Home(); }
        }

        [Fact]
        public void MasterWeaponBarPicksTheBombWhichAloneBreaksStoneTargets()
        {
            GameHost.Delete("mtrack.dat");
            // Master level 2 is index 1 in MasterTracker; -1 clears its medal.
            GameHost.Run(() => Globals.MasterTracker.Throws[1] = -1);
            try
            {
                OpenMode(Master);
                TapLevel(2);
                GameHost.Tap(120, 40);                  // the bomb from the weapon bar
                GameHost.Tap(400, 180);                 // thrown at the plain target; a second tap sets it off short of it
                // The bomb is still in flight after the first tap. Eighteen frames later, a second
                // tap at the same point sets it off, which the next assert checks.
                Assert.True(GameHost.Run(() => Globals.scrGame.BombInFlight));
                GameHost.Frames(18);
                GameHost.Tap(400, 180);
                Assert.False(GameHost.Run(() => Globals.scrGame.BombInFlight));
                // Waits out the blast before switching to the normal star.
                GameHost.Frames(30);
                GameHost.Tap(40, 40);                   // the normal star from the weapon bar
                GameHost.Tap(550, 320);                 // glances off the upper stone and flies back off the screen
                GameHost.Frames(75);
                Assert.True(Playing);
                // The bomb and the star have used two throws and one is left; the glancing star
                // did not end the level.
                Assert.Equal(1, GameHost.Run(() => Globals.scrGame.TotalThrowsRemaining));
                GameHost.Tap(550, 320);                 // the last bomb: its blast takes both stones
                // Waits for either screen, since a win may bring up the belt message as well as
                // the end screen.
                Assert.True(Until(() => Globals.frmEnd.Visible || Globals.frmBelt.Visible));
                // The win takes all three throws, and the tracker records medal 2 for it.
                Assert.Equal((true, 3, 2), GameHost.Run(() => (Globals.frmEnd.Winner, Globals.frmEnd.Throws, Globals.MasterTracker.Throws[1])));
            }
            finally { Home(); }
        }

        [Fact]
        public void ShintoLevelOneIsWonByCuttingTheChainThenHittingTheTarget()
        {
            GameHost.Delete("ptrack.dat");
            GameHost.Run(() => Globals.PhysicsTracker.Throws[0] = -1);
            try
            {
                OpenMode(Shinto);
                TapLevel(1);
                GameHost.Tap(725, 425);                 // the tutorial's Next
                GameHost.Tap(400, 250);                 // the chain above the weight
                GameHost.Frames(50);
                Assert.True(Playing);
                GameHost.Tap(620, 350);                 // the target, now in the clear
                Assert.True(Until(() => Globals.frmEnd.Visible || Globals.frmBelt.Visible));
                // A win with one throw stores 1 for level index 0 in the Shinto tracker.
                Assert.True(GameHost.Run(() => Globals.frmEnd.Winner && Globals.PhysicsTracker.Throws[0] == 1));
                Assert.Contains(">1<", Read("ptrack.dat"));
            }
            finally { Home(); }
        }

        /// <summary>
        /// Each case sets up a Classic win of level index 0 and reads back the medal and high score
        /// that UpdateScreen records. Points add the hit, the unused bonus and (60 - seconds) * 10
        /// while under 60 s. For example, 0 s gives 500 + 1000 + 600 = 2100, and 3 throws, two over
        /// difficulty 1, still earns medal 3.
        /// </summary>
        [Theory]
        [InlineData(1, 10, 1, 2000)]    // throws at the difficulty: gold; 500 hit + 1000 unused + (60 - 10) * 10 time
        [InlineData(2, 70, 2, 1500)]    // one over: silver; no time bonus after 60 s
        [InlineData(3, 0, 3, 2100)]
        [InlineData(4, 0, -1, 2100)]    // three over: no medal
        public void EndOfLevelMedalAndPoints(int throws, int seconds, int medal, long points)
        {
            var result = GameHost.Run(() =>
            {
                Globals.SelectedMode = VersionOfGame.CLASSIC;
                Globals.scrGame.LevelIDX = 0;           // difficulty 1
                Globals.LvlTracker.Throws[0] = -1;
                // Clearing the tracker entry and the Completed mark makes each case start as if
                // level 0 had never been won.
                Globals.g_config.Completed.Remove(0);
                var end = Globals.frmEnd;
                end.Winner = true; end.Throws = throws; end.Points = 500; end.Bonus = 1000;
                end.TimePlayed = TimeSpan.FromSeconds(seconds);
                end.UpdateScreen(false, false);
                // LevelIDX goes back to -1 once the result has been recorded.
                Globals.scrGame.LevelIDX = -1;
                return (Globals.LvlTracker.Throws[0], Globals.g_config.HighScores[0]);
            });
            Assert.Equal((medal, points), result);
        }

        /// <summary>
        /// NewBeltAchieved gets the current belt (null when there is none, through FirstOrDefault)
        /// and a point total. It returns the newly reached belt or null. The data show that it can
        /// skip belts: from Gold, 880 points jump straight to 1st Degree Black.
        /// </summary>
        [Theory]
        [InlineData(null, 4, null)]
        [InlineData(null, 5, "White")]
        [InlineData("White", 79, null)]
        [InlineData("White", 80, "Gold")]
        [InlineData("Gold", 500, "Advanced Blue")]
        [InlineData("Gold", 880, "1st Degree Black")]
        public void BeltsGoToTheHighestThresholdReached(string current, int points, string expected)
        {
            Belt belt = GameHost.Run(() => Belts.NewBeltAchieved(Belts.Collection.FirstOrDefault(b => b.Name == current), points));
            Assert.Equal(expected, belt?.Name);
        }

        [Fact]
        public void BeltPointsAreFiveForGoldThreeForSilverOneForBronze()
        {
            int total = GameHost.Run(() =>
            {
                // The tracker is copied first and written back before returning, so other tests
                // see their own saved medals.
                int[] saved = Globals.LvlTracker.Throws.ToArray();
                Globals.LvlTracker.Throws[0] = 1; Globals.LvlTracker.Throws[1] = 2;
                Globals.LvlTracker.Throws[2] = 3; Globals.LvlTracker.Throws[3] = -1;
                // Medals 1, 2, 3 and none on the first four Classic levels give 5 + 3 + 1 + 0 = 9.
                int t = Globals.TotalPointsAcquired(VersionOfGame.CLASSIC);
                for (int i = 0; i < saved.Length; i++) Globals.LvlTracker.Throws[i] = saved[i];
                return t;
            });
            Assert.Equal(9, total);
        }
    }
}
