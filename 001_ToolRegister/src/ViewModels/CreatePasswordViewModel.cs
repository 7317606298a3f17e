/*
 * Holds the state for setting a new password after navigation supplies a user name and,
 * optionally, a verification code. As on the change-password page, the Password and
 * ConfirmPassWord getters do the validation. Reading them grades strength with two regex rules,
 * sets the visibility flags and writes the mismatch message. CreatePasswordCommand rejects blank
 * or weak input and checks that the two entries match. It then sends a PasswordResetModel to one
 * of two ApiCall endpoints, chosen by whether a verification code is present. On success it stores
 * the user name and password on the device and navigates to /MainPage; on failure it shows the
 * server's error message.
 */
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Prism.Commands;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Acr.UserDialogs;
using ToolRegister.Model;
using ToolRegister.ServiceConfiguration;
using ToolRegister.Helpers;
using Xamarin.Forms;
using ToolRegister.Resources;
using Prism.Services;

namespace ToolRegister.ViewModels
{
    public class CreatePasswordViewModel : ViewModelBase
    {
        private IPageDialogService _pageDialogService;

        /// <summary>
        /// Both values are filled from navigation parameters in OnNavigatedTo. Whether VeriNavCode
        /// is null decides which reset endpoint CreatePasswordCommand calls.
        /// </summary>
        public string UserName { get; set; }
        public string VeriNavCode { get; set; }
        private void ExecuteEyeCommand()
        {

        }
        LoginService loginService;
        /// <summary>
        /// Starts masked; EyeCommand flips it in step with EyeOnOff.
        /// </summary>
        private bool isPassword = true;
        public bool IsPassword
        {
            get { return isPassword; }
            set
            {
                SetProperty(ref isPassword, value);
            }
        }
        private bool isConfPassword = true;
        public bool IsConfPassword
        {
            get { return isConfPassword; }
            set
            {
                SetProperty(ref isConfPassword, value);
            }
        }
        /// <summary>
        /// Stays 0 until the Password getter grades a non-blank value, which sets it to 30. A blank
        /// value sets it back to 0.
        /// </summary>
        private GridLength rowHeight = 0;
        public GridLength RowHeight
        {
            get { return rowHeight; }
            set
            {
                SetProperty(ref rowHeight, value);
            }
        }
        /// <summary>
        /// Message for the confirmation row. It is set to the mismatch text by the getters and to
        /// the weak-password text by CreatePasswordCommand.
        /// </summary>
        private string errorText = null;
        public string ErrorText
        {
            get
            {
                return errorText;
            }
            set
            {
                SetProperty(ref errorText, value);
            }
        }

        /// <summary>
        /// Starts on the first of the two literal values that EyeCommand compares against;
        /// ConfEyeOnOff uses the same pair.
        /// </summary>
        private string eyeOnOff = "\uF070";
        public string EyeOnOff
        {
            get { return eyeOnOff; }
            set
            {
                SetProperty(ref eyeOnOff, value);
            }
        }

        private string confEyeOnOff = "\uF070";
        public string ConfEyeOnOff
        {
            get { return confEyeOnOff; }
            set
            {
                SetProperty(ref confEyeOnOff, value);
            }
        }

        /// <summary>
        /// Set by the Password getter: true while the new password has non-blank text.
        /// </summary>
        private bool _IsEyeOnOff = false;

        public bool IsEyeOnOff
        {
            get
            {
                return _IsEyeOnOff;
            }

            set
            {
                SetProperty(ref _IsEyeOnOff, value);
            }
        }

        /// <summary>
        /// Set by the ConfirmPassWord getter: true while either the new or the confirmation value
        /// is non-blank.
        /// </summary>
        private bool _IsConfEyeOnOff = false;

        public bool IsConfEyeOnOff
        {
            get
            {
                return _IsConfEyeOnOff;
            }

            set
            {
                SetProperty(ref _IsConfEyeOnOff, value);
            }
        } 

