/*
 * Checks the vibration, store and browser task shims by running each call inside Run, which sets
 * an Android context and captures what the call prints, then matching that text. Calls expected to
 * throw are made outside Run because only the exception matters.
 */
using Microsoft.Devices;
using Microsoft.Phone.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>The Windows-Phone task shims, through the Android stand-in, which prints what the phone would do.</summary>
    [Collection("Console")]
    public class PhoneTasksTests
    {
        private static string Run(System.Action action)
        {
            // The context is set again on every call with package name xnaTemplate, which the
            // store tests expect as the fallback id and the review page's id.
            Android.App.Application.Context = new Android.Content.Context { PackageName = "xnaTemplate" };
            return GameHost.ConsoleOf(action);
        }

        [Fact]
        public void VibrateTakesZeroToFiveSecondsInWholeMillisecondsAndStopCancels()
        {
            Assert.Contains("Vibrate: 5000 ms", Run(() => VibrateController.Default.Start(TimeSpan.FromSeconds(5))));
            // FromTicks(19000) is 1.9 ms; the expected 1 ms shows the duration is cut down to
            // whole milliseconds, not rounded.
            Assert.Contains("Vibrate: 1 ms", Run(() => VibrateController.Default.Start(TimeSpan.FromTicks(19000))));
            // 5001 ms is just past the five-second limit and -1 ms just below zero; both must
            // throw.
            Assert.Throws<ArgumentOutOfRangeException>(() => VibrateController.Default.Start(TimeSpan.FromMilliseconds(5001)));
            Assert.Throws<ArgumentOutOfRangeException>(() => VibrateController.Default.Start(TimeSpan.FromMilliseconds(-1)));
            Assert.Contains("Vibrate: cancelled", Run(() => VibrateController.Default.Stop()));
        }

        [Fact]
        public void DetailTaskOpensTheStorePageAndFallsBackToThePackageName()
        {
            var task = new MarketplaceDetailTask { ContentIdentifier = "com.other.game" };
            Assert.Contains("market://details?id=com.other.game", Run(task.Show));
            // With a null identifier Show falls back to the package name and also writes it back
            // into ContentIdentifier, as the next assertion checks.
            task.ContentIdentifier = null;
            Assert.Contains("market://details?id=xnaTemplate", Run(task.Show));
            Assert.Equal("xnaTemplate", task.ContentIdentifier);
        }

        [Fact]
        public void ReviewTaskOpensThisAppsStorePage()
        {
            Assert.Contains("android.intent.action.VIEW market://details?id=xnaTemplate", Run(new MarketplaceReviewTask().Show));
        }

        [Fact]
        public void WebBrowserTaskOpensTheAddressAsGiven()
        {
            // The escaped space must come through as given, so the address is neither decoded nor
            // encoded again.
            var task = new WebBrowserTask { Uri = new System.Uri("http://example.com/a%20b?x=1") };
            Assert.Contains("http://example.com/a%20b?x=1", Run(task.Show));
        }
    }
}
