/*
 * Drives the main menu and the screens reached from it. It taps fixed points through GameHost and
 * reads private form fields by name with GameHost.Field on the game's thread. Under xUnit, tests
 * in the Console collection run one at a time. Globals, the menu form and the saved files are
 * shared by every test, so each test puts back what it changed in finally, mostly through
 * BackToMenu and TurnTo(0). The screen tests open forms either through their menu buttons or by
 * showing them in place of their parent. They then check where Back leads.
 */
using FenroNia;
using xnaTemplate;
using Xunit;

namespace Tests
{
    /// <summary>The main menu's own buttons and pages, Back on every screen, and the banner ad.</summary>
    [Collection("Console")]
    public class MenuTests
    {
        /// <summary>Presses Back until only the main menu is left.</summary>
        private static void BackToMenu()
        {
            // Up to six Back presses, stopping once the main menu shows with no message box,
            // tutorial, game or in-game menu over it.
            for (int i = 0; i < 6 && !GameHost.Run(() => Globals.frmMain.Visible && !MessageBox.IsMessageBoxActive
                && !Globals.frmTutorial.Visible && !Globals.scrGame.Visible && !Globals.frmGameMenu.Visible); i++)
                GameHost.Back();
            // Enabled is checked as well, because the tutorial opened by Help disables the menu
            // behind it.
            Assert.True(GameHost.Run(() => Globals.frmMain.Visible && Globals.frmMain.Enabled));
        }

        [Fact]
        public void SoundAndMusicTogglesChangeIconsSaveConfigAndStopOrRestartTheMenuSong()
        {
            // The menu form is fetched once so its private cmdSound and cmdMusic buttons can be
            // read by name.
            var menu = GameHost.Run(() => Globals.frmMain);
            try
            {
                // (550, 415) toggles sound and (645, 415) toggles music. Each tap flips the
                // setting, swaps the button's icon and saves the config, which a fresh LoadConfig
                // reads back.
                GameHost.Tap(550, 415);
                Assert.False(GameHost.Run(() => Globals.g_config.SoundEnabled));
                Assert.Same(GameHost.Run(() => Resources.Images["images/soundoff"]), GameHost.Run(() => GameHost.Field<Button>(menu, "cmdSound").UpImage));
                Assert.False(GameHost.Run(() => new Serializers().LoadConfig().SoundEnabled));

                GameHost.Tap(645, 415);
                Assert.False(GameHost.Run(() => Globals.g_config.MusicEnabled));
                Assert.Same(GameHost.Run(() => Resources.Images["images/musicoff"]), GameHost.Run(() => GameHost.Field<Button>(menu, "cmdMusic").UpImage));
                Assert.False(GameHost.Run(() => new Serializers().LoadConfig().MusicEnabled));
                // Turning music off also stops the playing song.
                Assert.False(GameHost.Run(() => Globals.g_sounds.IsSongPlaying()));
            }
            finally
            {
                // Tapping both toggles again turns sound and music back on even if an assert
                // failed; the checks below confirm this.
                GameHost.Tap(550, 415);
                GameHost.Tap(645, 415);
            }
            GameHost.Frames(3);
            Assert.True(GameHost.Run(() => Globals.g_config.SoundEnabled && new Serializers().LoadConfig().MusicEnabled));
            Assert.Same(GameHost.Run(() => Resources.Images["images/musicon"]), GameHost.Run(() => GameHost.Field<Button>(menu, "cmdMusic").UpImage));
            // With music back on, the current song is the first one in the list and is playing.
            Assert.True(GameHost.Run(() => Globals.g_sounds.currentSong == Globals.g_sounds.lstSongs[0] && Globals.g_sounds.IsSongPlaying()));
        }

        [Fact]
        public void RateOpensThisAppsStorePage()
        {
            // ConsoleOf captures what the tap writes to the console. The Rate button at (245, 415)
            // writes this app's store URI, and the menu stays up.
            Assert.Contains("market://details?id=xnaTemplate", GameHost.ConsoleOf(() => GameHost.Tap(245, 415)));
            Assert.True(GameHost.Run(() => Globals.frmMain.Visible));
        }

