// Stand-in for the ad service (Android.Gms.Ads): an ad view that shows nothing; requests for a
// fresh ad are only counted.
namespace Android.Gms.Ads
{
    public static class AdMobHelper
    {
        /// <summary>How many fresh ads have been requested.</summary>
        public static int Requests { get; private set; }

        public static Android.Views.View CreateAdView(Android.App.Activity activity, string publisherId)
        {
            return new Android.Views.View();
        }

        public static void RequestFreshAd(Android.Views.View view)
        {
            Requests++;
        }
    }
}
