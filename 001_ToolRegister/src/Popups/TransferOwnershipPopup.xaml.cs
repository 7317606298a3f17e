/*
 * Collects a first name and email for an ownership transfer, checking them as the user types and
 * again on submit. The email TextChanged handler records whether the email is valid only through
 * EmailMessage.IsVisible, and Button_Clicked reads that flag. On success the popup closes first,
 * and then the callback receives the one model with the trimmed values.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ToolRegister.Resources;
using ToolRegister.Model;
using System.CodeDom.Compiler;

namespace ToolRegister.Popups
{
    public partial class TransferOwnershipPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Handler supplied by the caller that receives the filled model after the popup closes; it
        /// may be null.
        /// </summary>
        Action<TransferOwnershipModel> _action;
        TransferOwnershipModel Model;

        public TransferOwnershipPopup(Action<TransferOwnershipModel> action)
		{
			InitializeComponent();
            _action = action;
            Model = new TransferOwnershipModel();
        }

		private async void Button_Clicked(object sender, EventArgs e)
		{
			if (String.IsNullOrWhiteSpace(FirstName.Text))
			{
				FirstNameMessage.IsVisible = true;
				FirstNameMessage.Text = "Please enter first name";
				return;
            }

            // A visible email message means the last edit failed the pattern check, so submission
            // stops here even when the field has text.
            if (String.IsNullOrWhiteSpace(Email.Text) || EmailMessage.IsVisible)
			{
                EmailMessage.IsVisible = true;
                EmailMessage.Text = "Please enter Email";
                return;
            }

            Model.Fname = FirstName.Text.Trim();
            Model.Email = Email.Text.Trim();

            await PopupNavigation.Instance.PopAsync();

            _action?.Invoke(Model);
        }

        private void FirstName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (FirstName.Text != null)
            {
                // Whitespace-only input such as "  " trims to empty, so it shows the message.
                FirstNameMessage.IsVisible = string.IsNullOrEmpty(FirstName.Text.Trim()) ? true : false;
            }
        }

        private void Email_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (Email.Text != null)
            {
                // Empty or whitespace input hides the message here; the required-field check
                // happens on submit instead.
                if (string.IsNullOrWhiteSpace(Email.Text) || string.IsNullOrEmpty(Email.Text))
                {
                    EmailMessage.IsVisible = false;
                    EmailMessage.Text = AppResources.PleaseEnterEmail;
                }
                else if (Regex.IsMatch(Email.Text.Trim(), @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
                {
                    EmailMessage.IsVisible = false;
                }
                else
                {
                    EmailMessage.IsVisible = true;
                    EmailMessage.Text = AppResources.PleaseEnterYourValidEmail;
                }
            }
        }
    }
}