        [Fact]
        public void HelpTurnsThroughTheFourTutorialPagesAndReturnsToTheMenu()
        {
            var tutorial = GameHost.Run(() => Globals.frmTutorial);
            // Names the tutorial page by the background image of its pbTut picture.
            string Page() => GameHost.Run(() => GameHost.Field<PictureBox>(tutorial, "pbTut").BackgroundImage.Name);
            try
            {
                // Help at (153, 415) opens the tutorial in HELP mode and disables the menu behind
                // it.
                GameHost.Tap(153, 415);
                Assert.True(GameHost.Run(() => tutorial.Visible && tutorial.PromptType == "HELP" && !Globals.frmMain.Enabled));
                Assert.Equal("images/tut1", Page());
                foreach (string next in new[] { "images/tut2", "images/tut3", "images/tut4" })
                {
                    // Next at (725, 425) moves one page forward.
                    GameHost.Tap(725, 425);
                    Assert.Equal(next, Page());
                }
                // The back arrow at (85, 425) steps one page back, from tut4 to tut3.
                GameHost.Tap(85, 425);
                Assert.Equal("images/tut3", Page());
                // From tut3, one Next reaches tut4 and one more, past the last page, closes the
                // tutorial.
                GameHost.Tap(725, 425);
                GameHost.Tap(725, 425);
                Assert.False(GameHost.Run(() => tutorial.Visible));
            }
            finally { BackToMenu(); }
        }

        [Fact]
        public void PagesTurnBySwipeShowPlayedOfTotalAndTheHintUntilTheFirstSwipe()
        {
            // Deleting swipe.dat and showing a freshly built MainMenu brings up the swipe hint as
            // on a first start. The original menu is hidden here and reinstated in finally.
            GameHost.Delete("swipe.dat");
            var old = GameHost.Run(() => Globals.frmMain);
            var menu = GameHost.Run(() => { old.Hide(); Globals.frmMain = new MainMenu(); Globals.frmMain.Show(); return Globals.frmMain; });
            try
            {
                GameHost.Frames(2);
                // swipe.dat exists as soon as the new menu has been shown for two frames.
                Assert.True(GameHost.Run(() => GameHost.Field<Label>(menu, "lblSwipe").Visible && new GameLevels().FileExists("swipe.dat")));
                // Each mode button reads levels with a positive tracker entry out of the mode's
                // level count. Only the first Count entries are looked at, so 2 won of 10 levels
                // reads 2/10.
                Assert.Equal(GameHost.Run(() => Globals.PhysicsTracker.Throws.Take(GameLevels.Physics.Count).Count(t => t > 0) + "/" + GameLevels.Physics.Count),
                    GameHost.Run(() => GameHost.Field<Button>(menu, "cmdPhysicsMode").Text));
                GameHost.TurnTo(1);
                // The first swipe hides the hint.
                Assert.False(GameHost.Run(() => GameHost.Field<Label>(menu, "lblSwipe").Visible));
                Assert.Equal(GameHost.Run(() => Globals.LvlTracker.Throws.Take(GameLevels.Collection.Count).Count(t => t > 0) + "/" + GameLevels.Collection.Count),
                    GameHost.Run(() => GameHost.Field<Button>(menu, "cmdClassicMode").Text));
                GameHost.TurnTo(3);
                // cur_menu_idx follows the page turned to.
                Assert.Equal(3, GameHost.Run(() => Globals.cur_menu_idx));
                GameHost.TurnTo(0);
            }
            finally
            {
                // Disposes the test's menu and puts the original back into Globals.frmMain, so
                // later tests drive the same form as before.
                GameHost.Run(() => { menu.Hide(); menu.Dispose(); Globals.frmMain = old; old.Show(); });
                GameHost.Frames(2);
            }
            Assert.False(GameHost.Run(() => GameHost.Field<Label>(old, "lblSwipe").Visible));
        }

        /// <summary>
        /// Finds the named static field of Globals through reflection and reads its Visible
        /// dynamically, so the Theory can name its screens as strings.
        /// </summary>
        private static bool Visible(string screen) => GameHost.Run(() => (bool)((dynamic)typeof(Globals).GetField(screen).GetValue(null)).Visible);

        /// <summary>Opens a screen by the menu's buttons; deeper ones are shown in their parent's place.</summary>
        private static void Open(string screen, string parent = "frmMain")
        {
            // Screens that have a menu button are opened by tapping it, turning to page 1 or 3
            // first where needed. Every other screen is shown in place of its parent after that
            // parent is opened. For example, frmUserLevelConfirm opens frmUserLevelDownload, which
            // in turn opens frmUserLevels by its tap.
            switch (screen)
            {
                case "frmLevels": GameHost.TurnTo(1); GameHost.Tap(399, 275); break;
                case "frmDesignLevels": GameHost.TurnTo(1); GameHost.Tap(202, 272); break;
                case "frmUserLevels": GameHost.TurnTo(1); GameHost.Tap(597, 272); break;
                case "frmFreeStart": GameHost.TurnTo(3); GameHost.Tap(405, 275); break;
                case "frmBeltList": GameHost.Tap(400, 422); break;
                case "frmTutorial": GameHost.Tap(153, 415); break;
                default:
                    // Only frmUserLevelDownload is given frmUserLevels as its own parent; every
                    // other parent is opened from the main menu.
                    if (parent != "frmMain") Open(parent, parent == "frmUserLevelDownload" ? "frmUserLevels" : "frmMain");
                    GameHost.Run(() => { ((dynamic)typeof(Globals).GetField(parent).GetValue(null)).Hide(); ((dynamic)typeof(Globals).GetField(screen).GetValue(null)).Show(); });
                    GameHost.Frames(2);
                    break;
            }
        }

