/*
 * Boots the Prism app: it sets experimental Forms flags, applies the saved language, subscribes to
 * connectivity changes, and picks the first page from whether a user ID is saved. RegisterTypes
 * maps each page name used in navigation strings to its page and view model, so any name passed to
 * NavigateAsync must be registered there. OnStart starts AppCenter analytics and crash reporting
 * and wires Firebase push events. Those events store the device token and any MailID from a
 * payload in preferences, and a received notification can send the user back to OneTimeLogin.
 */
using Plugin.FirebasePushNotification;
using Prism.DryIoc;
using Prism.Ioc;
using System;
using System.Globalization;
using Newtonsoft.Json;
using ToolRegister.Views;
using ToolRegister.ViewModels;
using Xamarin.Essentials;
using ToolRegister.Helpers;
using Microsoft.AppCenter;

using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Acr.UserDialogs;
using Prism.Navigation;

namespace ToolRegister
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Static int fields default to zero until assigned, and nothing in this class assigns
        /// them.
        /// </summary>
        public static int screenHeight;
        public static int screenWidth;

        /// <summary>
        /// The parameterless form passes a null platform initializer to the base, so no
        /// platform-specific types are registered through it.
        /// </summary>
        public App() : this(null) { }
        public App(IPlatformInitializer initializer) : base(initializer) { }
        /// <summary>
        /// Being async void, this cannot be awaited, so the awaited navigations below finish after
        /// the caller has moved on.
        /// </summary>
        protected override async void OnInitialized()
        {
            InitializeComponent();

            // The flags are set before any page is navigated to, because pages using Expander,
            // RadioButton, CarouselView or IndicatorView need them enabled.
            Device.SetFlags(new[] {"Expander_Experimental","RadioButton_Experimental", "CarouselView_Experimental", "IndicatorView_Experimental" });
            #region localization
            // On first run no Country is saved, so it defaults to English with an empty
            // CountryCode, and the CultureInfo below is built from that CountryCode.
            if (string.IsNullOrEmpty(Preferences.Get("Country", "")))
            {
                Preferences.Set("CountryCode", "");
                Preferences.Set("Country", "English");
            }
            //ChangeLanguage
            var ci = new CultureInfo(Preferences.Get("CountryCode", ""));
            // The same culture goes to both the resource class and the multilingual plugin, so
            // lookups through either one agree.
            ToolRegister.Resources.AppResources.Culture = ci;
            Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = ci;
            #endregion

            // One handler, even when the phone creates the app again: losing the connection opens the network page on top.
            Connectivity.ConnectivityChanged -= OnConnectivityChanged;
            Connectivity.ConnectivityChanged += OnConnectivityChanged;

            // A missing UserID reads as 0, meaning no user is stored, so the app starts at
            // MainPage, while any saved ID goes to OneTimeLogin instead. The leading slash makes
            // each call an absolute navigation that replaces the whole stack.
            if (Preferences.Get("UserID", 0) == 0)
            {
                await NavigationService.NavigateAsync("/NavigationPage/MainPage");
            }
            else
            {
                await NavigationService.NavigateAsync("/NavigationPage/OneTimeLogin");
            }
        }

        /// <summary>
        /// Only a change to a state without full Internet access reacts, and regaining access does
        /// nothing here. The relative name pushes NetworkConnectivity onto the current stack rather
        /// than resetting it.
        /// </summary>
        static async void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess != NetworkAccess.Internet)
                await ((App)Current).NavigationService.NavigateAsync("NetworkConnectivity");
        }

        /// <summary>
        /// Registered names default to the page class name, which is what strings such as
        /// "MainPage", "OneTimeLogin" and "NetworkConnectivity" in this class resolve to.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<MainPage, MainPageViewModel>();
            containerRegistry.RegisterForNavigation<PrismContentPage1, SignUpPageViewModel>();
            containerRegistry.RegisterForNavigation<DashBoardPage, DashBoardPageViewModel>();
            containerRegistry.RegisterForNavigation<ToolsAndEquipment, ToolsAndEquipmentViewModel>();
            containerRegistry.RegisterForNavigation<Messages, MessagesViewModel>();
            containerRegistry.RegisterForNavigation<DodgyGear, DodgyGearViewModel>();
            containerRegistry.RegisterForNavigation<ToolsDetails, ToolsDetailsViewModel>();
            containerRegistry.RegisterForNavigation<ToolReview, ToolReviewViewModel>();
            containerRegistry.RegisterForNavigation<NetworkConnectivity, NetworkConnectivityViewModel>();
            containerRegistry.RegisterForNavigation<LostDetailsPage, LostDetailsPageViewModel>();
            containerRegistry.RegisterForNavigation<ReceiptImage, ReceiptImageViewModel>();
            containerRegistry.RegisterForNavigation<PaymentPage, PaymentPageViewModel>();
            containerRegistry.RegisterForNavigation<CreatePassword, CreatePasswordViewModel>();
            containerRegistry.RegisterForNavigation<LoginAfterPayment, LoginAfterPaymentViewModel>();
            containerRegistry.RegisterForNavigation<DodgyGearImage, DodgyGearImageViewModel>();
            containerRegistry.RegisterForNavigation<OneTimeLogin, OneTimeLoginViewModel>();
            containerRegistry.RegisterForNavigation<PdfShowPage, PdfShowPageViewModel>();
            containerRegistry.RegisterForNavigation<HomePage, HomePageViewModel>();
            containerRegistry.RegisterForNavigation<ForgetPassword, ForgetPasswordViewModel>();
            containerRegistry.RegisterForNavigation<BottomPage, BottomPageViewModel>();
            containerRegistry.RegisterForNavigation<SubscriptionPage, SubscriptionPageViewModel>();
            containerRegistry.RegisterForNavigation<FeedbackPage, FeedbackPageViewModel>();
            containerRegistry.RegisterForNavigation<VideoPage, VideoPageViewModel>();
            containerRegistry.RegisterForNavigation<ForgetPasswordVeryficationPage, ForgetPasswordVeryficationPageViewModel>();
            // Dialogs are registered for the dialog service rather than for page navigation, so
            // NavigateAsync cannot reach them.
            containerRegistry.RegisterDialog<DialogViewPage, DialogPageViewModel>();
            containerRegistry.RegisterDialog<DeleteDialogPage, DeleteDialogViewModel>();
            containerRegistry.RegisterForNavigation<SettingPage, SettingPageViewModel>();
            containerRegistry.RegisterForNavigation<ConfirmPasswordPage, ConfirmPasswordPageViewModel>();
            containerRegistry.RegisterForNavigation<ActiveDevice, ActiveDeviceViewModel>();
            containerRegistry.RegisterForNavigation<ReferralPage, ReferralPageViewMode>();
            containerRegistry.RegisterForNavigation<MessageSupportPage, MessageSupportPageViewModel>();
            // Registered without a view model, like NavigationPage above.
            containerRegistry.RegisterForNavigation<TabBarPage>();
            containerRegistry.RegisterForNavigation<HelpPage, HelpPageViewModel>();
        }
        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnStart()
        {
            // Starts AppCenter with the per-platform keys in one string and enables analytics and
            // crash reporting.
            AppCenter.Start("android=<android-app-secret>;" + "ios=<ios-app-secret>;",
 typeof(Analytics), typeof(Crashes));

                 // Each refresh overwrites the stored device token with the newest one.
                 CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
                {
                    Settings.DeviceToken = p.Token;
                };
            CrossFirebasePushNotification.Current.OnNotificationReceived += async (s, p) =>
            {
                try
                {
                    // iOS payloads may carry MailID under the aps prefix. The plain key is checked
                    // afterwards on every platform, so when both keys exist the plain value is the
                    // one kept.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        if (p.Data.ContainsKey("aps.MailID"))
                        {
                            var mail = p.Data["aps.MailID"];

                            Preferences.Set("MailID", mail as string);
                        }
                    }
                    if (p.Data.ContainsKey("MailID"))
                    {
                        var mail = p.Data["MailID"];

                        Preferences.Set("MailID", mail as string);
                    }
                    // A payload without "body" throws here and is caught below, so no dialog
                    // appears. The body value is passed as the dialog title, and the fixed text is
                    // the message.
                    var result = await UserDialogs.Instance.ConfirmAsync("The Tool Register notification recived.", p.Data["body"].ToString(), "Open", "Close");
                    if (result)
                    {
                        // Navigation runs on the main thread, and the absolute path resets the
                        // stack to OneTimeLogin.
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await NavigationService.NavigateAsync("/NavigationPage/OneTimeLogin");
                        });
                    }
                }
                catch (Exception dt)
                {
                    System.Console.WriteLine(dt.Message);

                }
            };
            // Opening a notification only records MailID, using the same key order as above, and
            // does not navigate.
            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    if (p.Data.ContainsKey("aps.MailID"))
                    {
                        var mail = p.Data["aps.MailID"];

                        Preferences.Set("MailID", mail as string);
                    }
                }
                if (p.Data.ContainsKey("MailID"))
                {
                    var mail = p.Data["MailID"];

                    Preferences.Set("MailID", mail as string);
                }
            };

        }
    }
}
