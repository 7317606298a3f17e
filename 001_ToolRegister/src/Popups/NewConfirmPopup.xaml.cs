/*
 * Shows a confirmation popup with a heading, a message and two buttons. Ticking the location box
 * fetches coordinates through a helper while an overlay is shown, then hands them to the caller's
 * callback. The confirm button closes the popup and runs the Yes action. For two exact message
 * texts, confirming is refused until the location box is ticked.
 */
using Acr.UserDialogs;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewConfirmPopup : PopupPage
    {
        System.Action<System.Tuple<decimal, decimal>> _locationAction;
        System.Action _Yes;

        /// <summary>
        /// Only a tick starts a lookup; unticking does nothing.
        /// </summary>
        private async void Location_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (e.Value)
                {
                    var result = await LocationAPI();
                    if (result == null)
                    {
                        // Resetting the box raises this handler again with a false value, which
                        // returns without a second lookup.
                        this.Location.IsChecked = false;
                        return;
                    }
                    _locationAction.Invoke(new Tuple<decimal, decimal> (result.Item1, result.Item2));
                }
            }
            catch (Exception ex)
            {
            }
        }
        async Task<Tuple<decimal, decimal>> LocationAPI()
        {
            try
            {
                // The overlay stays up for the whole lookup.
                box.IsVisible = true;
                var result = await ToolRegister.Helpers.CommanHelper.GetLocationService();
                box.IsVisible = false;
                return result;
            }
            catch (Exception ex)
            {
                // A null result tells the caller that no location was obtained; the overlay goes
                // so the buttons can be pressed again.
                box.IsVisible = false;
                return null;
            }
        }
        /// <summary>
        /// An empty button text keeps the label set in the markup.
        /// </summary>
        public NewConfirmPopup(string _Heading, string _Message, Action Yes, string CancelButtenText = "",
            string OkButtenText = "", System.Action<System.Tuple<decimal, decimal>> locationAction = null)
        {
            this.InitializeComponent();
            this.Heading.Text = _Heading;
            this.Message.Text = _Message;
            this._Yes = Yes;

            if (CancelButtenText != "")
            {
                this.BtnN.Text = CancelButtenText;
            }
            if (OkButtenText != "")
            {
                this.BtnY.Text = OkButtenText;
            }
            if (locationAction != null)
            {
                _locationAction = locationAction;
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // The message must match one of these two strings exactly; only then must the location
            // box be ticked before confirming.
            if(Message.Text == "Unable to identify registration number." || Message.Text == "Insufficient phone signal to collect number please press Continue and enter number" )
            {
                if(Location.IsChecked)
                {
                    // The popup is removed before Yes runs, so Yes acts with the popup already
                    // gone.
                    await PopupNavigation.Instance.PopAsync();
                    this._Yes();
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync("Please record this vehicle's location", ToolRegister.Resources.AppResources.Alert,null);
                }
            }
            else
            {
                await PopupNavigation.Instance.PopAsync();
                this._Yes();
            }
            
        }

        /// <summary>
        /// Cancel only closes the popup; neither callback runs.
        /// </summary>
        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
