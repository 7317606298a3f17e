/*
 * Shows a popup summarising a vehicle check, with the registration in upper case, YES/NO stolen
 * and tax-expired flags (red when YES), and notes. The constructor stores a callback that Save
 * runs before closing every open popup, while Exit closes only this one without running it.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DVLAPopup : PopupPage
    {
        Action _action;

        public DVLAPopup(string Vehiclenumber, string Notes, Boolean Stolen, Boolean TaxExpired, Action action)
        {
            InitializeComponent();

            // A null, empty or blank number leaves the label's existing text unchanged.
            if (!string.IsNullOrEmpty(Vehiclenumber?.Trim()))
            {
                VehicleNumberLabel.Text = Vehiclenumber.ToUpper();
            }

            if (Stolen)
            {
                StolenLabel.Text = "YES";
                StolenLabel.TextColor = Color.Red;
            }
            else
            {
                StolenLabel.Text = "NO";
            }

            if (TaxExpired)
            {
                TaxExpiredLabel.Text = "YES";
                TaxExpiredLabel.TextColor = Color.Red;
            }
            else
            {
                TaxExpiredLabel.Text = "NO";
            }

            // A null Notes gives just "Notes - ", since concatenation treats null as empty.
            NotesLabel.Text = "Notes - " + Notes;
            _action = action;
        }

        public async void Exit_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        public async void Save_Clicked(object sender, EventArgs e)
        {
            _action.Invoke();
            await PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
