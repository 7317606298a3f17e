/*
 * Loads a list of device tokens from the server and lets the user sign any of them out. The
 * constructor starts ApiData without awaiting it. ApiData reads the stored serial, fetches the
 * list, fills in blank phone models and publishes the result through DeviceList. DeactivateCommand
 * then handles one row in one of two ways. For an active row it clears local credentials and
 * returns to MainPage. For any other row it calls the sign-out API and, on success, removes that
 * row from DeviceList.
 */
using System;
using Prism.Navigation;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Prism.Commands;
using ToolRegister.ServiceConfiguration;
using ToolRegister.Model;
using Acr.UserDialogs;
using ToolRegister.Resources;
using Xamarin.Essentials;
using ToolRegister.Helpers;

namespace ToolRegister.ViewModels
{
    public class ActiveDeviceViewModel : ViewModelBase
    {
        public ObservableCollection<AppTokenModel> deviceList;
        public ObservableCollection<AppTokenModel> DeviceList
        {
            get { return deviceList; }
            set { SetProperty(ref deviceList, value); }
        }

        #region Constructor
        public ActiveDeviceViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // ApiData is async void, so construction finishes before the data arrives, and
            // DeviceList stays null until a successful response is assigned.
            ApiData();
        }
        #endregion End Constructor

        public async void ApiData()
        {
            try
            {
                string deviceSerial = Preferences.Get("Androidserial", "");

                UserDialogs.Instance.ShowLoading(null);

                WebServiceResult<ObservableCollection<AppTokenModel>> response = await ApiCall.MyActiveDeviceApi(deviceSerial);
                if (response.IsSuccess)
                {
                    foreach (var item in response.Data)
                    {
                        // Null or empty models get the localized Unknown text, so every row shows
                        // a label.
                        if (String.IsNullOrEmpty(item.PhoneModel))
                        {
                            item.PhoneModel = AppResources.Unknown;
                        }

                    }
                    DeviceList = response.Data;
                }
                else
                {
                    // Hiding first keeps the loading overlay from covering the alert; the finally
                    // block calls HideLoading again afterwards.
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(response.ErrorMessage, AppResources.Alert, AppResources.OK);
                }
             
            }
            catch (Exception)
            {
            }
            finally
            {

                UserDialogs.Instance.HideLoading();
            }
        }

        public DelegateCommand<AppTokenModel> DeactivateCommand => new DelegateCommand<AppTokenModel> (async (x)=>
        {
            try
            {

                UserDialogs.Instance.ShowLoading(null);

                // An IsActive row makes no API call. Stored credentials and IDs are cleared, the
                // absolute path resets navigation to MainPage, and the row is still removed below.
                if (x.IsActive)
                {
                    // logout 
                    Settings.UserName = "";
                    Settings.Password = "";
                    Settings.AccessToken = "";
                    Settings.UserID = 0;
                    Settings.RoleID = 0;
                    await PageNavigation.NavigateAsync("/NavigationPage/MainPage");
                }
                else
                {
                    var result = await ApiCall.LogOutActiveDeviceApi(x.DeviceToken_idx);
                    if (!result.IsSuccess)
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(result.ErrorMessage, AppResources.Alert, AppResources.OK);
                        // Returning here skips the removal, so a failed sign-out leaves the row in
                        // the list.
                        return;
                    }
                }

                // The row is removed once the sign-out call succeeded.
                DeviceList.Remove(x);

                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
            }
        });
    }
}
