/*
 * Collects free-text feedback, checks that it is not blank and posts it with the stored
 * Settings.UserID through ApiCall, then thanks the user and resets navigation to the home page.
 * The FeedbackText getter both capitalises the text and refreshes IsValidationVisible, so each
 * read, whether by the view or by SendCommand, updates the validation state.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.Resources;

namespace ToolRegister.ViewModels
{
    public class FeedbackPageViewModel : ViewModelBase
    {
        bool isValidationVisible;
        string validationText;
        public FeedbackPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
           : base(navigationService, pageDialogService, dialogService)
        {
            this.Title = AppResources.SendFeedback;
        }
        /// <summary>
        /// Upper-cases only the first character, using the current culture, and leaves the rest as
        /// typed: "great app" becomes "Great app". A one-character string is upper-cased whole, and
        /// null or empty input comes back unchanged.
        /// </summary>
        public string ToTitleCase(string str)
        {
            if (str == null)
            {
                return str;
            }
            if (str.Length > 1)
            {
                return Char.ToUpper(str[0]) + str.Substring(1);
            }
            return str.ToUpper();
        }
        public bool IsValidationVisible
        {
            get { return isValidationVisible; }
            set { SetProperty(ref isValidationVisible, value); }
        }
        public string ValidationText
        {
            get { return validationText; }
            set { SetProperty(ref validationText, value); }
        }
        private string _FeedbackText;
        /// <summary>
        /// The stored text stays as typed, but every reader, including the request body built in
        /// SendCommand, gets the capitalised form.
        /// </summary>
        public string FeedbackText
        {
            get
            {
                if (_FeedbackText != null)
                {
                    // Whitespace-only text turns the validation flag on and any other non-null
                    // text turns it off; a null value leaves the flag as it was.
                    IsValidationVisible = string.IsNullOrEmpty(_FeedbackText.Trim());
                }

                return ToTitleCase(_FeedbackText);
            }
            set
            {
                SetProperty(ref _FeedbackText, value);
            }
        }
        public DelegateCommand SendCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    try
                    {
                        // Empty or whitespace-only feedback is not sent.
                        if (string.IsNullOrWhiteSpace(FeedbackText))
                        {
                            // Needed for the null case, where the FeedbackText getter does not
                            // touch the flag.
                            IsValidationVisible = true;
                            ValidationText = AppResources.PleaseEnterFeedback;
                        }
                        else
                        {
                            UserDialogs.Instance.ShowLoading(null, null);
                            var feedbackModel = new FeedBack { UserID = Settings.UserID, FeedBackData = FeedbackText };
                            var result = await ApiCall.SendUserFeedBackApi(feedbackModel);
                            if (result.IsSuccess == true)
                            {
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(AppResources.Thanksforyourvaluablefeedback, AppResources.MessageSent, AppResources.OK, null);
                                // The loading dialog is shown again to cover the navigation, and
                                // because the path starts with a slash it replaces the whole
                                // navigation stack instead of pushing onto it.
                                UserDialogs.Instance.ShowLoading(null, null);
                                await PageNavigation.NavigateAsync($"/DashBoardPage/NavigationPage/HomePage");
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                // On failure the user stays on the page with the text kept and
                                // sees the server's ErrorMessage.
                                await UserDialogs.Instance.AlertAsync(result.ErrorMessage, AppResources.Alert, AppResources.OK, null);
                            }
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                    catch (Exception exp)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }
    }
}
