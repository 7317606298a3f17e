/*
 * Collects a vehicle registration and notes, checks the registration against a vehicle data web
 * service when one is entered, then gets the device location before closing. Save_Clicked branches
 * on whether a registration was typed. With none, it requires notes and asks for confirmation.
 * With one, it runs the lookup and keeps the popup open on a rejected or failed check. Both paths
 * call LocationAPI, pass its result to _locationAction and stop on a null result. Otherwise they
 * pop the popup and pass registration and notes to _action.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuspiciousVehiclePopup : PopupPage
    {
        #region -------------Private variable declaration -------------

        /// <summary>
        /// Receives the registration text and the notes, and is called only after PopAsync has
        /// removed this popup.
        /// </summary>
        private Action<string, string> _action;
        private Action<bool> _Location;
        /// <summary>
        /// Gets every LocationAPI result, including null, before Save_Clicked decides whether to
        /// continue.
        /// </summary>
        private Action<Tuple<decimal, decimal>> _locationAction;

        #endregion

        #region ------------- Constructor -------------

       /// <summary>
       /// The notes argument fills the registration entry, upper-cased; a null argument leaves the
       /// entry text null.
       /// </summary>
       public SuspiciousVehiclePopup(string notes, Action<string, string> action, string PlaceHolder, bool IsShareYourLocation = false, bool IsEntryReadOnly = false, Action<Tuple<decimal, decimal>> locationAction = null)
        {
            InitializeComponent();
            _action = action;
            vehicalRegistration.Text = notes?.ToUpper();
            _locationAction = locationAction;
            vehicalRegistration.IsReadOnly = IsEntryReadOnly;
        }
        #endregion

        #region ----------- Events -----------

        private async void Save_Clicked(object sender, EventArgs e)
        {
            

            // Whitespace-only registration text counts as empty, so this branch asks for notes
            // instead of a lookup.
            if (string.IsNullOrEmpty(vehicalRegistration.Text?.Trim()))
            {
                if (string.IsNullOrEmpty(Notes.Text?.Trim()))
                {
                    Noteserror.IsVisible = true;
                   
                }
                else
                {
                    Noteserror.IsVisible = false;

                    // The location is fetched before confirmation; a null result ends the save
                    // here and leaves the popup open.
                    var value = await LocationAPI();

                    _locationAction?.Invoke(value);
                    if (value == null)
                        return;

                    // Yes closes the popup and reports the entry; any other answer returns focus
                    // to the registration entry without closing.
                    await PopupNavigation.Instance.PushAsync(new VehicleConfirmPopup(AppResources.Alert , AppResources.NoNumberEnteredContinue , AppResources.Yes ,AppResources.No , async x=> {
                        if(x == AppResources.Yes)
                        {
                            await PopupNavigation.Instance.PopAsync();
                            _action(vehicalRegistration.Text, Notes.Text);
                        }
                        else
                        {
                            vehicalRegistration.Focus();
                        }
                }), true);                  
                }
            }
            else
            {
                Noteserror.IsVisible = false;
                if (!vehicalRegistration.IsReadOnly)
                {
                    spaceerror.IsVisible = false;
                }
                // The space warning is only shown and does not stop the save; the lookup below
                // still runs with the escaped text.
                if (vehicalRegistration.Text.Contains(" "))
                {
                    spaceerror.IsVisible = true;
                    spaceerror.Text = AppResources.NoSpacesAllowedRegistrationNumber;
                }
                else
                {
                    spaceerror.IsVisible = false;
                }
                UserDialogs.Instance.ShowLoading();
                using (var client = new HttpClient())
                {
                    // Caps the response at 256000 bytes; a larger body throws and is handled by
                    // the catch below.
                    client.MaxResponseContentBufferSize = 256000;

                    var uri = new Uri(ServiceConfiguration.Constants.VehicleDataUrl + "api/datapackage/VehicleData?v=2&api_nullitems=1&auth_apikey=YOUR_API_KEY&user_tag=&key_VRM=" + Uri.EscapeDataString(vehicalRegistration.Text));
                    try
                    {

                        var response = await client.GetAsync(uri);
                        if (response.IsSuccessStatusCode)
                        {
                            var responseCpntent = await response.Content.ReadAsStringAsync();
                            var responce = JsonConvert.DeserializeObject<VehicleDataV2>(responseCpntent);

                            // Only a nested status equal to "Success" passes. If deserialization
                            // yields null, the null-conditional chain gives null, which differs
                            // from "Success", so the alert shows.
                            if (responce?.Response?.StatusCode != "Success")
                            {
                                UserDialogs.Instance.HideLoading();
                                await PopupNavigation.Instance.PushAsync(new AlertPop_Up(AppResources.Alert, "Vehicale number is incorrect. Please change it and try again.", null), true);
                                return;
                            }
                            IsBusy = false;

                        }
                        else
                        {
                            IsBusy = false;
                            // A failed HTTP status alerts and, as above, keeps the popup open, since
                            // the number could not be checked.
                            UserDialogs.Instance.HideLoading();
                            await PopupNavigation.Instance.PushAsync(new AlertPop_Up(AppResources.Alert, AppResources.Failed, null), true);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A network or parse exception is only logged, and the save then carries
                        // on to the location step as if the check had passed.
                        Console.WriteLine(ex.Message);
                    }
                }
                // This hides the loading dialog for the success and exception paths; the failure
                // paths hid it before returning.
                UserDialogs.Instance.HideLoading();
                var locationValue = await LocationAPI();

                _locationAction?.Invoke(locationValue);
                if (locationValue == null)
                    return;
                // The popup is removed before _action runs, so the callback sees it already
                // closed.
                await PopupNavigation.Instance.PopAsync();
                _action(vehicalRegistration.Text, Notes.Text);
            }
        }

       

        private void Nots_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Upper-casing happens only while the placeholder matches the registration resource.
            // Setting Text raises this event again, and on that pass the text is already upper
            // case.
            if(vehicalRegistration.Placeholder == AppResources.VehicleRegistrationNumber)
            {
                vehicalRegistration.Text = vehicalRegistration?.Text.ToUpper();
            }
            if (vehicalRegistration.Text.Contains(" "))
            {
                spaceerror.IsVisible = true;
                spaceerror.Text = AppResources.NoSpacesAllowedRegistrationNumber;
            }
            else
            {
                spaceerror.IsVisible = false;
            }
        }

        private async void Exit_Clicked(object sender, EventArgs e)
        {
            

            // Closing here calls neither callback.
            await PopupNavigation.Instance.PopAsync();
        }
        #endregion

        #region ----------------Custom-------------

        /// <summary>
        /// Shows the box overlay while waiting and asks the platform ILocation service to show its
        /// prompt. It then returns whatever CommanHelper.GetLocationService yields; Save_Clicked
        /// treats a null result as a reason to stop.
        /// </summary>
        private async Task<Tuple<decimal, decimal>> LocationAPI()
        {
            box.IsVisible = true;
            Xamarin.Forms.DependencyService.Get<IService.ILocation>().LocationPopup();
            var value = await CommanHelper.GetLocationService();
            box.IsVisible = false;
            return value;
        }

        #endregion
    }
}
