/*
 * Shows an AdMob banner on top of the game window and keeps it shown, hidden and refreshed from
 * the game loop. Initialize puts the game window and the ad view in one RelativeLayout, makes that
 * layout the activity's content and starts with the banner hidden. Update is then called
 * repeatedly to match the banner's visibility to Visible and to request a new ad every
 * adMobRefreshRate seconds while it is shown. Initialize must run before Update or PositionAd,
 * because both use adMobView.
 */
using System;
using Android.App;
using Android.Gms.Ads;
using Android.Views;
using Android.Widget;
using Microsoft.Xna.Framework;
using Android.Content;
using FenroNia;
using Color = Microsoft.Xna.Framework.Color;

namespace xnaTemplate
{
    public class AdController
    {
        /// <summary>
        /// Set by callers; Update reads it to show or hide the banner.
        /// </summary>
        public bool Visible;
        public bool ErrorLoading;
        public bool AdLoaded;

        //Android
        View adMobView;
        private string adMobPublisherId = "YOUR_ADMOB_PUBLISHER_ID";
        int adMobRefreshRate = 60;
        int width;
        DateTime adMobLastLoad = DateTime.Now;

        public void Initialize(Microsoft.Xna.Framework.AndroidGameWindow window, Android.Content.Context context, Android.App.Activity activity)
        {            
            RelativeLayout rlayout = new RelativeLayout(context);
            rlayout.AddView(window);

            //Initialize AdMob
            adMobView = AdMobHelper.CreateAdView(activity, adMobPublisherId);
            rlayout.AddView(adMobView);

            //Ads
            width = window.ClientBounds.Width;
            // The banner is 80 px tall and as wide as the game window when Initialize runs.
            RelativeLayout.LayoutParams adParams = new RelativeLayout.LayoutParams(width, 80);
            adMobView.LayoutParameters = adParams;
            AdMobHelper.RequestFreshAd(adMobView);

            //Finish
            activity.SetContentView(rlayout);           
            // The banner stays hidden until an Update call finds Visible set.
            adMobView.Visibility = ViewStates.Invisible;
            adMobLastLoad = DateTime.Now;
        }

        public void Update()
        {
            if (Visible && adMobView.Visibility != ViewStates.Visible)
            {
                // Moving the last load back by one full interval makes the interval count as
                // already passed, so the refresh check below requests an ad on this call or the
                // next one.
                adMobLastLoad = DateTime.Now.AddSeconds(-adMobRefreshRate);
                adMobView.Visibility = ViewStates.Visible;

            }
            else if (!Visible && adMobView.Visibility == ViewStates.Visible)
            {
                adMobView.Visibility = ViewStates.Invisible;

            }


            if (Visible)
            {
                // Only elapsed time is checked: with a rate of 60, a banner shown at t=0 gets a
                // new ad on the first Update after t=60 s.
                if (DateTime.Now.Subtract(adMobLastLoad).TotalSeconds > adMobRefreshRate)
                {
                    adMobLastLoad = DateTime.Now;
                    AdMobHelper.RequestFreshAd(adMobView);
                }
            }
        }

        public void PositionAd(float xOffset)
        {
            // The float is compared exactly, so only an offset of exactly 320 pads the banner 160
            // px from the left; 319.5 resets the padding to zero.
            if (xOffset == 320)
            {
               adMobView.SetPadding(160, 0, 0, 0);
            }
            else
            {           
                adMobView.SetPadding(0, 0, 0, 0);          
            }
        }

    }

}
