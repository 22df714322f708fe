/*
 * Wraps the Android vibrator service behind one lazily created shared instance: Start checks the
 * duration and asks the system to vibrate for that many milliseconds, and Stop cancels any running
 * vibration.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;

namespace Microsoft.Devices {
    public class VibrateController {
        private static VibrateController _instance;

        public static VibrateController Default {
            get {
                if (_instance == null) {
                    _instance = new VibrateController();
                }
                return _instance;
            }
        }

        public void Start(TimeSpan duration) {
            // Both bounds are inclusive, so exactly 0 or 5 seconds passes; 2.5 seconds becomes a
            // 2500 millisecond vibration.
            if (duration.TotalSeconds > 5 || duration.TotalSeconds < 0) {
                throw new ArgumentOutOfRangeException("duration", duration, "duration must be between 0 and 5 seconds");
            }
            Vibrator vibrator = (Vibrator)Application.Context.GetSystemService(Context.VibratorService);
            vibrator.Vibrate((long)duration.TotalMilliseconds);
        }

        public void Stop() {
            Vibrator vibrator = (Vibrator)Application.Context.GetSystemService(Context.VibratorService);
            vibrator.Cancel();
        }
    }
}
