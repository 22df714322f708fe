using System;
using Android.Content;
using Android.App;
using Android.Net;

/*
 * Microsoft uses a content type and content identifier to find a specific product within the app store. 
 * No concept of content type in Android, it just opens the app's store page. 
 * If no content identifier is provided, the store page of this app is opened.
 */
namespace Microsoft.Phone.Tasks {
    public enum MarketplaceContentType {
        Applications,
        Music
    }

    public sealed class MarketplaceDetailTask {
        public string ContentIdentifier {
            get;
            set;
        }

        public MarketplaceContentType ContentType {
            get;
            set;
        }

        public void Show() {
            // Only null falls back, and the fallback is written into the property, so later reads
            // return this app's package name. An empty string is passed on unchanged.
            if ( ContentIdentifier == null ) {
                ContentIdentifier = Application.Context.PackageName;
            }
            // Show never reads ContentType, so Music and Applications open the same page.
            Intent marketPlaceIntent = new Intent(Intent.ActionView);
            marketPlaceIntent.SetData(Android.Net.Uri.Parse("market://details?id="+ContentIdentifier));
            // Starting an activity from the application context needs NewTask.
            marketPlaceIntent.SetFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(marketPlaceIntent);
        }
    }
}
