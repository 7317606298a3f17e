/*
 * Confirmation popup showing the current time, notes and upper-cased vehicle number; Save runs the
 * caller's action and then closes every open popup, while Exit closes only this one.
 */
using Rg.Plugins.Popup.Services;
using System;
using ToolRegister.Helpers;
using Xamarin.Forms;

namespace ToolRegister.Popups
{
    public partial class SVehicleSavePopup
    {
        System.Action _action;

        public async void Exit_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        public async void Save_Clicked(object sender, EventArgs e)
        {
            _action();
            await PopupNavigation.Instance.PopAllAsync(true);
        }

        public SVehicleSavePopup(string Vehiclenumber, string notes, Action action)
        {
            InitializeComponent();

            // A 12-hour format with the weekday name, e.g. "Monday 03:05 PM" in an English
            // culture.
            date.Text = DateTime.Now.ToString("dddd hh:mm tt");
            Notes.Text = "Notes : " + notes;
            // A null or whitespace-only number leaves the label with its XAML default text.
            if (!string.IsNullOrEmpty(Vehiclenumber?.Trim()))
            {
                vehiclenumber.Text = Vehiclenumber.ToUpper();
            }
            _action = action;
        }
    }
}
