/*
 * Code-behind for a popup that collects a note: one tap closes the popup and hands the trimmed
 * text to the caller's callback, while the other tap only closes it.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DodgVehiclePopup
    {
        Action<string> _action;

        public DodgVehiclePopup(Action<string> action, byte[] image)
        {
            InitializeComponent();

            _action = action;
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            // Runs only after the popup has closed, and passes null if the Notes text is null.
            _action(Notes.Text?.Trim());
        }

        async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
