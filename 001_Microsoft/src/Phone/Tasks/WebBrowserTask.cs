using System;
using Android.Content;
using Android.App;
using Android.Net;

namespace Microsoft.Phone.Tasks {
    public sealed class WebBrowserTask {
        /*
         * Uri class from Windows Phone needs to be converted into an Android.Net.Uri
         */
        public System.Uri Uri {
            get;
            set;
        }

        /// <summary>
        /// Uri must be set first; a null Uri throws here.
        /// </summary>
        public void Show() {
            Intent webBrowserIntent = new Intent(Intent.ActionView);
            // OriginalString passes the text exactly as the caller gave it.
            webBrowserIntent.SetData(Android.Net.Uri.Parse(Uri.OriginalString));
            webBrowserIntent.SetFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(webBrowserIntent);
        }
    }
}
