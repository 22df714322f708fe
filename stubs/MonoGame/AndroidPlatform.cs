// Stand-in for MonoGame's Android platform, on top of DesktopGL: the game's activity, its window
// as an Android view, and Game.Activity. The window view also carries the phone's touch screen
// (see TouchScreen.cs), as MonoGame's Android window takes the screen's touches.
using System.Reflection;

namespace Microsoft.Xna.Framework
{
    /// <summary>The Android activity that hosts a MonoGame game.</summary>
    public class AndroidGameActivity : Android.App.Activity
    {
    }

    /// <summary>The game's window seen as an Android view.</summary>
    public class AndroidGameWindow : Android.Views.View
    {
        private readonly GameWindow window;

        private AndroidGameWindow(GameWindow window)
        {
            this.window = window;
            Game game = AndroidGameExtensions.RunningGame;
            if (game != null && !game.Components.Contains(TouchScreen.Instance))
                game.Components.Add(TouchScreen.Instance);
        }

        public Rectangle ClientBounds => window.ClientBounds;

        public static implicit operator AndroidGameWindow(GameWindow window) => new AndroidGameWindow(window);
    }

    public static class AndroidGameExtensions
    {
        private static AndroidGameActivity activity;

        /// <summary>The game that has been created (MonoGame keeps it internal).</summary>
        internal static Game RunningGame =>
            (Game)typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        extension(Game)
        {
            /// <summary>The activity the game runs in.</summary>
            public static AndroidGameActivity Activity
            {
                get => activity;
                set => activity = value;
            }
        }
    }
}
