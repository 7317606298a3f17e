/*
 * Holds the state for changing a password: a current, a new and a confirmation value, each with
 * its own masking flag and glyph string that a command toggles, plus a strength indicator for the
 * new value. Validation runs in the property getters, not the setters. Whenever the view or the
 * command reads OldPassword, Password or ConfirmPassword, the error flags, strength label,
 * progress bar and row height are recomputed. ResetPasswordCommand reads those getters and
 * compares the current password with Settings.Password. It then calls
 * ApiCall.ResetToolUserPassword and, on success, stores the user name and new password on the
 * device and navigates to /MainPage.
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
using ToolRegister.Resources;
using Xamarin.Forms;

namespace ToolRegister.ViewModels
{
    public class ConfirmPasswordPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts masked; EyeCommand flips this flag in step with EyeOnOff, so the two change as a
        /// pair.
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
        private bool isOldPassword = true;
        public bool IsOldPassword
        {
            get { return isOldPassword; }
            set
            {
                SetProperty(ref isOldPassword, value);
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
        /// Stays 0 until the Password getter grades a non-blank new password, which sets it to 20.
        /// A blank new password sets it back to 0.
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
        /// Starts on the first of the two literal values that EyeCommand compares against. All
        /// three glyph fields use the same pair of values.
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

        private string oldEyeOnOff = "\uF070";
        public string OldEyeOnOff
        {
            get { return oldEyeOnOff; }
            set
            {
                SetProperty(ref oldEyeOnOff, value);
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
        /// Each read of this property builds a new DelegateCommand, and the AppTokenModel argument
        /// is ignored. The branch depends only on whether EyeOnOff equals its initial value, so any
        /// other value counts as unmasked and the next tap masks the field again.
        /// </summary>
        public DelegateCommand<AppTokenModel> EyeCommand => new DelegateCommand<AppTokenModel>(x =>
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
        });
        /// <summary>
        /// Same toggle as EyeCommand, applied to the current-password field's glyph and masking
        /// flag.
        /// </summary>
        public DelegateCommand<AppTokenModel> OldEyeCommand => new DelegateCommand<AppTokenModel>(x =>
        {
            if (OldEyeOnOff == "\uF070")
            {
                OldEyeOnOff = "\uF06E";
                IsOldPassword = false;
            }
            else
            {
                OldEyeOnOff = "\uF070";
                IsOldPassword = true;
            }
        });
        /// <summary>
        /// Same toggle as EyeCommand, applied to the confirmation field's glyph and masking flag.
        /// </summary>
        public DelegateCommand<AppTokenModel> ConfEyeCommand => new DelegateCommand<AppTokenModel>(x =>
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
        });

        /// <summary>
        /// Set only by the Password getter: green for a password that either strength rule accepts,
        /// red otherwise.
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

        /// <summary>
        /// Set only by the Password getter: 1 for an accepted password, 0.33 for a weak one.
        /// </summary>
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
        /// <summary>
        /// True while the new password has non-blank text, so the strength label shows; the
        /// Password getter clears it when the text is blank.
        /// </summary>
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
        /// Empty until the Password getter first grades a non-blank value. It then holds either the
        /// Strong or the Weak resource string, and ResetPasswordCommand compares it against Weak.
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
        public ConfirmPasswordPageViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
        /// <summary>
        /// Starts null so that no current-password error appears before the first edit. The getter
        /// validates only once a value has been set.
        /// </summary>
        private string _Oldpassword = null;
        /// <summary>
        /// Backing field of OldErrorText, starting on the empty-current-password message.
        /// </summary>
        private string OlderrorText = AppResources.Currentpassworempty;
        public string OldPassword
        {
            // Reading the value validates it. Whitespace-only input such as "   " shows
            // PleaseEnterCurrentPassword and clears IsOldEyeOnOff, while any other text hides the
            // error and sets IsOldEyeOnOff. A null field leaves both flags as they are.
            get
            {
                if (_Oldpassword != null)
                {
                    if (string.IsNullOrEmpty(_Oldpassword?.Trim()))
                    {
                        IsOldValidationVisible = true;
                        OldErrorText = AppResources.PleaseEnterCurrentPassword;
                        IsOldEyeOnOff = false;
                    }
                    else
                    {
                        IsOldValidationVisible = false;
                        IsOldEyeOnOff = true;
                    }
                }
                return _Oldpassword;
            }

            set
            {
                SetProperty(ref _Oldpassword, value);
            }
        }
        /// <summary>
        /// Set by the Password getter: true while the new password has non-blank text, false when
        /// it is blank.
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
        /// Set by the OldPassword getter: true for non-blank text, false for whitespace-only text.
        /// </summary>
        private bool _IsOldEyeOnOff = false;

        public bool IsOldEyeOnOff
        {
            get
            {
                return _IsOldEyeOnOff;
            }

            set
            {
                SetProperty(ref _IsOldEyeOnOff, value);
            }
        } 

        /// <summary>
        /// Set by the ConfirmPassword getter: true while either the new or the confirmation value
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
        /// Shared by the Password and ConfirmPassword getters and by ResetPasswordCommand, so
        /// whichever runs last decides whether ErrorText is shown.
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
        /// <summary>
        /// Set true by the OldPassword getter for whitespace-only input and by ResetPasswordCommand
        /// for a blank or wrong current password.
        /// </summary>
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
        /// Only ResetPasswordCommand sets this true, for a blank new password. The Password getter
        /// clears it as soon as the new password has text.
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
            // Reading the new password also re-runs the match check and grades strength. The
            // comparison uses the raw strings, so "Abcdefg1" against "Abcdefg1 " counts as a
            // mismatch even though both are non-blank.
            get
            {
                if (!string.IsNullOrEmpty(confirmPassword?.Trim()))
                {
                    if (password != confirmPassword)
                    {
                        IsValidationVisible = true;
                        ErrorText = AppResources.Confirmpasswordsame;
                    }
                    else
                    {
                        IsValidationVisible = false;
                    }
                }
                if (!string.IsNullOrEmpty(password?.Trim()))
                {
                    IsNewValidationVisible = false;

                    IsEyeOnOff = true;

                    // A password is accepted if either pattern matches. The first needs a
                    // lowercase letter, an uppercase letter, a digit and at least 8 characters;
                    // the second replaces the uppercase with one of !@#$%^&*. "abcdefG1" matches
                    // the first and "abcdef1!" the second, while "abcdefgh" and the 4-character
                    // "Ab1!" match neither and are graded Weak.
                    var strongRegex = new Regex(@"^(?=.*[a-z])(?=.*[A-Z])(?=.*[0-9])(?=.{8,})");
                    var mediumRegex = new Regex(@"^(?=.*[a-z])(?=.*[0-9])(?=.*[!@#$%^&*])(?=.{8,})");

                    if (strongRegex.IsMatch(password) || mediumRegex.IsMatch(password))
                    {
                        ValidationText = AppResources.Strong;
                        IsValidationPassVisible = true;
                        ProgressColor = Color.Green;
                        ProgressCount = 1;
                        RowHeight = 20;
                    }
                    else
                    {
                        ValidationText = AppResources.Weak;
                        IsValidationPassVisible = true;
                        ProgressColor = Color.Red;
                        ProgressCount = 0.33;
                        RowHeight = 20;
                    }
                }
                else
                {
                    // A blank new password hides the strength label and the mismatch error and
                    // collapses the strength row.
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
        /// <summary>
        /// Message for the confirmation row. It is set to the mismatch text by the getters and to
        /// the mismatch or empty-confirmation text by the command.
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

        public string OldErrorText
        {
            get
            {
                return OlderrorText;
            }
            set
            {
                SetProperty(ref OlderrorText, value);
            }
        }
        /// <summary>
        /// Starts on the empty-new-password message. ResetPasswordCommand sets the same text again
        /// before showing it.
        /// </summary>
        string _NewerrorText = AppResources.Newpasswordcanempty;
        public string NewErrorText
        {
            get
            {
                return _NewerrorText;
            }
            set
            {
                SetProperty(ref _NewerrorText, value);
            }
        }

        private string confirmPassword = null;
        public string ConfirmPassword
        {
            // The check runs when either value is non-blank. With password "Abcdefg1" and a null
            // confirmation, null != "Abcdefg1", so the mismatch error appears before anything is
            // typed in the confirmation field. When both values are blank, the error and
            // IsConfEyeOnOff are cleared.
            get
            {
                if (!string.IsNullOrEmpty(confirmPassword?.Trim()) || !string.IsNullOrEmpty(password?.Trim()))
                {
                    IsConfEyeOnOff = true;
                    if (confirmPassword != password)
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

                return confirmPassword;
            }
            set
            {
                SetProperty(ref confirmPassword, value);
            }
        }

        /// <summary>
        /// The string argument selects the action: "Cancel" goes back, "Reset" validates and
        /// submits, and any other value does nothing. The loading indicator is shown for every
        /// value and hidden in finally. Exceptions are caught and written to the console.
        /// </summary>
        public DelegateCommand<string> ResetPasswordCommand => new DelegateCommand<string>(async (name) =>
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                switch (name)
                {
                    case "Cancel":
                        await PageNavigation.GoBackAsync();
                        break;
                    case "Reset":
                        IsBusy = true;
                        // Reading the three getters here also refreshes their validation flags.
                        // The later branches are reached only when all three are non-blank, and
                        // then every getter has run, so ValidationText reflects the current new
                        // password when the Weak check is made.
                        if (string.IsNullOrEmpty(OldPassword?.Trim()) || string.IsNullOrEmpty(Password?.Trim()) || string.IsNullOrEmpty(ConfirmPassword?.Trim()))
                        {
                            // Each blank field gets its own message, so several errors can show at
                            // once.
                            if (string.IsNullOrEmpty(OldPassword?.Trim()))
                            {
                                OldErrorText = AppResources.Currentpassworempty;
                                IsOldValidationVisible = true;
                            }
                            if (string.IsNullOrEmpty(Password?.Trim()))
                            {
                                NewErrorText = AppResources.Newpasswordcanempty;
                                IsNewValidationVisible = true;
                            }
                            if (string.IsNullOrEmpty(ConfirmPassword?.Trim()))
                            {
                                ErrorText = AppResources.Confirmpasswordempty;
                                IsValidationVisible = true;
                            }
                        }
                        else if (OldPassword != Settings.Password)
                        {
                            // The current password must equal the value kept in Settings.Password
                            // exactly, with no trimming. When it differs, no server call is made.
                            OldErrorText = AppResources.Currentpasswordisnotvalid;
                            IsOldValidationVisible = true;
                        }
                        else if (confirmPassword != password)
                        {
                            // These checks use the backing fields directly, which skips the
                            // getters' side effects, but the exact raw-string comparison is the
                            // same.
                            IsValidationVisible = true;
                            ErrorText = AppResources.Confirmpasswordsame;
                        }
                        else if (ValidationText == AppResources.Weak)
                        {
                            // A weak new password stops here with an alert, and the server is not
                            // called.
                            await UserDialogs.Instance.AlertAsync(AppResources.NewPasswordIsTooWeak, AppResources.Alert, AppResources.OK);
                        }
                        else
                        {
                            IsValidationVisible = false;
                            // The user name comes from the "UserName" preference, or an empty
                            // string if it is unset, and the id comes from Settings.UserID.
                            var data = new ChangePassword
                            {
                                UserName = Preferences.Get("UserName", ""),
                                NewPassword = Password,
                                User_Idx = Settings.UserID,
                                OldPassword = OldPassword,
                            };
                            var json = await ApiCall.ResetToolUserPassword(data);
                            if (json.IsSuccess == true)
                            {
                                // On success the user name goes to the ChangeUserName preference
                                // and the new password to the ChangePassWord secure-storage key.
                                // The absolute "/MainPage" URI then resets the navigation stack
                                // instead of pushing onto it.
                                Preferences.Set("ChangeUserName", Preferences.Get("UserName", ""));
                                await SecureStorage.SetAsync("ChangePassWord", Password);
                                await UserDialogs.Instance.AlertAsync(AppResources.Yourpasswordhasbeenchangedsuccessfully, AppResources.Success, AppResources.OK);
                                await PageNavigation.NavigateAsync("/MainPage");
                            }
                            else
                            {
                                // The loading indicator is dismissed before the server's error
                                // message is shown; the finally block calls HideLoading again.
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(json.ErrorMessage, AppResources.Alert, AppResources.OK);
                            }
                        }
                        IsBusy = false;
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        );
    }
}