        /// <summary>
        /// Each read builds a new DelegateCommand. The branch depends only on whether EyeOnOff
        /// equals its initial value, so any other value leads to masking on the next tap.
        /// </summary>
        public DelegateCommand EyeCommand => new DelegateCommand(() =>
           {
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
           );
        /// <summary>
        /// Same toggle as EyeCommand, applied to the confirmation field's glyph and masking flag.
        /// </summary>
        public DelegateCommand ConfEyeCommand => new DelegateCommand(() =>
        {
            if (ConfEyeOnOff == "\uF070")
            {
                ConfEyeOnOff = "\uF06E";
                IsConfPassword = false;
            }
            else
            {
                ConfEyeOnOff = "\uF070";
                IsConfPassword = true;
            }
        }
        );

        /// <summary>
        /// Set only by the Password getter: green and a count of 1 for an accepted password, red
        /// and 0.33 for a weak one.
        /// </summary>
        private Color progressColor;
        public Color ProgressColor
        {
            get
            {
                return progressColor;
            }
            set
            {
                SetProperty(ref progressColor, value);
            }
        }

        private double progressCount;
        public double ProgressCount
        {
            get
            {
                return progressCount;
            }
            set
            {
                SetProperty(ref progressCount, value);
            }
        }
        private bool isValidationPassVisible;
        public bool IsValidationPassVisible
        {
            get { return isValidationPassVisible; }
            set
            {
                SetProperty(ref isValidationPassVisible, value);
            }
        }
        /// <summary>
        /// Empty until the Password getter grades a non-blank value. CreatePasswordCommand compares
        /// it with the Weak resource string to refuse the password.
        /// </summary>
        private string validationText = string.Empty;
        public string ValidationText
        {
            get { return validationText; }
            set
            {
                SetProperty(ref validationText, value);
            }
        }

        private string _Oldpassword = null;
        public string OldPassword
        {
            // Reading a non-blank value clears IsOldValidationVisible; blank or null input leaves
            // it as it is.
            get
            {
                if (!string.IsNullOrWhiteSpace(_Oldpassword?.Trim()))
                {
                    IsOldValidationVisible = false;
                }
                return _Oldpassword;
            }

            set
            {
                SetProperty(ref _Oldpassword, value);
            }
        }
        /// <summary>
        /// Shared by both password getters and by CreatePasswordCommand, so the last one to run
        /// decides whether ErrorText is shown.
        /// </summary>
        private bool isValidationVisible;
        public bool IsValidationVisible
        {
            get { return isValidationVisible; }
            set
            {
                SetProperty(ref isValidationVisible, value);
            }
        }
        private bool isOldValidationVisible;
        public bool IsOldValidationVisible
        {
            get { return isOldValidationVisible; }
            set
            {
                SetProperty(ref isOldValidationVisible, value);
            }
        }

        /// <summary>
        /// Cleared by the Password getter whenever the new password has non-blank text.
        /// </summary>
        private bool isNewValidationVisible;
        public bool IsNewValidationVisible
        {
            get { return isNewValidationVisible; }
            set
            {
                SetProperty(ref isNewValidationVisible, value);
            }
        }
        private string password = null;
        public string Password
        {
            get
            {
                if (!string.IsNullOrEmpty(password?.Trim()))
                {
                    if (!string.IsNullOrEmpty(ConfirmPassWord?.Trim()))
                    {
                        if (string.IsNullOrEmpty(password?.Trim()) != string.IsNullOrEmpty(ConfirmPassWord?.Trim()))
                        {
                            IsValidationVisible = true;
                            ErrorText = AppResources.Confirmpasswordsame;
                        }
                    }
                }
                // Reading the value grades it. Non-blank text sets IsEyeOnOff, shows the strength
                // label and sizes the row. Blank text hides the label and the mismatch error and
                // collapses the row to 0.
                if (!string.IsNullOrEmpty(password?.Trim()))
                {
                    IsNewValidationVisible = false;

                    IsEyeOnOff = true;

                    // Same rules as the change-password page: "abcdefG1" passes the first pattern,
                    // "abcdef1!" passes the second, and "abcdefgh" fails both and is graded Weak.
                    var strongRegex = new Regex(@"^(?=.*[a-z])(?=.*[A-Z])(?=.*[0-9])(?=.{8,})");
                    var mediumRegex = new Regex(@"^(?=.*[a-z])(?=.*[0-9])(?=.*[!@#$%^&*])(?=.{8,})");

                    if (strongRegex.IsMatch(password) || mediumRegex.IsMatch(password))
                    {
                        ValidationText = AppResources.Strong;
                        IsValidationPassVisible = true;
                        ProgressColor = Color.Green;
                        ProgressCount = 1;
                        RowHeight = 30;

                    }
                    else
                    {
                        ValidationText = AppResources.Weak;
                        IsValidationPassVisible = true;
                        ProgressColor = Color.Red;
                        ProgressCount = 0.33;
                        RowHeight = 30;
                    }
                }
                else
                {
                    IsValidationPassVisible = false;
                    IsValidationVisible = false;
                    RowHeight = 0;
                    IsEyeOnOff = false;
                }

                return password;
            }
            set
            {
                SetProperty(ref password, value);
            }
        }

        private string confirmPassWord = null;
        public string ConfirmPassWord
        {
            get
            {
                // The check runs when either value is non-blank, and it compares raw strings. A
                // null confirmation against a typed password therefore shows the mismatch error;
                // when both values are blank, the error and IsConfEyeOnOff are cleared.
                if (!string.IsNullOrEmpty(confirmPassWord?.Trim()) || !string.IsNullOrEmpty(password?.Trim()))
                {
                    IsConfEyeOnOff = true;
                    if (confirmPassWord != password)
                    {
                        IsValidationVisible = true;
                        ErrorText = AppResources.Confirmpasswordsame;
                    }
                    else
                    {
                        IsValidationVisible = false;
                    }
                }
                else
                {
                    IsConfEyeOnOff = false;
                    IsValidationVisible = false;
                }

                return confirmPassWord;
            }
            set
            {
                SetProperty(ref confirmPassWord, value);
            }
        }

        /// <summary>
        /// Sets the page title; the dialog services go to the base constructor, and the page dialog
        /// service is also kept in a field.
        /// </summary>
        public CreatePasswordViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
            : base(navigationService, pageDialogService, dialogService)
        {
            Title = AppResources.Createnewpassword;
            _pageDialogService = pageDialogService;
            loginService = new LoginService();
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The "as" casts give null for a non-string value. A null VeriNavCode makes
            // CreatePasswordCommand use the reset endpoint that takes no code.
            UserName = parameters["model"] as string;
            VeriNavCode = parameters["verifyCode"] as string;
        }

        /// <summary>
        /// Exceptions are caught and discarded. The finally block calls HideLoading on every path,
        /// including the early return before ShowLoading.
        /// </summary>
        public DelegateCommand CreatePasswordCommand => new DelegateCommand(async () =>
        {
            try
            {
                // Reading Password runs its getter first, so ValidationText is current when it is
                // compared with Weak. For example, "abcdefgh" is graded Weak and stops here, while
                // "Abcdefg1" continues to the match check.
                if (string.IsNullOrWhiteSpace(Password) || ValidationText == AppResources.Weak)
                {
                    IsValidationVisible = true;
                    ErrorText = AppResources.YourPasswordIsWeakPleaseEnterStrongPassword;
                    return;
                }
                UserDialogs.Instance.ShowLoading();
                // The two entries must be equal exactly, with no trimming. A mismatch shows
                // ConfirmpasswordnotmatchedPleaseretry, and the server is not called.
                if (Password == ConfirmPassWord || ConfirmPassWord == Password)
                {
                    var data = new PasswordResetModel
                    {
                        UserName = UserName,
                        NewPassword = Password
                    };
                    WebServiceResult<bool> result;
                    // With a verification code, the request carries the code and goes to
                    // ResetToolUserPasswordApi. Without one, it goes to ResetToolUserPassword.
                    // Both paths treat ErrorCode 0 as success.
                    if (VeriNavCode != null)
                    {
                        data.NewPassword = Password;
                        data.VerificationCode = VeriNavCode;
                        result = await ApiCall.ResetToolUserPasswordApi(data);
                        if (result.ErrorCode == 0)
                        {
                            // These are the same preference and secure-storage keys the
                            // change-password page writes. The absolute "/MainPage" URI resets the
                            // navigation stack.
                            Preferences.Set("ChangeUserName", UserName);
                            await SecureStorage.SetAsync("ChangePassWord", Password);
                            await PageNavigation.NavigateAsync("/MainPage");
                        }
                        else
                        {
                            // The loading indicator is dismissed before the server's error message
                            // appears; the finally block hides it again.
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(result.ErrorMessage, AppResources.Alert, AppResources.OK);
                        }
                    }
                    else
                    {
                        var json = await ApiCall.ResetToolUserPassword(data);
                        if (json.ErrorCode == 0)
                        {
                            Preferences.Set("ChangeUserName", UserName);
                            await SecureStorage.SetAsync("ChangePassWord", Password);
                            await PageNavigation.NavigateAsync("/MainPage");
                        }
                        else
                        {
                            // The loading indicator is dismissed before the server's error message
                            // appears, as on the verification-code path.
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(json.ErrorMessage, AppResources.Alert, AppResources.OK);
                        }
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(AppResources.ConfirmpasswordnotmatchedPleaseretry, AppResources.Alert, AppResources.OK);
                }
            }
            catch (System.Exception)
            {
                return;
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        );
    }




}
