/*
 * Sets up the Firebase push plugin when the process starts, before any activity runs. On API 26
 * and above it first names the default notification channel.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Plugin.FirebasePushNotification;

namespace ToolRegister.Droid {
    //You can specify additional application information in this attribute
    [Application]
    public class MainApplication : Application {
        public MainApplication(IntPtr handle, JniHandleOwnership transer) : base(handle, transer) {
        }

        public override void OnCreate() {
            base.OnCreate();
            // Notification channels exist only from API 26 (Android 8.0); older versions skip the
            // channel setup.
            if ((int)Build.VERSION.SdkInt >= 26) {
                FirebasePushNotificationManager.DefaultNotificationChannelId = "NewChannel";
                FirebasePushNotificationManager.DefaultNotificationChannelName = "General";
            }

            FirebasePushNotificationManager.Initialize(this, false, true, true);

            //Handle notification when app is closed here
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
            };
        }

    }
}
