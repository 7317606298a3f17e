using Plugin.Media;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using ToolRegister.Helpers;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Prism.Events;
using Prism.Services;
using ToolRegister.ServiceConfiguration;

using ToolRegister.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System.Net.NetworkInformation;
using ToolRegister.Resources;
using System.Net.Http;
using ToolRegister.Model;
using Prism.Services.Dialogs;
using Newtonsoft.Json;
using ToolRegister.Popups;
using Rg.Plugins.Popup.Services;

namespace ToolRegister.ViewModels
{
    /// <summary>
    /// Home dashboard. Every navigation here uses an absolute URI rooted at DashBoardPage, so Prism
    /// rebuilds the page stack instead of pushing onto it.
    /// </summary>
    public class HomePageViewModel : ViewModelBase
    {
        WebServiceManager webServiceManager;

        private static int ExpiryAlert;
        IPageDialogService _pageDialogService;
        public HomePageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
         : base(navigationService, pageDialogService, dialogService)
        {
            webServiceManager = new WebServiceManager();
            _pageDialogService = pageDialogService;
        }
        private string count;
        public string Count
        {
            get => count;
            set => SetProperty(ref count, value);
        }

        private string _Language;
        public string Language
        {
            get
            {
                // The getter always reads the "Country" preference. The setter only updates the
                // backing field and raises the change, so the value read back never comes from the
                // setter.
                return Preferences.Get("Country", "");
            }
            set
            {
                SetProperty(ref _Language, value);
            }

        }

        /// <summary>
        /// Tools page navigate
        /// </summary>
        public DelegateCommand<string> toolsCommand =>
              new DelegateCommand<string>(async (x) =>
              {

                  try
                  {
                      // Only "Referral" opens ReferralPage. Any other value, including null, opens
                      // ToolsAndEquipment.
                      if(x == "Referral")
                      {
                          await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/ReferralPage");
                          return;
                      }
                      await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/ToolsAndEquipment");
                  }
                  catch (Exception ex)
                  {
                  }

              });

        /// <summary>
        /// Suspicious Menu page Navigate
        /// </summary>
        public DelegateCommand dodgyCommand =>
              new DelegateCommand(async () =>
              {

                  try
                  {
                      NavigationParameters p = new NavigationParameters();
                      // DodgyGear receives "number" = 1 as its navigation parameter.
                      p.Add("number", 1);
                      NavigationParameters param = p;
                      await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/DodgyGear", param);
                  }
                  catch (Exception ex)
                  {
                  }
                  return;
              });
        /// <summary>
        ///      Language change 
        /// </summary>
        public DelegateCommand LanguageCommand =>
              new DelegateCommand(async () =>
              {
                  try
                  {
                    
                      // After a language is chosen, going home by absolute URI rebuilds the stack,
                      // so no page created before the change stays open.
                      Rg.Plugins.Popup.Pages.PopupPage page = new ChangeLanguage(async () =>
                      {
                          await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/HomePage");

                      });
                      await PopupNavigation.Instance.PushAsync(page, true);
                  }
                  catch (Exception ex)
                  {
                  }
                  return;
                 
              });/// <summary>
        ///     Message Navigate
        /// </summary>
        public DelegateCommand messageCommand =>
              new DelegateCommand(async () =>
              {
                  try
                  {
                    
                      await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/Messages");
                  }
                  catch (Exception ex)
                  {
                  }
                  return;
              });
        /// <summary>
        ///   Account page navigate
        /// </summary>
        public DelegateCommand MyAccountCommand =>
              new DelegateCommand(async () =>
              {
                  try
                  {
                      await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/SettingPage");
                  }
                  catch (Exception ex)
                  {
                  }
                  return;
              });
        /// <summary>
        /// Plate Identifier
        /// </summary>
        public DelegateCommand suspiciousvehicleCommand =>
              new DelegateCommand(async () =>
              {
                  try
                  {
                    
                    
                      // "VehiclePopup" defaults to true, so the DontShowAgainPopup is shown until
                      // that preference is set to false. Both branches end in the same recognition
                      // call.
                      if(Preferences.Get("VehiclePopup",true))
                      {    
                          Rg.Plugins.Popup.Pages.PopupPage page = new DontShowAgainPopup(async () =>
                          {
                              await PlateRecognizerHelper();
                          });
                          await PopupNavigation.Instance.PushAsync(page, true);
                      }
                      else
                      {
                          await PlateRecognizerHelper();
                      }  
                  }
                  catch (Exception ex)
                  {
                  }

              });

        /// <summary>
        /// Holds the last captured photo. SaveTask sends it with the report, so a later capture
        /// replaces the image that will be saved.
        /// </summary>
        public byte[] ImageData { get; private set; }