        /// <summary>
        /// Back on each screen must leave that screen hidden and its parent showing. GameHost.Back
        /// returns false when the game handles Back itself and true when it exits, as the menu test
        /// below shows.
        /// </summary>
        [Theory]
        [InlineData("frmLevels", "frmMain")]
        [InlineData("frmDesignLevels", "frmMain")]
        [InlineData("frmUserLevels", "frmMain")]
        [InlineData("frmFreeStart", "frmMain")]
        [InlineData("frmBeltList", "frmMain")]
        [InlineData("frmTutorial", "frmMain")]
        [InlineData("frmAbout", "frmMain")]
        [InlineData("frmSettings", "frmMain")]
        [InlineData("frmClassicBest", "frmMain")]
        [InlineData("frmDesignMessage", "frmDesignLevels")]
        [InlineData("frmUserLevelDownload", "frmUserLevels")]
        [InlineData("frmUserLevelConfirm", "frmUserLevelDownload")]
        public void BackGoesFromEachScreenToItsParent(string screen, string parent)
        {
            try
            {
                Open(screen, parent);
                Assert.True(Visible(screen));
                Assert.False(GameHost.Back());
                Assert.False(Visible(screen));
                Assert.True(Visible(parent));
            }
            finally { BackToMenu(); GameHost.TurnTo(0); }
        }

        [Fact]
        public void BackOnTheMenuClosesAMessageBoxOrAlertFirstThenSavesThePageAndExits()
        {
            // With menu_idx.dat deleted, the value read at the end can only come from this test's
            // Back.
            GameHost.Delete("menu_idx.dat");
            GameHost.Run(() => MessageBox.ShowOKBox(null, "Title", "Text"));
            // Back first closes an open message box without leaving the app.
            Assert.False(GameHost.Back());
            Assert.False(GameHost.Run(() => MessageBox.IsMessageBoxActive));
            GameHost.Run(() => Globals.frmBeltAlert.Show());
            // Next it closes the belt alert and re-enables the menu, again without leaving.
            Assert.False(GameHost.Back());
            Assert.True(GameHost.Run(() => !Globals.frmBeltAlert.Visible && Globals.frmMain.Enabled));
            // Turns to page 2 so the saved index can be told apart from page 0.
            GameHost.TurnTo(2);
            try
            {
                // With nothing else open, Back on the menu returns true and saves the current page
                // to menu_idx.dat as the string 2.
                Assert.True(GameHost.Back());
                Assert.Equal("2", GameHost.Run(() => (string)new Serializers().LoadFile("menu_idx.dat", typeof(string))));
            }
            finally { GameHost.TurnTo(0); }
        }

        [Fact]
        public void AMessageBoxOpenedOverAnotherOrFromItsAnswerStandsAlone()
        {
            // Set by the first box's callback in the second part of the test. It must stay -1,
            // because a box opened over another hides it without an answer.
            int answered = -1;
            try
            {
                var first = GameHost.Run(() =>
                {
                    // The Yes callback opens a second box; the first form is returned so it can be
                    // compared with the one left open.
                    MessageBox.ShowYesNoBox(null, "First", "Open the second?", i => MessageBox.ShowOKBox(null, "Second", "Opened by the answer."));
                    return MessageBox.messageForm;
                });
                GameHost.Frames();
                // Yes and OK share the point (680, 420).
                GameHost.Tap(680, 420);                 // Yes
                // A new form has taken over, and the first one is hidden.
                Assert.True(GameHost.Run(() => MessageBox.IsMessageBoxActive && MessageBox.messageForm != first && !first.Visible));
                GameHost.Tap(680, 420);                 // the second's OK
                Assert.False(GameHost.Run(() => MessageBox.IsMessageBoxActive));

                var earlier = GameHost.Run(() =>
                {
                    MessageBox.ShowYesNoBox(null, "First", "Shown under the second.", i => answered = i);
                    return MessageBox.messageForm;
                });
                // A box opened while another is pending hides the earlier one at once.
                GameHost.Run(() => MessageBox.ShowOKBox(null, "Second", "Shown over the first."));
                Assert.False(GameHost.Run(() => earlier.Visible));
                GameHost.Frames();
                GameHost.Tap(680, 420);
                Assert.False(GameHost.Run(() => MessageBox.IsMessageBoxActive || earlier.Visible));
                // Closing the second box does not bring back the hidden one or run its callback.
                Assert.Equal(-1, answered);
            }
            finally { BackToMenu(); }
        }

