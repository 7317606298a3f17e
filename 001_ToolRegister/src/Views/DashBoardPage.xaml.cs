/*
 * Dashboard master-detail page: each time the menu opens or closes, it copies the saved full name
 * into its view model and refreshes the message count on every second event, and on its first
 * appearance it shows a welcome alert.
 */
using System;
using System.Globalization;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class DashBoardPage : MasterDetailPage
    {
        public DashBoardPage()
        {
            InitializeComponent();
            IsPresentedChanged += DashBoardPage_IsPresentedChanged;
        }

        public float count { get; set; }

        public float value { get; set; }

        private void DashBoardPage_IsPresentedChanged(object sender, EventArgs e)
        {
            (BindingContext as ToolRegister.ViewModels.DashBoardPageViewModel).FullName = Helpers.Settings.FullName;
            //Checking count for only update message .
            //if odd count do not update message.This request calling twise so used counting .
            value = count / 2;
            // For example, count 0 gives 0 and refreshes, 1 gives 0.5 and is skipped, and 2 gives
            // 1 and refreshes, so the 1st, 3rd and 5th events refresh.
            if (!(value.ToString(CultureInfo.InvariantCulture)).Contains("."))
            {
                (BindingContext as ToolRegister.ViewModels.DashBoardPageViewModel).MessageCountfunc();
            }
            count =  count + 1;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            //welcome message popup.
            if (!Preferences.Get("MessagePopup", false))
            {
                UserDialogs.Instance.Alert(ToolRegister.Resources.AppResources.MessagePopup, ToolRegister.Resources.AppResources.Alert, ToolRegister.Resources.AppResources.OK);
            }
            // Set after the check, so the alert shows only on the first appearance for as long as
            // this preference stays stored.
            Preferences.Set("MessagePopup", true);
        }
    }
}
