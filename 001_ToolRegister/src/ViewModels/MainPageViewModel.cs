/*
 * Backs the login page: it holds the username and password, remembers them between launches, and
 * signs the user in. The constructor fills in the username from Preferences when RemenberMe is on,
 * gives precedence to a pair stored under ChangePassWord and ChangeUserName, and then starts
 * LoadStoredPassword. That method moves a password kept in Preferences into SecureStorage and
 * loads PassWord from there. ExecuteLoginCommand sends the credentials through LoginService. On
 * success it saves them, then either opens the home page and registers the device token or, when
 * the password has not yet been changed, sends the user to CreatePassword. The other commands
 * toggle password visibility, change the language, and open sign-up, the terms page or
 * forgot-password.
 */
using System;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.Popups;
using ToolRegister.Resources;
using ToolRegister.ServiceConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        #region Private Variable

        private LoginService loginService;
        private readonly IPageDialogService _pageDialogService;
        private bool _displayPopUp;
        private string _Language;
        private string _UserName;
        private string _PassWord;
        private DelegateCommand<string> _SignUpCommand;
        private DelegateCommand _LoginCommand;
        private DelegateCommand _forgotCommand;
        private DelegateCommand _EyeCommand;
        private DelegateCommand _LanguageCommand; 
        /// <summary>
        /// Starts true, so the password entry is masked until the eye command runs.
        /// </summary>
        private bool isPassword = true;
        private string _LanguageIcon = "\uF8B0";
        /// <summary>
        /// ExecuteEyeCommand compares eyeOnOff with this starting value to decide which way to
        /// toggle, so the two values must stay in step.
        /// </summary>
        private string eyeOnOff = "\uF070";

        #endregion

        #region Public Property
        /// <summary>
        /// Kept directly in Preferences with a default of true, so it has no backing field. Setting
        /// it also saves the current username to Preferences and the password to SecureStorage,
        /// whatever the new value is; an empty password removes the stored one.
        /// </summary>
        public bool RemenberMe
        {
            get => Preferences.Get(nameof(RemenberMe), true);
            set
            {
                Preferences.Set(nameof(RemenberMe), value);
                Preferences.Set(nameof(UserName),_UserName);
                StorePassword(_PassWord);
                RaisePropertyChanged();
            }
        }
        public bool IsPassword
        {
            get => isPassword;
            set => SetProperty(ref isPassword, value);
        }

        public bool DisplayPopUp
        {
            get => _displayPopUp;
            set => SetProperty(ref _displayPopUp, value);
        }
        /// <summary>
        /// Country
        /// </summary>
        public string Language
        {
            // The getter reads the "Country" preference, with an empty default, and not _Language.
            // The setter only updates _Language and raises change notification, so the displayed
            // value follows the preference.
            get => Preferences.Get("Country", "");
            set => SetProperty(ref _Language, value);
        }

        public string LanguageIcon
        {
            get => _LanguageIcon;
            set => SetProperty(ref _LanguageIcon, value);
        }
        public string EyeOnOff
        {
            get => eyeOnOff;
            set => SetProperty(ref eyeOnOff, value);
        }
        public string UserName
        {
            get => _UserName;
            set => SetProperty(ref _UserName, value);
        }
        public string PassWord
        {
            get => _PassWord;
            set => SetProperty(ref _PassWord, value);
        }
        #endregion

        #region Constructor

        public MainPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
            : base(navigationService, pageDialogService, dialogService)
        {
            _pageDialogService = pageDialogService;
            loginService = new LoginService();
            // Read once into a local, so the same value controls both the username prefill and
            // LoadStoredPassword.
            bool rememberMe = RemenberMe;
            if(rememberMe)
            {
                _UserName = Preferences.Get(nameof(UserName), "");
            }
            // Blocks on SecureStorage during construction. A non-empty value under ChangePassWord
            // replaces both username and password with the saved pair and is then removed, so it
            // is used only once. Backing fields are set directly, so no change notification fires
            // here.
            string changedPassword = SecureStorage.GetAsync("ChangePassWord").GetAwaiter().GetResult();
            if(!string.IsNullOrEmpty(changedPassword))
            {
                _UserName = Preferences.Get("ChangeUserName", "");
                _PassWord = changedPassword;
                SecureStorage.Remove("ChangePassWord");
            }
            // Not awaited: the constructor returns before the stored password is read. The
            // password is later set through the PassWord property, so the view picks it up when it
            // arrives.
            LoadStoredPassword(rememberMe);
        }

        /// <summary>
        /// The first step moves a password held in Preferences into SecureStorage whatever
        /// rememberMe is. The read step runs only when rememberMe is true. A password already in
        /// _PassWord, such as one from ChangePassWord, is kept. Example: rememberMe true, _PassWord
        /// empty and "abc" in SecureStorage gives PassWord "abc". An exception from SecureStorage
        /// ends the method quietly.
        /// </summary>
        private async void LoadStoredPassword(bool rememberMe)
        {
            try
            {
                string legacy = Preferences.Get(nameof(PassWord), "");
                if (!string.IsNullOrEmpty(legacy))
                {
                    await SecureStorage.SetAsync(nameof(PassWord), legacy);
                    Preferences.Remove(nameof(PassWord));
                }
                if (!rememberMe)
                    return;
                string stored = await SecureStorage.GetAsync(nameof(PassWord));
                if (string.IsNullOrEmpty(_PassWord) && !string.IsNullOrEmpty(stored))
                    PassWord = stored;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A null or empty password removes the stored entry rather than saving an empty string.
        /// Callers do not await this, so the write can finish after the caller has moved on.
        /// </summary>
        private async void StorePassword(string password)
        {
            try
            {
                if (string.IsNullOrEmpty(password))
                    SecureStorage.Remove(nameof(PassWord));
                else
                    await SecureStorage.SetAsync(nameof(PassWord), password);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Built on first read and cached in _SignUpCommand, so every later read returns the same
        /// instance.
        /// </summary>
        public DelegateCommand<string> SignUpCommand => _SignUpCommand ?? (_SignUpCommand = new DelegateCommand<string>(ExecuteSignUpCommand));
        private async void ExecuteSignUpCommand(string name)
        {
            // The command parameter picks the action: "signup" goes to PrismContentPage1, and any
            // other value opens the terms page in the browser.
            if (name == "signup")
            {
                await PageNavigation.NavigateAsync("PrismContentPage1");
            }
            else
            {
                await Browser.OpenAsync("https://terms.example/terms-conditions/");
            }
        }

        public DelegateCommand LoginCommand =>
        _LoginCommand ?? (_LoginCommand = new DelegateCommand(ExecuteLoginCommand));

        public DelegateCommand ForgotCommand => _forgotCommand ?? (_forgotCommand = new DelegateCommand(ExceuteForgotCommand));


        private async void ExceuteForgotCommand()
        {
            // The overlay stays up during navigation, and the current UserName is passed under the
            // key "UserName".
            UserDialogs.Instance.ShowLoading(AppResources.RedirectingForgetPassword);
            await PageNavigation.NavigateAsync("ForgetPassword", ("UserName", UserName));
            UserDialogs.Instance.HideLoading();
        }

        public DelegateCommand EyeCommand => _EyeCommand ?? (_EyeCommand = new DelegateCommand(ExecuteEyeCommand));
        public DelegateCommand LanguageCommand => _LanguageCommand ?? (_LanguageCommand = new DelegateCommand(async () =>
        {
            // The popup's callback navigates with an absolute path, which in Prism resets the
            // navigation stack, so a fresh MainPage and view model are built.
            await PopupNavigation.Instance.PushAsync(new ChangeLanguage(async () =>
            {
                await PageNavigation.NavigateAsync("/NavigationPage/MainPage");
            }));

        }));

        void ExecuteEyeCommand()
        {
            // Switches between the two glyph strings and flips IsPassword with them. Any value
            // other than the starting glyph counts as visible, so the next press masks the text
            // again.
            if (EyeOnOff == "\uF070")
            {
                EyeOnOff = "\uF06E";
                IsPassword = false;
            }
            else
            {
                EyeOnOff = "\uF070";
                IsPassword = true;
            }
        }
        /// <summary>
        /// Checks the input, logs in, and routes the user by the response. Every path ends in the
        /// finally block, which hides the loading overlay even when an earlier branch has already
        /// hidden it.
        /// </summary>
        private async void ExecuteLoginCommand()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                // An empty username or password shows an alert, and the login service is not
                // called.
                if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(PassWord))
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(AppResources.UsernamePasswordmandatory, AppResources.Alert, AppResources.OK);
                }
                else
                {
                    AccountModelReq obj = new AccountModelReq
                    {
                        AppName = Helpers.Common.AppNames.ToolRegister,
                        Username = UserName,
                        Password = PassWord,
                        Platform=Device.RuntimePlatform
                    };
                    var loginRes = await loginService.UserLoginAsync(obj); 
                    // ErrorCode 0 means the login succeeded; any other code shows the server's
                    // ErrorMessage under a Failed title.
                    if (loginRes.ErrorCode == 0)
                    {
                        // Credentials are saved after every successful login, whether or not
                        // RemenberMe is set.
                        Preferences.Set(nameof(UserName), _UserName);
                        StorePassword(_PassWord);
                        Preferences.Set(nameof(Settings.Name), loginRes.Data.FullName);
                        // When IsPasswordChanged is false, the else branch sends the username to
                        // CreatePassword and stores neither UserID nor TotalTools.
                        if (loginRes.Data.IsPasswordChanged)
                        {
                            Preferences.Set("UserID", loginRes.Data.User_Idx);
                            Preferences.Set("TotalTools", loginRes.Data.TotalTools);
                            // Navigation to the dashboard happens before the device token is sent,
                            // so any token failure alert appears over the home page.
                            await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/HomePage");
                            // AppVersion uses VersionString on Android and BuildString on other
                            // platforms.
                            var obj2 = new LogOutModel()
                            {
                                IsCommonPassword = loginRes.Data.IsCommonPassword,
                                DeviceToken = Settings.DeviceToken,
                                DeviceOS = Device.RuntimePlatform,
                                UserID = Settings.UserID,
                                SerialNo = Preferences.Get(nameof(Helpers.Settings.Androidserial), ""),
                                IsOnProduction = false,
                                AppName = Helpers.Common.AppNames.ToolRegister,
                                AppVersion = Device.RuntimePlatform == Device.Android ?  AppInfo.VersionString : AppInfo.BuildString,
                                PhoneModel = DeviceInfo.Model,
                                PhoneName = DeviceInfo.Name,
                                Manufacturer = DeviceInfo.Manufacturer,
                                VersionString = DeviceInfo.VersionString,
                                Idiom=DeviceInfo.Idiom.ToString()
                            };
                            // A non-zero ErrorCode only shows an alert, and the user stays on the
                            // home page. On success the returned id is saved under "TokenIDx".
                            WebServiceResult<int> z = await ApiCall.SaveTokenToServer(obj2);
                            if (z.ErrorCode != 0)
                            {
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(AppResources.Deviceisnotregister, AppResources.Failed, AppResources.OK);
                            }
                            else
                            {
                                Preferences.Set("TokenIDx", z.Data);
                            }
                        }
                        else
                        {
                            await PageNavigation.NavigateAsync("CreatePassword", ("model", UserName));
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(loginRes.ErrorMessage, AppResources.Failed, AppResources.OK);
                    }
                }
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync(AppResources.Somethingwentwrong, AppResources.Alert, AppResources.OK);
            } finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion
        #region Navigation Overloading
        /// <summary>
        /// When any parameters are passed, the "Username" value replaces the filled-in username
        /// through the property so the entry updates. The password stays as it was loaded.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.Count != 0)
            {
                UserName = parameters["Username"] as string;
            }
        }
        #endregion
    }
}
