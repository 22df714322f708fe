using System.Collections.Concurrent;
using System.IO.IsolatedStorage;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;
using xnaTemplate;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game once for the whole run, as Activity1 does (GameMain, then the ad
    /// controller on its window), on a thread of its own, since the GL context belongs to the
    /// thread that made it; Back is pressed once while it loads. Tests step it a frame at a time,
    /// tap at design coordinates through the touch-screen stand-in and press Back as
    /// GameMain.Update does.
    /// </summary>
    public static class GameHost
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private static GameMain game;
        private static readonly Lazy<bool> started = new Lazy<bool>(Start);

        /// <summary>What Back returned while loading ran (true: the game would leave).</summary>
        public static bool? BackWhileLoading { get; private set; }

        /// <summary>Back, as a user may press it while loading runs, once the menu is made and before the designer is.</summary>
        private class BackWhileLoadingPress(Game game) : GameComponent(game)
        {
            public override void Update(GameTime gameTime)
            {
                if (Globals.frmMain != null && Globals.frmDesigner == null && BackWhileLoading == null)
                    BackWhileLoading = Globals.HandleBackButton();
            }
        }

        /// <summary>Not a static constructor: the game's thread reads this class's fields.</summary>
        private static bool Start()
        {
            var started = new TaskCompletionSource();
            var thread = new Thread(() =>
            {
                try
                {
                    Android.App.Application.Context = new Android.Content.Context { PackageName = "xnaTemplate" };
                    var activity = new AndroidGameActivity();
                    Game.Activity = activity;
                    game = new GameMain();
                    Globals.adController = new AdController();
                    Globals.adController.Initialize(game.Window, activity, activity);
                    var back = new BackWhileLoadingPress(game);
                    game.Components.Add(back);
                    while (!(Globals.GameLoadingComplete && Globals.frmMain != null && Globals.frmMain.Visible))
                        game.RunOneFrame();
                    game.Components.Remove(back);
                    started.SetResult();
                }
                catch (Exception e)
                {
                    started.SetException(e);
                    return;
                }
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.Start();
            started.Task.GetAwaiter().GetResult();
            return true;
        }

        /// <summary>Runs a step on the game's thread and returns what it returns (not from inside a step: that waits for itself).</summary>
        public static T Run<T>(Func<T> step)
        {
            _ = started.Value;
            var done = new TaskCompletionSource<T>();
            work.Add(() =>
            {
                try { done.SetResult(step()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Run(Action step) => Run(() => { step(); return 0; });

        public static void Frames(int count = 1) => Run(() =>
        {
            for (int i = 0; i < count; i++)
                game.RunOneFrame();
        });

        /// <summary>A finger down and up at a point of the 800x480 design space.</summary>
        public static void Tap(float x, float y)
        {
            Run(() => TouchScreen.Press(new Vector2(x, y)));
            Frames(2);
            Run(() => TouchScreen.Release(new Vector2(x, y)));
            Frames(3);
        }

        /// <summary>A finger drawn from one point to another.</summary>
        public static void Swipe(float x1, float y1, float x2, float y2)
        {
            Run(() => TouchScreen.Press(new Vector2(x1, y1)));
            Frames();
            for (int i = 1; i <= 5; i++)
            {
                Run(() => TouchScreen.Move(new Vector2(x1 + (x2 - x1) * i / 5, y1 + (y2 - y1) * i / 5)));
                Frames();
            }
            Run(() => TouchScreen.Release(new Vector2(x2, y2)));
            Frames(3);
        }

        /// <summary>Swipes the main menu's pages until the given one is centred.</summary>
        public static void TurnTo(int page)
        {
            for (int i = 0; i < 4; i++)
            {
                int at = Run(() => Globals.frmMain.centeredPage);
                if (at == page) return;
                if (at < page) Swipe(720, 300, 80, 300); else Swipe(80, 300, 720, 300);
                Frames(15);
            }
            Assert.Equal(page, Run(() => Globals.frmMain.centeredPage));
        }

        /// <summary>Deletes the saved files that match the patterns.</summary>
        public static void Delete(params string[] patterns) => Run(() =>
        {
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (string file in patterns.SelectMany(store.GetFileNames))
                store.DeleteFile(file);
        });

        /// <summary>A field of an object, private ones too.</summary>
        public static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);

        /// <summary>What an action prints on the console.</summary>
        public static string ConsoleOf(Action action)
        {
            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(previous); }
            return output.ToString();
        }

        /// <summary>The program losing focus, as the phone's Deactivated.</summary>
        public static void Deactivate() => Run(() => typeof(Game).GetMethod("OnDeactivated", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(game, new object[] { null, EventArgs.Empty }));

        /// <summary>Back as GameMain.Update handles it; true when the game would exit.</summary>
        public static bool Back()
        {
            bool exits = Run(() => Globals.HandleBackButton());
            Frames(2);
            return exits;
        }
    }
}
