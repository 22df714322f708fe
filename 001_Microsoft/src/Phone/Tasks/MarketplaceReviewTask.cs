/*
 * Opens the store details page for the running app itself, found by its package name; NewTask is
 * set because the activity is started from the application context, not an activity.
 */
using System;
using Android.Content;
using Android.App;
using Android.Net;

namespace Microsoft.Phone.Tasks {

    /*
     * The app name is provided by Application.Context.PackageName
     */
    public sealed class MarketplaceReviewTask {
        public void Show() {
            Intent marketPlaceIntent = new Intent(Intent.ActionView);
            marketPlaceIntent.SetData(Android.Net.Uri.Parse("market://details?id="+Application.Context.PackageName));
            marketPlaceIntent.SetFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(marketPlaceIntent);
        }
    }
}
