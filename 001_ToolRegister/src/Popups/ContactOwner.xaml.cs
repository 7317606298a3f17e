/*
 * Collects a name, mobile number, optional note and optional location in a popup, then passes them
 * to a callback supplied by the caller. The constructor sets the heading and creates one model
 * that both handlers fill. The checkbox handler sets or clears the model's coordinates. The button
 * handler checks the inputs, copies the fields in, closes the popup and then calls the callback
 * with that same model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;
using ToolRegister.Model;
using ToolRegister.Resources;
using ToolRegister.Helpers;

namespace ToolRegister.Popups
{
    public partial class ContactOwner : PopupPage
    {
        /// <summary>
        /// Receives the filled model once the popup has been closed.
        /// </summary>
        Action<DodgyGearContactOwnerModel> _action;
        DodgyGearContactOwnerModel OwnerModel;

        public ContactOwner(string _Heading, Action<DodgyGearContactOwnerModel> action)
        {
            InitializeComponent();


            Heading.Text = _Heading;
            _action = action;
            OwnerModel = new DodgyGearContactOwnerModel();
            
        }

        async private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                if (LocCheckBox.IsChecked)
                {

                    // If no location comes back, the box is unticked, so the user sees that the
                    // details go without one.
                    var Location = await CommanHelper.GetLocationService();

                    if (Location == null)
                    {
                        LocCheckBox.IsChecked = false;
                        return;
                    }

                    OwnerModel.Latitude = Location.Item1;
                    OwnerModel.Longitude = Location.Item2;
                }
                else
                {
                    // Unticking clears any earlier coordinates so they are not sent.
                    OwnerModel.Latitude = null;
                    OwnerModel.Longitude = null;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Runs even on the early return when no location comes back, so the loading
                // indicator is still hidden.
                UserDialogs.Instance.HideLoading();
            }
        }

        async private void Button_Clicked(object sender, EventArgs e)
        {
            long number;
            // The text must parse as a long: "0412345678" passes, "041 234" fails on the inner
            // space. The raw text is stored, so leading zeros are kept.
            if (!long.TryParse(MobileNumber.Text, out number))
            {
                UserDialogs.Instance.HideLoading();

                await UserDialogs.Instance.AlertAsync(AppResources.Pleasemobilecorrect, AppResources.Alert, AppResources.OK);
                UserDialogs.Instance.HideLoading();
                return;
            }
            // Note is not checked and may be empty.
            if (string.IsNullOrEmpty(Name.Text))
            {
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync(AppResources.Allfieldsaremandatory, AppResources.Alert, AppResources.OK);
                return;
            }
            OwnerModel.Name = Name.Text;
            OwnerModel.MobileNumber = MobileNumber.Text;
            OwnerModel.Note = Note.Text;
            await PopupNavigation.Instance.PopAsync();
            _action(OwnerModel);
        }
    }
}
