/*
 * Second step of password recovery: takes the user name and a verification code, checks them with
 * ApiCall.ForgotpasswordTokenApi and, on success, moves to CreatePassword with both values.
 * OnNavigatedTo fills in the user name from the previous page and uses its Message parameter to
 * decide whether the validation message is shown. ResetButtonCommand then validates the inputs in
 * order before calling the server.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using ToolRegister.Helpers;
using ToolRegister.Resources;

namespace ToolRegister.ViewModels
{
    public class ForgetPasswordVeryficationPageViewModel : ViewModelBase
    {
        IPageDialogService _pageDialogService;
        private string _userName;
        public string VeriNavCode { get; set; }
        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }
        bool isValidationVisible;
        public bool IsValidationVisible
        {
            get { return isValidationVisible; }
            set { SetProperty(ref isValidationVisible, value); }
        }
        private string _verificationcode;
        public string Verificationcode
        {
            get { return _verificationcode; }
            set { SetProperty(ref _verificationcode, value); }
        }
        public ForgetPasswordVeryficationPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
              : base(navigationService, pageDialogService, dialogService)
        {

        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.Count != 0)
            {
                // ForgetPasswordViewModel leaves Username out when the entry contains an @, so
                // this field can arrive without a value and must then be typed here.
                UserName = parameters["Username"] as string;
                var result = parameters["Message"] as string;
                // Message is "1" when the user came through the link for an existing code and "0"
                // after a new code was requested; only "1" hides the validation message, and any
                // other value shows it.
                if (result == "1")
                {
                    IsValidationVisible = false;
                }
                else
                {
                    IsValidationVisible = true;
                }
            }
        }
        public DelegateCommand ResetButtonCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    try
                    {
                        // Checks run in order, user name first, so at most one alert appears per
                        // tap.
                        if (string.IsNullOrWhiteSpace(UserName))
                        {
                            await UserDialogs.Instance.AlertAsync(AppResources.Please_Enter_User_Name, AppResources.Error, AppResources.OK, null);
                        }
                        else if (string.IsNullOrWhiteSpace(Verificationcode))
                        {
                            await UserDialogs.Instance.AlertAsync(AppResources.Please_Enter_VCode, AppResources.Error, AppResources.OK, null);
                        }
                        else
                        {
                            UserDialogs.Instance.ShowLoading(null, null);
                            if (!string.IsNullOrWhiteSpace(UserName))
                            {
                                // The trimmed name is written back to the bound property, so the
                                // field shows it trimmed and the same value goes to the server and
                                // to CreatePassword.
                                UserName = UserName.Trim();
                                if (!string.IsNullOrEmpty(UserName))
                                {
                                    if (Verificationcode != null)
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        var result = await ApiCall.ForgotpasswordTokenApi(UserName, Verificationcode);
                                        if (result.ErrorCode == 0)
                                        {
                                            VeriNavCode = UserName;
                                            var model = UserName;
                                            // CreatePassword receives the trimmed user name under
                                            // the key model and the code, as typed, under
                                            // verifyCode; these key names must match what that
                                            // page reads.
                                            NavigationParameters parme = new NavigationParameters
                                            {
                                                { "model", model },
                                                { "verifyCode", Verificationcode }
                                            };
                                            await PageNavigation.NavigateAsync("CreatePassword", parme);
                                        }
                                        else
                                        {
                                            UserDialogs.Instance.HideLoading();
                                            // A rejected code keeps the user on this page and
                                            // shows the server's ErrorMessage.
                                            await UserDialogs.Instance.AlertAsync(result.ErrorMessage, AppResources.Error, AppResources.OK, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        Console.WriteLine(exp);
                    }
                    finally
                    {
                        // Runs on every path, including after navigation, so this command leaves
                        // no loading dialog open.
                        UserDialogs.Instance.HideLoading();
                    }

                });
            }
        }
    }
}
