/*
 * A Prism view model for a login screen that signs a user in with a user name and password and can
 * keep the password in secure storage. The user name arrives as a navigation parameter. The
 * password is prefilled at construction when the remember-me preference is on. LoginCommand checks
 * both fields, stores the password and calls the login service. On receiving an access token it
 * moves to the home page, registers the device with the server and saves the returned id in
 * preferences, with a loading indicator hidden again in the finally block.
 */
using System;
using Acr.UserDialogs;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.Resources;
using ToolRegister.ServiceConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;

namespace ToolRegister.ViewModels
{
    public class LoginAfterPaymentViewModel : ViewModelBase
    {
        IPageDialogService _pageDialogService;

        public LoginAfterPaymentViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
            : base(navigationService, pageDialogService, dialogService)
        {
            _pageDialogService = pageDialogService;
            loginService = new LoginService();
            // The remember-me flag lives in Preferences, so it can be true on first construction,
            // and the stored password is then read synchronously by blocking on the async call.
            if (RemenberMePass)
            {
                _PassWord = SecureStorage.GetAsync("PassWord").GetAwaiter().GetResult();
            }
        }
        string _UserName;
        public string UserName
        {
            get
            {
                return _UserName;
            }
            set {
                SetProperty(ref _UserName, value);
            }
        }
        /// <summary>
        /// Backed by Preferences rather than a field, so the choice persists across app launches;
        /// the setter also syncs secure storage, removing the password when it is null or empty and
        /// otherwise starting a write of it.
        /// </summary>
        public bool RemenberMePass
        {
            get => Preferences.Get("RemenberMePass", false);
            set
            {
                Preferences.Set("RemenberMePass", value);
                if (string.IsNullOrEmpty(_PassWord))
                    SecureStorage.Remove("PassWord");
                else
                    SecureStorage.SetAsync("PassWord", _PassWord);
                // Raised by hand because the setter writes to Preferences instead of going through
                // SetProperty.
                RaisePropertyChanged("RemenberMePass");
            }
        }
        private string _PassWord;
        public string PassWord
        {
            get => _PassWord;
            set => SetProperty(ref _PassWord, value);
        }
        LoginService loginService;
        public DelegateCommand LoginCommand =>
             new DelegateCommand(async () =>
             {
                 try
                 {
                     UserDialogs.Instance.ShowLoading(null);
                 

                     try
                     {
                         // A missing user name or password stops the command before anything is
                         // stored or sent, after hiding the loader so the alert is visible.
                         if ( string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(PassWord))
                         { UserDialogs.Instance.HideLoading(); await UserDialogs.Instance.AlertAsync(AppResources.Passwordismandator, AppResources.Alert, AppResources.OK); return; }

                         // The password is written here whether or not remember-me is on.
                         await SecureStorage.SetAsync("PassWord", _PassWord);
                         AccountModelReq accountModel = new AccountModelReq()
                         {
                             AppName = Helpers.Common.AppNames.ToolRegister,
                             Username = UserName,
                             Password = PassWord,
                             Platform = Device.RuntimePlatform,

                         };

                         WebServiceResult<clsAccessToken> result = await loginService.UserLoginAsync(accountModel);
                         // Success is decided only by the presence of an access token in the
                         // response data.
                         if (result.Data.access_token != null)
                         {
                             // The leading slash makes this an absolute Prism navigation that
                             // resets the stack, and it happens before the device registration
                             // below, so that call finishes after the page has already changed.
                             await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/HomePage");
                             var saveToken = new LogOutModel()
                             {
                                 DeviceToken = Settings.DeviceToken,
                                 DeviceOS = Device.RuntimePlatform,
                                 UserID = Settings.UserID,
                                 SerialNo = Preferences.Get("Androidserial",""),
                                 IsOnProduction = false,
                                 AppName = Helpers.Common.AppNames.ToolRegister,
                                 AppVersion = AppInfo.VersionString,
                             };

                            // On iOS the reported app version is the build string instead of the
                            // version string.
                            if (Device.RuntimePlatform == "iOS")
                            {
                                saveToken.AppVersion = AppInfo.BuildString;
                            }

                             var TokenSaveToServer = await ApiCall.SaveTokenToServer(saveToken);

                             if (result != null)
                             {
                                 // A returned id of 0 means the device was not registered; any
                                 // other value is kept under "TokenIDx" for later use.
                                 if (TokenSaveToServer.Data == 0)
                                 {
                                     UserDialogs.Instance.HideLoading();
                                     await UserDialogs.Instance.AlertAsync(AppResources.Deviceisnotregister, AppResources.Failed, AppResources.OK);
                                     return;

                                 }
                                 else
                                 {
                                     UserDialogs.Instance.HideLoading();
                                     Preferences.Set("TokenIDx", TokenSaveToServer.Data);
                                     return;
                                 }
                             }
                         }
                         else
                         {
                             UserDialogs.Instance.HideLoading();
                             await UserDialogs.Instance.AlertAsync(AppResources.PleaseentervalidUsernameandPassword, AppResources.Failed, AppResources.OK);
                         }
                         return;
                     }
                     catch (Exception ex)
                     {
                         // Any exception from validation, storage, login, navigation or
                         // registration ends here with a generic alert.
                         UserDialogs.Instance.HideLoading();
                         await UserDialogs.Instance.AlertAsync(AppResources.Somethingwentwrong, AppResources.Alert, AppResources.OK);
                         return;
                     }
                 }
                 catch (Exception ex)
                 {
                     return;
                 }
                 finally
                 {
                     UserDialogs.Instance.HideLoading();
                 }
             });

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The "as" cast gives null when the parameter is not a string, which LoginCommand then
            // treats as a missing user name.
            UserName = ((IParameters)parameters)["UserName"] as string;
        }

    }

   
}
