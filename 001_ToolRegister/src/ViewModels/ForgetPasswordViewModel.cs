/*
 * First step of password recovery: the user enters a user name or email, and the page either asks
 * the server to send a verification code or goes straight to ForgetPasswordVeryficationPage for a
 * user who already has one. Both routes pass the entry on as Username only when it contains no @,
 * and use Message to tell the next page which route was taken: "0" after a code was requested, "1"
 * otherwise. The UserName getter also updates IsMessage, so the blank-input flag follows each read
 * of the name.
 */
using Acr.UserDialogs;
using Plugin.Multilingual;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using ToolRegister.Helpers;
using ToolRegister.Resources;
using ToolRegister.ServiceConfiguration;
using Xamarin.Forms;
namespace ToolRegister.ViewModels
{
    public class ForgetPasswordViewModel : ViewModelBase
    {
        IPageDialogService _pageDialogService;
        private bool _IsUserNameRequired;
        private bool _ischeckUser;
        private bool _resetPassLabel;
        public bool IsUserNameRequired
        {
            get { return _IsUserNameRequired; }
            set { SetProperty(ref _IsUserNameRequired, value); }
        }
        public bool IsCheckUserName
        {
            get { return _ischeckUser; }
            set { SetProperty(ref _ischeckUser, value); }
        }
        public bool ResetPassLabel
        {
            get { return _resetPassLabel; }
            set { SetProperty(ref _resetPassLabel, value); }
        }
        private bool _IsBtnEnabled;
        public bool IsBtnEnabled
        {
            get { return _IsBtnEnabled; }
            set { SetProperty(ref _IsBtnEnabled, value); }
        }
        private bool _IsMessage;
        public bool IsMessage
        {
            get { return _IsMessage; }
            set { SetProperty(ref _IsMessage, value); }
        }
        private string _userName;
        /// <summary>
        /// Reads the key UserName with a capital N, while this class sends Username onward.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {

            if (parameters.Count != 0)
            {
                UserName = parameters["UserName"] as string;
            }
        }
        public string UserName
        {
            get
            {
                if (_userName != null)
                {
                   // Empty or whitespace-only text sets the flag and other text clears it; a null
                   // name leaves it unchanged.
                   IsMessage = string.IsNullOrEmpty(_userName.Trim());
                }
                return _userName;

            }
            set
            {
                SetProperty(ref _userName, value);
            }
        }
        /// <summary>
        /// Skips the server call entirely; for an input containing @ no Username parameter is sent,
        /// while a plain name is passed on untrimmed.
        /// </summary>
        public DelegateCommand VerificationcodeLabelCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    try
                    {     var navigationParams = new NavigationParameters { };
                        if (UserName != null && !UserName.Contains("@"))
                        {
                            navigationParams.Add("Username", UserName );
                        }
                        navigationParams.Add("Message", "1");
                        await PageNavigation.NavigateAsync($"ForgetPasswordVeryficationPage", navigationParams);
                    }
                    catch (Exception exp)
                    {
                    }
                });
            }
        }
        public DelegateCommand<string> AccessNextCommand
        {
            get
            {
                // The string argument is ignored; the command only goes back one page.
                return new DelegateCommand<string>(async x =>
                {
                    try
                    {
                        await PageNavigation.GoBackAsync();
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(e.Message);
                    }

                });
            }
        }
        public DelegateCommand VerificationCodeButtonCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    try
                    {
                        UserDialogs.Instance.ShowLoading(null, null);
                        // The null-conditional Trim treats null, empty and whitespace-only input
                        // alike as missing, but the untrimmed UserName is what is sent to
                        // Forgotpassword.
                        if (!string.IsNullOrEmpty(UserName?.Trim()))
                        {
                            var result = await ApiCall.Forgotpassword(UserName);
                            if (result.ErrorCode == 0)
                            {
                                var navigationParams = new NavigationParameters { };
                                if (!UserName.Contains("@"))
                                {
                                    navigationParams.Add("Username", UserName);
                                }
                                navigationParams.Add("Message", "0");
                                await PageNavigation.NavigateAsync($"ForgetPasswordVeryficationPage", navigationParams);
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                // Any non-zero ErrorCode shows the same fixed message instead of
                                // the server's text.
                                UserDialogs.Instance.Alert(AppResources.PleasecheckyourUsernameEmail, AppResources.Alert, AppResources.OK);

                            }

                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            UserDialogs.Instance.Alert(AppResources.UsernameEmailisrequired, AppResources.Alert, AppResources.OK);
                        }

                    }
                    catch (Exception exp)
                    {

                    }
                    finally
                    {
                        // Also runs after a successful navigation and after the alerts, so each
                        // path ends with the loading dialog closed.
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }
        public ForgetPasswordViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
                : base(navigationService, pageDialogService, dialogService)
        {


        }
    }
}
