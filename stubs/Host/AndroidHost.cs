// Stand-in for the Android host's part at launch: it sets the application context, creates the
// main activity and calls its OnCreate, as the phone does when the game is started.
namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            Android.App.Application.Context = new Android.Content.Context { PackageName = typeof(Program).Assembly.GetName().Name };
            new MonoAndroidStore.Activity1().PerformCreate(null);
        }
    }
}
