/*
 * Checks start-up and two edge cases of the game loop: loading reaches the four-page main menu,
 * calling the GUI manager's Initialize again leaves one manager component in the game, and Draw
 * with no manager registered runs without throwing. Each test ends with a frame so a broken state
 * would fail there.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using xnaTemplate;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameLoadsAndShowsTheMainMenu()
        {
            GameHost.Frames();
            Assert.True(GameHost.Run(() => Globals.frmMain.Visible && !Globals.frmSplash.Visible));
            Assert.Equal(4, GameHost.Run(() => Globals.frmMain.Pages.Count));
            // Back pressed while loading ran, before the designer was made: nothing to go back to, so it leaves.
            Assert.True(GameHost.BackWhileLoading);
        }

        /// <summary>The content loaded again, as when the graphics context was lost, sets up the GUI manager again.</summary>
        [Fact]
        public void LoadingTheGuiAgainKeepsOneManagerInTheGame()
        {
            GameHost.Run(() =>
            {
                Game game = FenroNia.Internal.Manager.Game;
                // The game's private graphics field and the 800 by 480 size are passed, so the
                // second Initialize matches the first.
                FenroNia.Manager.Initialize(game, GameHost.Field<GraphicsDeviceManager>(game, "graphics"), FenroNia.Manager.Resources.default_font, 800, 480);
                Assert.Single(game.Components.OfType<FenroNia.Manager>());
            });
            GameHost.Frames();
        }

        [Fact]
        public void AFrameDrawnAfterTheExitingHandlerDrawsNoScreens()
        {
            GameHost.Run(() =>
            {
                var manager = FenroNia.Internal.Manager;
                // The index is kept so finally can put the manager back at the same place in the
                // component list and later tests see the game unchanged.
                int at = manager.Game.Components.IndexOf(manager);
                manager.Game.Components.RemoveAt(at);
                FenroNia.Internal.Manager = null;
                // Draw is not public, so it is invoked by reflection; an exception from it fails
                // the test.
                try { typeof(GameMain).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager.Game, new object[] { new GameTime() }); }
                finally
                {
                    FenroNia.Internal.Manager = manager;
                    manager.Game.Components.Insert(at, manager);
                }
            });
            GameHost.Frames();
        }
    }
}
