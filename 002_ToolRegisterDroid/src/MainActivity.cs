/*
 * Hosts the Xamarin.Forms app as the portrait, single-top launcher activity. OnCreate switches off
 * the splash theme, stores a device identifier in preferences, initialises the UI plugins, loads
 * the Prism-based App, and passes the launching intent to the Firebase push plugin. The static
 * Instance property exposes the running activity, so other code can call
 * DisplayLocationSettingsRequest. That method checks location settings through Google Play
 * services and prompts the user when they are not met. Back presses, new intents and permission
 * results are passed on to the popup, push, Essentials, Permissions and ZXing plugins.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Microsoft.AppCenter.Crashes;
using Prism;
using Prism.Ioc;
using Android.Glide;
using Android.Runtime;
using System.Net.Http;
using Java.Net;
using Plugin.Media.Abstractions;
using System.IO;
using Plugin.Media;
using Xamarin.Forms;
using FFImageLoading.Forms.Platform;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Lottie.Forms.Droid;
using Android.Content;
using Plugin.FirebasePushNotification;

namespace ToolRegister.Droid {
    [Activity(Label = "The Tool Register", Theme = "@style/MainTheme.Splash", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity {
        /// <summary>
        /// Request code passed to StartResolutionForResult for the location-settings dialog.
        /// </summary>
        public const int REQUEST_CHECK_SETTINGS = 1;
        protected override void OnCreate(Bundle savedInstanceState) {
            try {
                // The manifest starts the activity with the splash theme; switching to MainTheme
                // before base.OnCreate keeps the splash from showing behind the app.
                SetTheme(Resource.Style.MainTheme);
                TabLayoutResource = Resource.Layout.Tabbar;
                ToolbarResource = Resource.Layout.Toolbar;
                base.OnCreate(savedInstanceState);
                string serial = Build.Serial;
                // When Build.Serial is blank, "unknown" or "0", the Android ID is used instead. If
                // that lookup throws, serial keeps its original value.
                if (string.IsNullOrWhiteSpace(serial) || serial=="unknown" || serial=="0" || serial== "unknown") {
                    try {
                        serial = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver,Android.Provider.Settings.Secure.AndroidId);
                    } catch (System.Exception) {
                        
                    }
                }
                Preferences.Set("Androidserial",serial);
                // Set before the app loads, so shared code can reach this activity through
                // Instance from its first page.
                Instance = this;
                Xamarin.Forms.Forms.Init(this, savedInstanceState);
                Rg.Plugins.Popup.Popup.Init(this);
                Platform.Init(this, savedInstanceState); //allows to share to getCurrentActivity globally 
                global::Android.Glide.Forms.Init(this);
                CachedImageRenderer.Init(true);
                CachedImageRenderer.InitImageViewHandler();
                global::Xamarin.Forms.FormsMaterial.Init(this, savedInstanceState);
                UserDialogs.Init(this);
                AnimationViewRenderer.Init();
                // AndroidInitializer is handed to the Prism App; its RegisterTypes adds no
                // platform registrations.
                LoadApplication(new App(new AndroidInitializer()));

                // Push Notifications
                FirebasePushNotificationManager.ProcessIntent(this, Intent, true);
            } catch (Exception e) {
                // Any startup exception is reported to App Center and swallowed, so the activity
                // stays open instead of crashing.
                Crashes.TrackError(e);
            }
        }
        

        //Implement to close on back, when popup open
        public override void OnBackPressed() {
            // Gives the popup plugin the back press first; the callback runs the normal back
            // action when no popup takes it.
            Rg.Plugins.Popup.Popup.SendBackPressed(()=>{ base.OnBackPressed(); });
        }



        public static MainActivity Instance { get; private set; }
        public void DisplayLocationSettingsRequest() {
            global::Android.Gms.Common.Apis.GoogleApiClient googleApiClient = new global::Android.Gms.Common.Apis.GoogleApiClient.Builder(this)
                    .AddApi(global::Android.Gms.Location.LocationServices.API).Build();
            googleApiClient.Connect();

            global::Android.Gms.Location.LocationRequest locationRequest = global::Android.Gms.Location.LocationRequest.Create();
            locationRequest.SetPriority(global::Android.Gms.Location.LocationRequest.PriorityHighAccuracy);
            // Updates every 10000 ms, and no more often than every 5000 ms.
            locationRequest.SetInterval(10000);
            locationRequest.SetFastestInterval(5000);
            global::Android.Gms.Location.LocationSettingsRequest.Builder builder = new global::Android.Gms.Location.LocationSettingsRequest.Builder().AddLocationRequest(locationRequest);
            builder.SetAlwaysShow(true);

            // The callback branches on the status code. Success does nothing. ResolutionRequired
            // shows Play services' in-app dialog under REQUEST_CHECK_SETTINGS. Any other code
            // opens the system location settings screen.
            global::Android.Gms.Location.LocationServices.SettingsApi.CheckLocationSettings(googleApiClient, builder.Build()).SetResultCallback
                ((global::Android.Gms.Location.LocationSettingsResult callback) => {

                    global::Android.Gms.Common.Apis.Status status = callback.Status;
                    switch (status.StatusCode) {
                        case global::Android.Gms.Common.Apis.CommonStatusCodes.Success:

                            break;
                        case global::Android.Gms.Common.Apis.CommonStatusCodes.ResolutionRequired:

                            try {
                                // Show the dialog using "status.startResolutionForResult(...)"

                                status.StartResolutionForResult(this, REQUEST_CHECK_SETTINGS);
                            } catch (global::Android.Content.IntentSender.SendIntentException e) {
                                // A failure to show the dialog is only written to the console.
                                System.Console.WriteLine(e.Message);
                            }

                            break;
                        default:
                            StartActivity(new Intent(global::Android.Provider.Settings.ActionLocationSourceSettings));

                            break;
                    }
                });
        }	

        protected override void OnNewIntent(Intent intent) {
            base.OnNewIntent(intent);
            // With LaunchMode.SingleTop, tapping a notification while this activity is on top
            // arrives here rather than in OnCreate, so the intent is processed again.
            FirebasePushNotificationManager.ProcessIntent(this,intent, true);
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Each library tracks only its own requests, so every permission result is forwarded
            // to all three.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);

        }
    }

    public class AndroidInitializer : IPlatformInitializer {
        public void RegisterTypes(IContainerRegistry containerRegistry) {
        }
    }
}
