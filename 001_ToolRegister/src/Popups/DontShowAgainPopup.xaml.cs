/*
 * Popup with fixed texts and a tick box. Continue stores the choice in Preferences, closes the
 * popup and runs the given action. Cancel only closes it, so the action never runs and the
 * preference stays as it was.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using ToolRegister.Resources;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DontShowAgainPopup : PopupPage
    {
        Action _Continue;

        /// <summary>
        /// Shown before the plate photo; ticking the box stops it showing again ("VehiclePopup").
        /// </summary>
        public DontShowAgainPopup(Action Continue)
        {
            InitializeComponent();
            Heading.Text = AppResources.suspiciousvehicle;
            Message.Text = AppResources.Please_take_vehicle_picture;
            _Continue = Continue;
        }

        private async void Continue_Clicked(object sender, EventArgs e)
        {
            // Only a ticked box writes, so an unticked box leaves an earlier false in place and
            // cannot turn the popup back on.
            if (DontShow.IsChecked)
            {
                Preferences.Set("VehiclePopup", false);
            }
            await PopupNavigation.Instance.PopAsync();
            _Continue();
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
