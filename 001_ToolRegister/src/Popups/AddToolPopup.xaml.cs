/*
 * Shows three choices, closes itself with animation, then passes the pick to a caller-supplied
 * callback as "img", "receipt" or "cancel".
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    public partial class AddToolPopup : PopupPage
    {
        /// <summary>
        /// May be null; each handler then just closes the popup.
        /// </summary>
        private Action<string> _action;
        public AddToolPopup(Action<string> action)
        {
            InitializeComponent();
            _action = action;
        }

        private async void Image_Clicked(object sender, EventArgs e)
        {
            // Awaited first, so the callback runs only after the popup is removed.
            await PopupNavigation.Instance.PopAsync(true);
            _action?.Invoke("img");
        }

        private async void Receipt_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
            _action?.Invoke("receipt");
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
            _action?.Invoke("cancel");
        }
    }
}