        /// <summary>
        /// Plate Recoginizer Api
        /// </summary>
        /// <returns></returns>
        public async Task PlateRecognizerHelper()
        {   
            ImageData = await CommanHelper.GetPicturefromCameraService();
            // A null picture means nothing was captured, so the user goes back home and the
            // service is not called.
            if (ImageData == null) { await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/HomePage"); return; }

            try
            {
                VehiclModel model = new VehiclModel()
                {
                    upload = Convert.ToBase64String(ImageData),
                    regions = new List<string>()
                };
                // The overlay is hidden as soon as the call returns, before any popup is pushed.
                // An exception skips that line, so the catch block hides it again.
                UserDialogs.Instance.ShowLoading(AppResources.NowIdentifyingVehicleNumberplate);
                var result = await webServiceManager.GetNumberPlate(model);
                UserDialogs.Instance.HideLoading();
                // There are three outcomes. A recognised plate opens the vehicle popup prefilled
                // and marks the report as automatic. A missing plate, an error code or an
                // exception all lead to manual entry with IsManualIdentify = true.
                if (result.ErrorCode == 0)
                {
                    UserDialogs.Instance.HideLoading();
                    string NumberPlate = result.Data;

                    if (NumberPlate != null) 
                    {
                        UserDialogs.Instance.HideLoading();
                        IsManualIdentify = false;

                        Rg.Plugins.Popup.Pages.PopupPage page = new SuspiciousVehiclePopup(NumberPlate, async (vehicleplate, Notes) =>
                        {

                            // This saves the recognised plate, not the popup's first argument.
                            SaveVehicleDetails(Notes, NumberPlate);
                        }, AppResources.VehicleRegistrationNumber, true, true, (x) => 
                        { 
                            // Each popup reports the location through this callback. SaveTask
                            // later reads _location from it.
                            _location = x; 
                        });
                        await PopupNavigation.Instance.PushAsync(page, true);
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        IsManualIdentify = true;
                        // On Continue, a blank vehicle popup opens so the user can type the plate.
                        Rg.Plugins.Popup.Pages.PopupPage page = new NewConfirmPopup(AppResources.Alert, AppResources.UnableIdentifyRegistrationNumber, async () =>
                        {
                            Rg.Plugins.Popup.Pages.PopupPage vehiclePopup = new SuspiciousVehiclePopup("", (vehicleplate, Notes) =>
                            {
                                
                                SaveVehicleDetails(Notes, vehicleplate);
                            }, AppResources.VehicleRegistrationNumber, false, false, (x) => 
                            {
                                _location = x; 
                            });
                            await PopupNavigation.Instance.PushAsync(vehiclePopup, true);
                        }, AppResources.Cancel, AppResources.Continue, (x) => 
                        {
                            _location = x; 
                        });
                        await PopupNavigation.Instance.PushAsync(page, true);
                    }
                }
                else
                {
                    IsManualIdentify = true;
                    // Error code from the service: the user is told recognition failed and can
                    // enter the plate by hand.
                    Rg.Plugins.Popup.Pages.PopupPage page = new AlertPop_Up(AppResources.Failed, AppResources.UnableIdentifyRegistrationNumber, async () =>
                    {
                        Rg.Plugins.Popup.Pages.PopupPage vehiclePopup = new SuspiciousVehiclePopup("", (vehicleplate, Notes) =>
                        {
                            SaveVehicleDetails(Notes, vehicleplate);
                        },AppResources.VehicleRegistrationNumber,true,false, (x) =>
                        {
                            _location = x;
                        });
                        await PopupNavigation.Instance.PushAsync(vehiclePopup, true);
                    });
                    await PopupNavigation.Instance.PushAsync(page, true);
                }


            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                IsManualIdentify = true;
                // Any exception, including a failed request, leads to the same manual-entry path
                // with a signal message.
                Rg.Plugins.Popup.Pages.PopupPage page = new NewConfirmPopup(AppResources.Alert, AppResources.InsufficientPhoneSignalToCollectNumber, async () =>
                {

                    Rg.Plugins.Popup.Pages.PopupPage vehiclePopup = new SuspiciousVehiclePopup("", (vehicleplate, Notes) =>
                    {
                        SaveVehicleDetails(Notes, vehicleplate);
                    },AppResources.VehicleRegistrationNumber,false,false,(x) =>
                    { 
                        _location = x;
                    });
                    await PopupNavigation.Instance.PushAsync(vehiclePopup, true);
                }, AppResources.Cancel, AppResources.Continue, (x) => 
                {
                    _location = x;
                });
                await PopupNavigation.Instance.PushAsync(page, true);
            }
        }

        /// <summary>
        /// Closes every open popup before the save flow starts, so SaveTask begins on an empty
        /// popup stack. PopAllAsync is only called when something is shown.
        /// </summary>
        async void SaveVehicleDetails(string Notes, string RegistrationNumber)
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
            }
                SaveTask(Notes, RegistrationNumber,_location);
          
        }
        /// <summary>
        /// Stolen and TaxExpired are reset first so flags from an earlier lookup never carry into
        /// this report. "save" submits with both flags false. "continue" runs the lookup first and
        /// shows the result. A null location is sent as 0 for both coordinates, because
        /// Convert.ToDecimal(null) returns 0.
        /// </summary>
        public async void SaveTask(string Notes,string RegistrationNumber,Tuple<decimal, decimal> location)
        {
            Action taxAction = null;
            Action DVLAAction = null;
            Stolen = TaxExpired = false;

            await PopupNavigation.Instance.PushAsync(new SuspiciousContinuePopup(async (x) =>
            {
               
                 // The choice popup is closed before the next one is pushed, so only one popup is
                 // on the stack at a time.
                 await PopupNavigation.Instance.PopAsync(true);
                if (x == "save")
                {
                    // The save action is created once per SaveTask call and reused through the ??
                    // assignment.
                    await PopupNavigation.Instance.PushAsync(new SVehicleSavePopup(RegistrationNumber, Notes,  taxAction = taxAction ?? new Action(async () => 
                    {
                        UserDialogs.Instance.ShowLoading(null);
                        var res = await webServiceManager.SaveDodgyVichal(new DodgyVehicleModel()
                        {

                             IsManualIdentify= IsManualIdentify,
                        RegistrationNumber = RegistrationNumber,
                        CreatedBy = Preferences.Get("UserID", 0),
                        Notes = Notes,
                        Vehicleimage = ImageData,
                        UserID = Preferences.Get("UserID", 0),
                        Latitude = Convert.ToDecimal(location?.Item1),
                        Longitude=Convert.ToDecimal(location?.Item2),
                        Stolen = Stolen,
                        TaxExpired = TaxExpired,



                    });
                        UserDialogs.Instance.HideLoading();
                        if (res.ErrorCode == 0)
                        {

                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.ThisVehicleHasBeenSuccessfully, AppResources.Success);

                        }
                        else
                        {
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(res.ErrorMessage, AppResources.Alert);

                        }
                    })));

                } 
                else if(x == "continue")
                {
                    // Awaited before DVLAPopup is built, so the flags passed to it come from this
                    // lookup. If the lookup fails, they keep the false set at the start of
                    // SaveTask.
                    await getDVLAInfo(RegistrationNumber);
                    try
                    {
                        await PopupNavigation.Instance.PushAsync(new DVLAPopup(RegistrationNumber, Notes,Stolen,TaxExpired, DVLAAction = DVLAAction ??  new Action(async () => 
                        {
                        UserDialogs.Instance.ShowLoading(null);
                        var res = await webServiceManager.SaveDodgyVichal(new DodgyVehicleModel()
                        {
                                
                             IsManualIdentify = IsManualIdentify,
                             RegistrationNumber = RegistrationNumber,
                        CreatedBy = Preferences.Get("UserID", 0),
                        Notes = Notes,
                        Vehicleimage = ImageData,
                        UserID = Preferences.Get("UserID", 0),
                        Latitude = Convert.ToDecimal(location?.Item1),
                        Longitude = Convert.ToDecimal(location?.Item2),
                        Stolen = Stolen,
                        TaxExpired = TaxExpired

                        });
                        UserDialogs.Instance.HideLoading();
                        if (res.ErrorCode == 0)
                        {

                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.ThisVehicleHasBeenSuccessfully, AppResources.Success);

                        }
                        else
                        {
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(res.ErrorMessage, AppResources.Alert);

                        }
                      
                        })));
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    
                    }
                }
            }));
        }
        /// <summary>
        /// Written by getDVLAInfo and reset by SaveTask. Both save actions read them when they run.
        /// </summary>
        bool Stolen;
        bool TaxExpired;

        /// <summary>
        /// Makes two GETs in sequence: tax data, then the full check. A failed first response shows
        /// an alert but the second request still runs. Any exception, such as a parse error or a
        /// missing field, stops both, so the flags keep whatever was set before.
        /// </summary>
        private async Task getDVLAInfo(string RegistrationNumber)
        {
            try
            {
                UserDialogs.Instance.ShowLoading(null);
                HttpClient client = new HttpClient();
                // A response larger than 256000 bytes makes GetAsync throw, which ends up in the
                // catch below.
                client.MaxResponseContentBufferSize = 256000;
                // The plate is escaped for the query string. A null plate is sent as an empty
                // value.
                Uri uri = new Uri(Constants.VehicleDataUrl + "api/datapackage/VehicleTaxData?v=2&api_nullitems=1&auth_apikey=YOUR_API_KEY&user_tag=&key_VRM=" + Uri.EscapeDataString(RegistrationNumber ?? ""));
                var ResponseByTask = await client.GetAsync(uri);
                UserDialogs.Instance.HideLoading();
                if (ResponseByTask.IsSuccessStatusCode)
                {
                    VehicleDataV2 obj = JsonConvert.DeserializeObject<VehicleDataV2>(await ResponseByTask.Content.ReadAsStringAsync());


                    var VedExpiryDate = obj.Response.DataItems.VehicleStatus.MotVed.VedExpiryDate;
                    string dt = VedExpiryDate;
                    // German culture rules read the date with the day before the month.
                    // DateTime.Parse yields midnight, so an expiry dated today compares below
                    // DateTime.Now and counts as expired.
                    System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("de-DE");
                    if (DateTime.Parse(dt, provider) >= DateTime.Now)
                    {
                        TaxExpired = false;
                    }
                    else
                    {
                        TaxExpired = true;
                    }

                }
                else
                {
                    IsBusy = false;
                    Rg.Plugins.Popup.Pages.PopupPage page = new AlertPop_Up(AppResources.Alert, AppResources.Failed, null);
                    await PopupNavigation.Instance.PushAsync(page, true);
                }

                UserDialogs.Instance.ShowLoading(null);
                Uri uri2 = new Uri(Constants.VehicleDataUrl + "api/datapackage/VdiCheckFull?v=2&api_nullitems=1&auth_apikey=YOUR_API_KEY&user_tag=&key_VRM=" + Uri.EscapeDataString(RegistrationNumber ?? ""));
                var ResponseByTask2 = await client.GetAsync(uri2);
                UserDialogs.Instance.HideLoading();
                if (ResponseByTask2.IsSuccessStatusCode)
                {
                    VehicleDataV2 obj = JsonConvert.DeserializeObject<VehicleDataV2>(await ResponseByTask2.Content.ReadAsStringAsync());

                    Stolen = obj.Response.DataItems.Stolen.Value;

                    IsBusy = false;

                }
                else
                {
                    IsBusy = false;
                    Rg.Plugins.Popup.Pages.PopupPage page = new AlertPop_Up(AppResources.Alert, AppResources.Failed, null);
                    await PopupNavigation.Instance.PushAsync(page, true);
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync(AppResources.Somethingwentwrong, AppResources.Alert, AppResources.OK);
            }
        }


        /// <summary>
        /// False only when the service returned a plate. It is sent with the saved report.
        /// </summary>
        bool IsManualIdentify;
        Tuple<decimal, decimal> _location;


        /// <summary>
        /// Logout
        /// </summary>
        public DelegateCommand signoutCommand =>
              new DelegateCommand(async () =>
              {
                  try
                  {
                      Acr.UserDialogs.UserDialogs.Instance.ShowLoading(null);

                      var LogOutReq = new LogOutModel()
                      {

                          AppVersion = Xamarin.Essentials.AppInfo.VersionString,
                          DeviceToken = Settings.DeviceToken,
                          DeviceOS = Device.RuntimePlatform,
                          UserID = Settings.UserID,
                          SerialNo= Preferences.Get("Androidserial",""),
                      };
                     
                      // On iOS the build string replaces the version string.
                      if (Device.RuntimePlatform == "iOS")
                      {
                          LogOutReq.AppVersion = AppInfo.BuildString;
                      }


                      var Result = await ApiCall.LogOutApi();
                      if (Result.ErrorCode == 0)
                      {
                          // Credentials are cleared and UserID is reset to 0 only when the server
                          // accepts the logout. Any other result keeps the session and shows the
                          // server's message.
                          Settings.UserName = null;
                          Settings.Password = null;
                          Settings.AccessToken = null;
                          Preferences.Set("UserID", 0);
                          await PageNavigation.NavigateAsync("/NavigationPage/MainPage");
                          Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                      }
                      else
                      {
                          Acr.UserDialogs.UserDialogs.Instance.Alert(Result.ErrorMessage, AppResources.Alert, AppResources.OK);
                      }


                  }
                  catch (Exception)
                  {
                    
                  }
                  finally
                  {
                      // Runs on every path, including the early alert and exceptions, so the
                      // overlay never stays up.
                      Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                  }
              });

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // The unread count is fetched again on every arrival at this page. A non-zero
                // error code leaves the previous Count shown.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                {
                    var count_res = await ApiCall.GetUnreadMessageCount((int)Settings.UserID);
                    if (count_res.ErrorCode == 0)
                    {
                        Count = count_res.Data;
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        public DelegateCommand VideoCommand =>
             new DelegateCommand(async () =>
             {
                 try
                 {

                     await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/VideoPage");
                 }
                 catch (Exception ex)
                 {
                 }
                 return;
             });

    }
}
