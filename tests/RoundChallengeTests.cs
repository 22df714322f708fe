/*
 * Drives Round Challenge through the real menus by tapping screen points, stepping frames and
 * reading game state inside GameHost.Run. Every test ends in BackToMenu from its finally block,
 * which deletes any saved round and shows the menu, so neither a round nor a save carries into the
 * next test; most tests begin with StartRound. State the screens do not expose, such as the
 * private Targets and Missiles lists or the spawn timestamp, is read or set by reflection. Session
 * fields are written directly to force time-up, scores or a saved round.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using xnaTemplate;
using Xunit;

namespace Tests
{
    /// <summary>The main menu's Round Challenge page: start, rounds, power-ups, win or lose, resume.</summary>
    public class RoundChallengeTests
    {
        private static Gameplay Game => Globals.scrGame;

        /// <summary>Swipes to the Round Challenge page and taps its button, then New.</summary>
        private static void StartRound()
        {
            // Page 3 is the Round Challenge page, the same index ResumeButton searches; the first
            // tap must open the free-start form and the second, New, must swap it for gameplay.
            GameHost.TurnTo(3);
            GameHost.Tap(405, 275);
            Assert.True(GameHost.Run(() => Globals.frmFreeStart.Visible && !Globals.frmMain.Visible));
            GameHost.Tap(410, 425);
            Assert.True(GameHost.Run(() => Game.Visible && !Globals.frmFreeStart.Visible));
        }

        /// <summary>Back until the main menu shows; then no round is left saved.</summary>
        private static void BackToMenu()
        {
            // Back is pressed at most three times and stops as soon as the menu shows; the save is
            // then removed whatever happened, so a round saved by leaving cannot show a Resume
            // button in a later test.
            for (int i = 0; i < 3 && !GameHost.Run(() => Globals.frmMain.Visible); i++)
                GameHost.Back();
            GameHost.Run(() => { new Serializers().RemoveSaveGame(); Globals.frmMain.Show(); });
            GameHost.Frames(2);
            Assert.True(GameHost.Run(() => Globals.frmMain.Visible && !Game.Visible && !Globals.frmFreeEnd.Visible));
        }

        /// <summary>
        /// Reads a private list of the gameplay screen by field name; the tests use it for Targets
        /// and Missiles.
        /// </summary>
        private static IList Private(string name) =>
            GameHost.Field<IList>(Game, name);

        /// <summary>A throw up and to the left, where no target stands.</summary>
        private static void Throw() => GameHost.Tap(100, 40);

        /// <summary>
        /// Single throws unless exactly one button on page 3 starts with ROUND, so the page must
        /// keep that button even while it is hidden.
        /// </summary>
        private static FenroNia.Button ResumeButton() => GameHost.Run(() =>
            Globals.frmMain.Pages[3].Controls.OfType<FenroNia.Button>().Single(b => b.Text.StartsWith("ROUND")));

        [Fact]
        public void NewStartsA45SecondRoundThatKeepsUpTo5Targets()
        {
            // Any save is removed before starting so no earlier round is on disk during this test.
            GameHost.Run(() => new Serializers().RemoveSaveGame());
            try
            {
                StartRound();
                Assert.Equal(1, GameHost.Run(() => Game._Session.FreePlayRound));
                // A round expects LevelIDX -999, against 0 for the first ordinary level in
                // LeavingTheProgramSavesARoundButNotALevel.
                Assert.Equal(-999, GameHost.Run(() => Game.LevelIDX));
                // 44 to 45 seconds allows for the frames that ran during StartRound.
                Assert.InRange(GameHost.Run(() => Game._Session.time_remaining.TotalSeconds), 44, 45);
                // a target every 1.5 s, never more than 5
                for (int i = 0; i < 12; i++)
                {
                    // Setting LastTargetAdded two seconds back, past the 1.5 s interval, makes
                    // each of the 12 frames due for a new target; twelve chances against a count
                    // of five show the cap holds.
                    GameHost.Run(() => typeof(Gameplay).GetField("LastTargetAdded", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game, (long)System.Environment.TickCount - 2000));
                    GameHost.Frames();
                }
                Assert.Equal(5, GameHost.Run(() => Private("Targets").Count));
                // With no power-up active, one tap must add exactly one missile.
                Throw();
                Assert.Equal(1, GameHost.Run(() => Private("Missiles").Count));
            }
            finally { BackToMenu(); }
        }
            /// <summary>At time up 20 hits win (Next starts the next round on the next board); fewer lose
        /// (the round high score is saved, the saved round deleted, Quit shows the menu's high score).</summary>
        [Theory]
        [InlineData(20, true)]
        [InlineData(19, false)]
        public void TimeUpEndsTheRoundAndHitsDecideIt(int kills, bool winner)
        {
            try
            {
                StartRound();
                // The board is read first so a win can be checked to move to (board + 1) % 3;
                // board 2, say, wraps to 0.
                int board = GameHost.Run(() => Game._Session.FreePlayBoard);
                GameHost.Run(() =>
                {
                    // RoundHighScore -1 plus a saved config and round form the baseline: a win
                    // must leave both, a loss must store 2300 and delete the round.
                    Globals.g_config.RoundHighScore = -1;
                    new Serializers().SaveConfig(Globals.g_config);
                    new Serializers().SaveGame(Game._Session);
                    Game._Session.FreePlayKills = kills;
                    Game._Session.Score = 2300;
                    // 0.1 s left ends the round within the next few frames.
                    Game._Session.time_remaining = System.TimeSpan.FromSeconds(0.1);
                });
                GameHost.Frames(5);
                // After five frames the round is over but the end form must not show yet; the
                // forty frames that follow let it appear.
                Assert.True(GameHost.Run(() => Game.GameOver && !Globals.frmFreeEnd.Visible));
                GameHost.Frames(40);
                Assert.True(GameHost.Run(() => Globals.frmFreeEnd.Visible));
                // On a win both AsWinner and FreePlayAdvanced must be set; on a loss the
                // conjunction only has to be false.
                Assert.Equal(winner, GameHost.Run(() => Globals.frmFreeEnd.AsWinner && Game._Session.FreePlayAdvanced));
                Assert.Equal(winner, GameHost.Run(() => new Serializers().SaveGameExists()));
                Assert.Equal(winner ? -1 : 2300, GameHost.Run(() => new Serializers().LoadConfig().RoundHighScore));
                // The same point is Next on the win form and Quit on the lose form.
                GameHost.Tap(410, 265);
                if (winner)
                {
                    Assert.True(GameHost.Run(() => Game.Visible && !Game.GameOver && !Globals.frmFreeEnd.Visible));
                    Assert.Equal(2, GameHost.Run(() => Game._Session.FreePlayRound));
                    Assert.Equal((board + 1) % 3, GameHost.Run(() => Game._Session.FreePlayBoard));
                    Assert.Equal(0, GameHost.Run(() => Game._Session.FreePlayKills));
                }
                else
                {
                    Assert.True(GameHost.Run(() => Globals.frmMain.Visible && !Game.Visible));
                    // After a loss the menu's round page shows the new high score in a label
                    // ending in 2300.
                    Assert.Contains(GameHost.Run(() => Globals.frmMain.Pages[3].Controls.OfType<FenroNia.Label>()), l => l.Text.EndsWith("2300"));
                }
            }
            finally { BackToMenu(); }
        }

        /// <summary>Back or the in-game menu's Quit saves the round; the menu's Resume carries it on,
        /// and each throw there costs 100 points, never below zero.</summary>
        [Theory]
        [InlineData(true, 1200, 1100)]
        [InlineData(false, 60, 0)]
        public void LeavingSavesTheRoundAndResumeCarriesItOn(bool byBack, long score, long afterThrow)
        {
            try
            {
                StartRound();
                int board = GameHost.Run(() => Game._Session.FreePlayBoard);
                GameHost.Run(() =>
                {
                    // 30.6 s left is expected back as SecondsRemaining 30, so the saved time is
                    // cut down to whole seconds.
                    Game._Session.FreePlayRound = 3;
                    Game._Session.FreePlayKills = 7;
                    Game._Session.Score = score;
                    Game._Session.time_remaining = System.TimeSpan.FromSeconds(30.6);
                });
                if (byBack)
                    GameHost.Back();
                else
                {
                    // The in-game menu is shown directly and its Quit tapped; the outcome must
                    // match leaving by Back.
                    GameHost.Run(() => Globals.frmGameMenu.Show());
                    GameHost.Tap(390, 150);
                }
                Assert.True(GameHost.Run(() => Globals.frmMain.Visible && !Game.Visible && !Globals.frmGameMenu.Visible));
                RoundSesssion saved = GameHost.Run(() => new Serializers().LoadGame());
                Assert.Equal((3, 7, score, 30, board), (saved.FreePlayRound, saved.FreePlayKills, saved.Score, saved.SecondsRemaining, saved.FreePlayBoard));
                Assert.True(ResumeButton().Visible);
                Assert.Equal("ROUND 3", ResumeButton().Text);

                // Swapping in an empty session shows that Resume restores the round from the save,
                // not from the object still in memory.
                GameHost.Run(() => Game._Session = new RoundSesssion());
                GameHost.Tap(597, 272);
                Assert.True(GameHost.Run(() => Game.Visible && !Globals.frmMain.Visible));
                Assert.Equal((3, 7, score, board), GameHost.Run(() => (Game._Session.FreePlayRound, Game._Session.FreePlayKills, Game._Session.Score, Game._Session.FreePlayBoard)));
                // 29 to 30 s: the 30 whole seconds restored, less the frames run since.
                Assert.InRange(GameHost.Run(() => Game._Session.time_remaining.TotalSeconds), 29, 30);
                // A throw costs 100 points: 1200 becomes 1100, while 60 stops at 0 instead of -40.
                Throw();
                Assert.Equal(afterThrow, GameHost.Run(() => Game._Session.Score));
            }
            finally { BackToMenu(); }
        }

        /// <summary>Focus lost and then Back on a lost round's Game Over screen leave no round to resume.</summary>
        [Fact]
        public void BackOnALostRoundLeavesNothingToResume()
        {
            try
            {
                StartRound();
                GameHost.Run(() => Game._Session.time_remaining = System.TimeSpan.FromSeconds(0.1));
                // 45 frames carry the round past time-up and past the delay before the end form.
                GameHost.Frames(45);
                Assert.True(GameHost.Run(() => Globals.frmFreeEnd.Visible && !Globals.frmFreeEnd.AsWinner));
                // Losing focus here, and then Back, must leave no save, although losing focus
                // during play saves one, as the next test shows.
                GameHost.Deactivate();
                GameHost.Back();
                Assert.True(GameHost.Run(() => Globals.frmMain.Visible && !new Serializers().SaveGameExists()));
                Assert.False(ResumeButton().Visible);
            }
            finally { BackToMenu(); }
        }

        /// <summary>Leaving the program (focus lost) saves a round in play, but not an ordinary level.</summary>
        [Fact]
        public void LeavingTheProgramSavesARoundButNotALevel()
        {
            GameHost.Run(() => new Serializers().RemoveSaveGame());
            try
            {
                // These taps open the first ordinary level, checked by LevelIDX 0.
                GameHost.TurnTo(1);
                GameHost.Tap(400, 275);
                GameHost.Tap(74, 149);
                Assert.True(GameHost.Run(() => Game.Visible && Game.LevelIDX == 0));
                GameHost.Deactivate();
                GameHost.Back();
                // 390,150 is where the resume test taps the in-game menu's Quit.
                GameHost.Tap(390, 150);
                GameHost.Back();
                Assert.True(GameHost.Run(() => Globals.frmMain.Visible && !new Serializers().SaveGameExists()));
                Assert.False(ResumeButton().Visible);

                StartRound();
                // Round 4 can only be read back if losing focus wrote the save, since none existed
                // before it.
                GameHost.Run(() => Game._Session.FreePlayRound = 4);
                GameHost.Deactivate();
                Assert.Equal(4, GameHost.Run(() => new Serializers().LoadGame().FreePlayRound));
            }
            finally { BackToMenu(); }
        }

        /// <summary>Hitting a FAST target makes the next throws fast; a SPREAD target makes them three stars.</summary>
        [Theory]
        [InlineData(PowerUp.FAST, 1, true)]
        [InlineData(PowerUp.SPREAD, 3, false)]
        public void PowerUpTargetsChangeTheThrows(PowerUp type, int stars, bool fast)
        {
            try
            {
                StartRound();
                // Sixty frames let at least one target appear, so Targets[0] exists.
                GameHost.Frames(60);
                GameHost.Run(() =>
                {
                    // the first target stands still in the open, in line with the ninja's hand
                    Target t = (Target)Private("Targets")[0];
                    t.Type = type;
                    t.Range = 0;
                    t.Fading = false;
                    t.Opacity = 1;
                    // The target stands straight above the tap at (200, 350), so that throw
                    // reaches it.
                    t.CenterPoint = new Vector2(200, 270);
                });
                GameHost.Frames();
                GameHost.Tap(200, 350);
                GameHost.Frames(40);
                // A range, since the throw may also hit other targets.
                Assert.InRange(GameHost.Run(() => Game._Session.FreePlayKills), 1, 5);
                // Each power-up sets its own flag and not the other.
                Assert.Equal((fast, !fast), GameHost.Run(() => (Game._Session.PowerUpFast, Game._Session.PowerUpSpread)));
                int before = GameHost.Run(() => Private("Missiles").Count);
                Throw();
                // Skipping the missiles already in the list counts only those from this throw.
                var thrown = GameHost.Run(() => Private("Missiles").Cast<Missile>().Skip(before).ToList());
                Assert.Equal(stars, thrown.Count);
                Assert.All(thrown, m => Assert.Equal(fast, m.IsFast));
            }
            finally { BackToMenu(); }
        }
    }
}
