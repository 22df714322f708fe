/*
 * Starts the game as the Android launcher activity. It registers itself as the framework's
 * Game.Activity and creates GameMain. It then builds the shared ad controller from the game window
 * and this activity, and runs the game.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Android.Content.PM;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using xnaTemplate;

namespace MonoAndroidStore
{
    [Activity (
        Label = "Shuriken Ninja",
        MainLauncher = true, 
        Icon = "@drawable/icon", 
        Theme = "@style/Theme.Splash",
        AlwaysRetainTaskState = true,
        LaunchMode = LaunchMode.SingleTop,
        ScreenOrientation = ScreenOrientation.Landscape, 
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]

    public class Activity1 : Microsoft.Xna.Framework.AndroidGameActivity
    {
        private Android.Views.View adView;
		protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);

            Game.Activity = this;

            // Instantiate the game.
            xnaTemplate.GameMain v = new GameMain();
            Globals.adController = new AdController();
            // The ad controller lives in Globals and is set up before Run is called, so it already
            // exists when the game loop begins.
            Globals.adController.Initialize(v.Window, (Context)this, (Activity)this);
            v.Run();   
            
        }
    }
}
