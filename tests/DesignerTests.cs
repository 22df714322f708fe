/*
 * Drives the level designer end to end through the one running game. Each test clears the saved
 * sets and custom scores and opens a mode's Creator. It then taps, swipes and presses Back at
 * design coordinates. Finally it reloads the saved file to check what was actually stored, rather
 * than what the designer holds in memory. Every read of Globals goes through GameHost.Run, so it
 * happens on the game's thread between frames. Because the game persists across tests, each test
 * ends in a finally that backs out to the main menu, giving the next one a known starting screen.
 */
using System.IO;
using System.Threading;
using System.Reflection;
using FenroNia;
using VersionOfGame = xnaTemplate.Classes.Enums.VersionOfGame;
using xnaTemplate;
using Xunit;

namespace Tests
{
    /// <summary>The level designer: Creator list, designer panels, renaming, custom scores.</summary>
    public class DesignerTests
    {
        /// <summary>
        /// The patterns GameHost.Delete passes to IsolatedStorageFile.GetFileNames, so no test sees
        /// sets or scores that an earlier test saved.
        /// </summary>
        static readonly string[] files = { "custom.dat", "master.dat", "physics.dat", "cscores.dat" };

        /// <summary>Clears the saved sets and scores, then opens the mode's Creator.</summary>
        static void OpenCreator(VersionOfGame mode)
        {
            // Deleting comes first, then the in-memory CustomScores is replaced too, so neither
            // storage nor memory keeps an earlier test's results.
            GameHost.Delete(files);
            GameHost.Run(() => Globals._CustomScores = new CustomScores());
            // The Creator buttons sit on swiped pages; their own click handlers are called.
            string name = mode == VersionOfGame.PHYSICS ? "Physics" : mode == VersionOfGame.CLASSIC ? "Classic" : "Master";
            // For CLASSIC this finds cmdClassicModeLevelCreator_LeftClicked, and any mode other
            // than PHYSICS or CLASSIC gets the Master handler. A name that does not exist makes
            // GetMethod return null, so Invoke fails with a NullReferenceException.
            GameHost.Run(() => typeof(MainMenu).GetMethod("cmd" + name + "ModeLevelCreator_LeftClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Globals.frmMain, new object[] { null }));
            // Two frames let the click take effect before the designer list's Visible and Editable
            // are read.
            GameHost.Frames(2);
            Assert.True(GameHost.Run(() => Globals.frmDesignLevels.Visible && Globals.frmDesignLevels.Editable));
        }

        /// <summary>Back until the main menu shows again.</summary>
        static void ToMainMenu()
        {
            // At most eight steps, each tapping Quit on the in-game menu or pressing Back. If the
            // main menu is still not up with no message box by then, the assertion below fails.
            for (int i = 0; i < 8 && !GameHost.Run(() => Globals.frmMain.Visible && !MessageBox.IsMessageBoxActive); i++)
            {
                if (GameHost.Run(() => Globals.frmGameMenu.Visible)) GameHost.Tap(390, 150); // Quit
                else GameHost.Back();
            }
            Assert.True(GameHost.Run(() => Globals.frmMain.Visible && !Globals.frmDesigner.Visible && !Globals.scrGame.Visible));
        }

        /// <summary>Reloads the mode's set from its saved file, as the Creator button does.</summary>
        static CustomLevels Saved() => GameHost.Run(() =>
        {
            // The set is read back from storage, so a level that lives only in the designer's
            // memory does not count as saved. The assignment also points the designer list at the
            // reloaded set, and that set is what gets returned.
            new GameLevels().LoadCustom();
            return Globals.frmDesignLevels.Levels = Globals._CustomLevels;
        });

        /// <summary>
        /// Panel opens the object panel at the top right, then taps an entry. Menu opens the menu
        /// at the top left, then taps the row at height y.
        /// </summary>
        static void Panel(float x, float y) { GameHost.Tap(720, 40); GameHost.Tap(x, y); }
        static void Menu(float y) { GameHost.Tap(80, 40); GameHost.Tap(120, y); }
        /// <summary>
        /// Row heights for Menu. Exit, at 400, is passed as a plain number.
        /// </summary>
        const float Save = 120, Test = 190, Reset = 260, Delete = 330;

        [Fact]
        public void ALevelIsMadeSavedReloadedEditedAndPlayed()
        {
            OpenCreator(VersionOfGame.CLASSIC);
            try
            {
                GameHost.Tap(58, 138); // "+"
                Assert.True(GameHost.Run(() => Globals.frmDesigner.Visible && Designer.Blocks.Count == 0));
                Panel(520, 130); // metal wall
                Panel(520, 200); // wood wall
                Panel(470, 330); // target
                Panel(470, 430); // star setup
                GameHost.Tap(220, 240); // one more normal star
                GameHost.Tap(135, 145); // difficulty 2
                GameHost.Tap(600, 300); // closes the star panel
                // The swipe ends at x 200, which is the value the saved wall's X is expected to
                // hold.
                GameHost.Swipe(400, 300, 200, 300); // drags the metal wall, the first one hit
                Menu(Save);
                Level level = Saved().Collection[0];
                // Block types are kept in the order the walls were added.
                Assert.Equal(new[] { "METAL", "WOOD" }, level.BlockTypes);
                Assert.Equal(200, level.Blocks[0].X);
                Assert.Single(level.Targets);
                Assert.Equal(4, level.Stars.Count);
                Assert.Equal(2, level.Difficulty);

                GameHost.Back(); // saves and lists the level
                GameHost.Tap(165, 138); // "1"
                Assert.True(GameHost.Run(() => Globals.frmDesignMessage.Visible));
                GameHost.Tap(255, 315); // Edit
                // -1 stands for the designer not being shown, so that case cannot be mistaken for
                // a wrong wall count.
                Assert.Equal(2, GameHost.Run(() => Globals.frmDesigner.Visible ? Designer.Blocks.Count : -1));
                GameHost.Back();
                GameHost.Tap(165, 138);
                GameHost.Tap(545, 315); // Play
                // Playing from the list must use the very custom set the list shows, starting at
                // its first level, and not test mode.
                Assert.True(GameHost.Run(() => Globals.scrGame.Visible && Globals.scrGame.IsCustomLevel && !Globals.scrGame.IsTestMode
                    && Globals.scrGame._SelectedLevels == Globals._CustomLevels && Globals.scrGame.LevelIDX == 0));
            }
            finally { ToMainMenu(); }
        }

        [Fact]
        public void TestPlaysTheLevelAndComesBackAndExitSaves()
        {
            OpenCreator(VersionOfGame.PHYSICS);
            try
            {
                GameHost.Tap(58, 138);
                Panel(520, 270); // chain
                Panel(650, 350); // weight
                Panel(520, 130); // metal wall on top
                GameHost.Tap(400, 250); // selects the wall
                GameHost.Tap(255, 350); // UNBOLT
                // The slider is set through the private frmControls field, and two frames let it
                // reach the selected wall. The saved height is expected to be 200, not the
                // slider's 175.
                GameHost.Run(() => GameHost.Field<DesignControls>(Globals.frmDesigner, "frmControls").sldBlockSize.CurrentValue = 175);
                GameHost.Frames(2);
                Menu(Test);
                Assert.True(GameHost.Run(() => Globals.scrGame.Visible && Globals.scrGame.IsTestMode && !Globals.frmDesigner.Visible));
                // Back from test play must return to the designer with its chain and weight still
                // there.
                GameHost.Back();
                Assert.True(GameHost.Run(() => Globals.frmDesigner.Visible && Designer.Ropes.Count == 1 && Designer.Weights.Count == 1));
                Menu(400); // Exit
                Assert.True(GameHost.Run(() => Globals.frmDesignLevels.Visible));
                Level level = Saved().Collection[0];
                // One tuple assertion, so a failure shows all four values at once.
                Assert.Equal((1, 1, 200, true), (level.Ropes.Count, level.Weights.Count, level.Blocks[0].Height, level.BlockDynamics[0]));
            }
            finally { ToMainMenu(); }
        }

        [Theory]
        [InlineData(Reset, false)]
        [InlineData(Reset, true)]
        [InlineData(Delete, false)]
        [InlineData(Delete, true)]
        public void ResetAndDeleteAskFirst(float item, bool yes)
        {
            OpenCreator(VersionOfGame.CLASSIC);
            try
            {
                GameHost.Tap(58, 138);
                Panel(520, 130);
                Menu(Save);
                Menu(item);
                Assert.True(GameHost.Run(() => MessageBox.IsMessageBoxActive));
                // The box's right button answers yes and its left button answers no.
                GameHost.Tap(yes ? 680 : 120, 420);
                // All three values are read in one step, so they come from the same frame.
                var (box, designer, walls) = GameHost.Run(() => (MessageBox.IsMessageBoxActive, Globals.frmDesigner.Visible, Designer.Blocks.Count));
                Assert.False(box);
                // Worked cases: Delete with yes closes the designer, shows the list and leaves no
                // saved level, while Designer.Blocks still holds the closed level's one wall.
                // Reset with yes keeps the designer and one saved level but clears its walls.
                // Either answer of no changes nothing.
                bool gone = yes && item == Delete;
                Assert.Equal(!gone, designer);
                Assert.Equal(yes && item == Reset ? 0 : 1, walls);
                Assert.Equal(gone ? 0 : 1, Saved().Collection.Count);
                Assert.Equal(gone, GameHost.Run(() => Globals.frmDesignLevels.Visible));
            }
            finally { ToMainMenu(); }
        }

        [Theory]
        [InlineData("  Ninja's Set #1! \n", "Ninjas Set 1")]
        [InlineData("abcdefghijklmnopqrstuvwxyz0123\n", "abcdefghijklmnopqrstuvwxy")]
        [InlineData("\n", "Old")] // empty
        [InlineData("", "Old")] // cancelled
        public void RenameKeepsLettersDigitsAndSpaces(string typed, string name)
        {
            OpenCreator(VersionOfGame.CLASSIC);
            try
            {
                GameHost.Run(() => Globals._CustomLevels.Name = "Old");
                // The rename dialog's reply is taken from the console here, so the typed line is
                // fed in through Console.In.
                var input = new StringReader(typed);
                System.Console.SetIn(input);
                GameHost.Tap(665, 430); // Rename
                // Waits up to 100 × 20 ms for the reader to be used up, then 200 ms more and a
                // frame for the reply to be handled.
                for (int i = 0; i < 100 && input.Peek() != -1; i++) Thread.Sleep(20);
                Thread.Sleep(200);
                GameHost.Frames();
                // Worked cases: "  Ninja's Set #1! " loses the apostrophe, '#' and '!' and its
                // outer spaces, giving "Ninjas Set 1". The 30-character line is cut to its first
                // 25. An empty line or a cancel keeps "Old".
                Assert.Equal(name, GameHost.Run(() => Globals.frmDesignLevels.Levels.Name));
                // "Old" was only set in memory, so when the name is unchanged the reloaded set's
                // name is "". A real rename is saved.
                Assert.Equal(name == "Old" ? "" : name, Saved().Name);
            }
            finally { ToMainMenu(); }
        }

        [Fact]
        public void ACustomLevelPlayedFromTheListKeepsItsScore()
        {
            OpenCreator(VersionOfGame.CLASSIC);
            try
            {
                GameHost.Tap(58, 138);
                // With no targets the level is won at once, and no throw is made.
                GameHost.Back(); // saves a level with no targets: won at once
                GameHost.Tap(165, 138);
                GameHost.Tap(545, 315);
                // Waits up to 60 frames, 30 ms apart, for the end screen.
                for (int i = 0; i < 60 && !GameHost.Run(() => Globals.frmEnd.Visible); i++) { GameHost.Frames(); Thread.Sleep(30); }
                // Scores are read from storage, so this checks that the win was saved and not just
                // held in memory.
                CustomScores scores = GameHost.Run(() => new Serializers().LoadCustomScores());
                Assert.Equal(0, scores.ThrowsUsed(0));
                Assert.True(scores.HighScore(0) > 0);
                GameHost.Back(); // from the end screen to the list
                // The list must show the child of its pager's second button on return.
                Assert.True(GameHost.Run(() => Globals.frmDesignLevels.Visible
                    && GameHost.Field<SwipePager>(Globals.frmDesignLevels, "spLevels").Buttons[1].Child.Visible));
            }
            finally { ToMainMenu(); }
        }

        /// <summary>Custom levels give gold only: a win in more throws than the level's target shows
        /// no star, and no header left from the loss before it.</summary>
        [Fact]
        public void ACustomLevelWonOverItsTargetThrowsShowsNoStarOrEarlierHeader()
        {
            // Runs up to 200 frames until the end screen shows.
            static void EndShown() { for (int i = 0; i < 200 && !GameHost.Run(() => Globals.frmEnd.Visible); i++) GameHost.Frames(); }
            OpenCreator(VersionOfGame.CLASSIC);
            try
            {
                GameHost.Run(() =>
                {
                    // The first built-in level is saved as a custom one, and hiding and showing
                    // the list makes it list the set again.
                    Globals._CustomLevels.Collection.Add(GameLevels.Collection[0]); // difficulty 1
                    new GameLevels().SaveCustom();
                    Globals.frmDesignLevels.Hide();
                    Globals.frmDesignLevels.Show();
                });
                GameHost.Frames(2);
                GameHost.Tap(165, 138);
                GameHost.Tap(545, 315);
                // Three throws straight up, all off the screen, lose the level.
                for (int i = 0; i < 3; i++)
                {
                    GameHost.Tap(60, 10);              // straight up, off the screen
                    GameHost.Frames(10);
                }
                EndShown();
                Assert.Equal("Keep Trying!", GameHost.Run(() => GameHost.Field<Label>(Globals.frmEnd, "lblHeader").Text));

                GameHost.Tap(390, 250);                 // Restart
                // The 45 frames give the missed throw time to end before the second throw.
                GameHost.Tap(500, 150);                 // a miss
                GameHost.Frames(45);
                GameHost.Tap(500, 350);                 // a hit with the second throw
                EndShown();
                // Two throws are over the level's target, so it is a win with no star.
                Assert.True(GameHost.Run(() => Globals.frmEnd.Winner && Globals.frmEnd.Throws == 2 && !GameHost.Field<PictureBox>(Globals.frmEnd, "pbStar").Visible));
                // The loss's "Keep Trying!" must not stay on the header after the win.
                Assert.Equal("", GameHost.Run(() => GameHost.Field<Label>(Globals.frmEnd, "lblHeader").Text));
            }
            finally { ToMainMenu(); }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BackAndDeactivationSaveTheLevel(bool back)
        {
            OpenCreator(VersionOfGame.MASTER);
            try
            {
                GameHost.Tap(58, 138);
                Panel(570, 330); // wood target
                Panel(470, 430); // star setup
                GameHost.Tap(60, 340); // bomb
                GameHost.Tap(60, 440); // split
                // Both Back and losing focus must save the unsaved level.
                if (back) GameHost.Back();
                else GameHost.Deactivate();
                Level level = Saved().Collection[0];
                Assert.Equal(new[] { "WOOD" }, level.TargetTypes);
                // The star list is kept in order, with the two chosen kinds after the normal ones.
                Assert.Equal(new[] { "normal", "normal", "normal", "bomb", "split" }, level.Stars);
            }
            finally { ToMainMenu(); }
        }

        /// <summary>What each mode's object panel adds, up to its limit: a row taps an entry with
        /// its list filled to one under the limit, twice.</summary>
        [Theory]
        [InlineData(VersionOfGame.CLASSIC, 520, 130, 20)] // metal wall
        [InlineData(VersionOfGame.CLASSIC, 520, 270, 0)] // no chain
        [InlineData(VersionOfGame.CLASSIC, 650, 350, 0)] // no weight
        [InlineData(VersionOfGame.MASTER, 670, 330, 10)] // stone target
        [InlineData(VersionOfGame.PHYSICS, 520, 270, 10)] // chain
        [InlineData(VersionOfGame.PHYSICS, 650, 350, 10)] // weight
        public void ThePanelAddsWhatTheModeAllowsUpToItsLimit(VersionOfGame mode, float x, float y, int limit)
        {
            OpenCreator(mode);
            try
            {
                GameHost.Tap(58, 138);
                Panel(x, y);
                GameHost.Run(() =>
                {
                    // The first Panel tap added one entry, and this loop adds limit - 2 more to
                    // the non-empty list, leaving one under the limit. For example, a limit of 20
                    // gives 1 + 18 = 19. The next tap reaches 20 and the one after is refused.
                    // With a limit of 0 nothing is added and the loop does not run.
                    for (int i = 1; i < limit - 1; i++)
                    {
                        if (Designer.Blocks.Count > 0) Designer.Blocks.Add(new Designer.DesignBlock());
                        if (Designer.Targets.Count > 0) Designer.Targets.Add(new Designer.DesignTarget());
                        if (Designer.Ropes.Count > 0) Designer.Ropes.Add(new Designer.DesignRope());
                        if (Designer.Weights.Count > 0) Designer.Weights.Add(new Designer.DesignWeight());
                    }
                });
                Panel(x, y);
                Panel(x, y);
                Assert.Equal(limit, GameHost.Run(() => Designer.Blocks.Count + Designer.Targets.Count + Designer.Ropes.Count + Designer.Weights.Count));
            }
            finally { ToMainMenu(); }
        }
    }
}