        [Fact]
        public void AWrappedLabelPlacesItsWholeBlockOfLinesByItsVerticalAlignment()
        {
            // For each alignment, a sentence is wrapped in a 200 by 100 label, and the first
            // line's top is compared with where the whole block should start. Centred gives 100 -
            // lines * height / 2 and bottom gives 200 - lines * height; with 3 lines of height 20
            // these are 70 and 140.
            foreach (var alignment in new[] { VerticalAlignment.Center, VerticalAlignment.Bottom })
            {
                var (lines, top, height) = GameHost.Run(() =>
                {
                    var label = new Label { Size = new Size(200, 100), Font = Resources.Fonts["fonts/LastNinja14"], WrapText = true, VerticalAlignment = alignment };
                    label.Text = "one two three four five six seven eight";
                    // Update computes the wrapped lines and their positions, which are then read
                    // from the private text_lines and text_positions fields.
                    label.Update();
                    var text_lines = GameHost.Field<List<string>>(label, "text_lines");
                    return (text_lines.Count, GameHost.Field<List<Microsoft.Xna.Framework.Vector2>>(label, "text_positions")[0].Y, label.Font.MeasureString(text_lines[0]).Y);
                });
                Assert.True(lines > 1);
                // Compared to three decimal places, since the positions are floats.
                Assert.Equal(alignment == VerticalAlignment.Center ? 100 - lines * height / 2 : 200 - lines * height, top, 3);
            }
        }

        /// <summary>
        /// The banner is the ad controller's private adMobView.
        /// </summary>
        private static Android.Views.View Banner => GameHost.Run(() => GameHost.Field<Android.Views.View>(Globals.adController, "adMobView"));

        [Fact]
        public void TheBannerShowsDuringPlayOnlyAndNeverOverAMessageBox()
        {
            // The banner is hidden on the menu. requests holds the ad request count so far, to
            // compare against once a level is shown.
            Assert.Equal(Android.Views.ViewStates.Invisible, Banner.Visibility);
            int requests = GameHost.Run(() => Android.Gms.Ads.AdMobHelper.Requests);
            try
            {
                Open("frmLevels");
                // Taps level 1 on LevelSelect's first page.
                GameHost.Tap(74, 149);
                Assert.True(GameHost.Run(() => Globals.scrGame.Visible));
                Assert.Equal(Android.Views.ViewStates.Visible, Banner.Visibility);
                Assert.Equal(0, Banner.PaddingLeft);
                GameHost.Frames(5);
                // Showing a level makes exactly one ad request within five frames.
                Assert.Equal(requests + 1, GameHost.Run(() => Android.Gms.Ads.AdMobHelper.Requests));

                GameHost.Run(() => MessageBox.ShowOKBox(null, "Title", "Text"));
                GameHost.Frames();
                // A message box over play hides the banner, and closing it with Back shows the
                // banner again.
                Assert.Equal(Android.Views.ViewStates.Invisible, Banner.Visibility);
                GameHost.Back();
                Assert.Equal(Android.Views.ViewStates.Visible, Banner.Visibility);

                GameHost.Run(() => Globals.SelectedMode = xnaTemplate.Classes.Enums.VersionOfGame.MASTER);
                GameHost.Frames();
                // In Master mode the banner is padded 160 from the left, against 0 in Classic. The
                // mode is set directly and switched back right after.
                Assert.Equal(160, Banner.PaddingLeft);
                GameHost.Run(() => Globals.SelectedMode = xnaTemplate.Classes.Enums.VersionOfGame.CLASSIC);

                // The first Back opens the in-game menu and the second closes it again. The third
                // reopens it for Quit at (390, 150), and leaving the level hides the banner.
                GameHost.Back();
                Assert.True(GameHost.Run(() => Globals.frmGameMenu.Visible && Globals.scrGame.Visible));
                GameHost.Back();
                Assert.True(GameHost.Run(() => !Globals.frmGameMenu.Visible && Globals.scrGame.Visible));
                GameHost.Back();
                GameHost.Tap(390, 150);
                Assert.True(GameHost.Run(() => Globals.frmLevels.Visible && !Globals.scrGame.Visible));
                Assert.Equal(Android.Views.ViewStates.Invisible, Banner.Visibility);
            }
            finally { BackToMenu(); GameHost.TurnTo(0); }
            // The banner is still hidden after returning to the main menu.
            Assert.Equal(Android.Views.ViewStates.Invisible, Banner.Visibility);
        }
    }
}
