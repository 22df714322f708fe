// Stand-in for the phone's platform (Android.App, .Content, .Content.PM, .OS, .Net, .Views,
// .Widget): only the members the game calls. The phone's own actions are printed on the console:
// StartActivity prints the intent it would start, the vibrator the milliseconds it would vibrate.
using System;

namespace Android.Content
{
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class Context
    {
        public const string VibratorService = "vibrator";
        private static readonly Android.OS.Vibrator vibrator = new Android.OS.Vibrator();

        /// <summary>The app's package name; the host sets it at launch.</summary>
        public string PackageName { get; set; }

        public object GetSystemService(string name)
        {
            // Any other service name gives null in this stub, while Android returns the matching
            // system service for each name it knows.
            return name == VibratorService ? vibrator : null;
        }

        public void StartActivity(Intent intent)
        {
            Console.WriteLine("StartActivity: " + intent.Action + " " + intent.Data + " flags=" + intent.Flags);
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action) { Action = action; }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }
    public enum ScreenOrientation { Unspecified, Landscape, Portrait }
    [Flags]
    public enum ConfigChanges { Keyboard = 0x10, KeyboardHidden = 0x20, Orientation = 0x80 }
}

namespace Android.App
{
    public static class Application
    {
        /// <summary>The application's context; the host sets it at launch.</summary>
        public static Android.Content.Context Context { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle bundle) { }

        /// <summary>What the host calls when it creates the activity.</summary>
        public void PerformCreate(Android.OS.Bundle bundle) { OnCreate(bundle); }

        /// <summary>
        /// The view is not shown in this stub; on Android it becomes the activity's content.
        /// </summary>
        public void SetContentView(Android.Views.View view) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public class Vibrator
    {
        public void Vibrate(long milliseconds) { Console.WriteLine("Vibrate: " + milliseconds + " ms"); }

        public void Cancel() { Console.WriteLine("Vibrate: cancelled"); }
    }
}

namespace Android.Net
{
    public sealed class Uri
    {
        private readonly string text;

        private Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) { return new Uri(uriString); }

        public override string ToString() { return text; }
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View
    {
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int PaddingLeft { get; private set; }

        /// <summary>
        /// Only the left padding is kept here, while Android's View stores all four sides.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; }
    }

    public class ViewGroup : View
    {
        /// <summary>
        /// The child is dropped in this stub, unlike Android, which adds it to the group.
        /// </summary>
        public void AddView(View child) { }

        public class LayoutParams
        {
            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; }
            public int Height { get; }
        }
    }
}

namespace Android.Widget
{
    public class RelativeLayout : Android.Views.ViewGroup
    {
        public RelativeLayout(Android.Content.Context context) { }

        public new class LayoutParams : Android.Views.ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
}
